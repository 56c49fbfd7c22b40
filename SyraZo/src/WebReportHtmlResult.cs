/*
 * Holds CSS text and page text with total and current page counters, as public fields that default
 * to empty strings and 0.
 */
namespace SyraZo {
    public class WebReportHtmlResult {
        public string CSSText = string.Empty;
        public string PageText = string.Empty;
        public int TotalPages = 0;
        public int CurrentPage = 0;
    }
}
