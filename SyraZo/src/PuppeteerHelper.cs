/*
 * Option objects for a Puppeteer headless-browser job: the browser directory and revision, the
 * page URL, a selector to wait for, a PDF switch, an optional viewport width and element selector,
 * and PDF margin and header/footer settings.
 */
using Push.Core;

namespace SyraZo {
    /// https://pptr.dev/
    public class PuppeteerOptions{
        /// <summary>
        /// 浏览器存放目录 /home/netcore/filesystem/browser
        /// </summary>
        public string BrowserDownloadDirPath {get;set;}
        /// <summary>
        /// 浏览器的一个版本 866387
        /// </summary>
        public string BrowserRevision {get;set;}
        public string Url {get;set;}
        public string WaitForSelector {get;set;}
        public bool IsPDF{get;set;}
        public int? ViewportWidth{get;set;}
        public string ElementSelector{get;set;}
        public PuppeteerPDFMarginOptions PDFMarginOption{get;set;}
        public PuppeteerPDFHeaderFooterOptions PDFHeaderFooterOptions{get;set;}
    }

    
    public class PuppeteerPDFHeaderFooterOptions {
        public bool DisplayHeaderFooter {get;set;}
        /// <summary>
        /// The templates start as empty strings rather than null, so reading them gives null only
        /// if a caller assigns null.
        /// </summary>
        public string HeaderTemplate {get;set;} = string.Empty;
        public string FooterTemplate {get;set;} = string.Empty;
    }

    /// <summary>
    /// https://pptr.dev/api/puppeteer.pdfmargin
    /// </summary>
    public class PuppeteerPDFMarginOptions {
        public string Top{get;set;}
        public string Left{get;set;}
        public string Bottom{get;set;}
        public string Right{get;set;}
    }
}
