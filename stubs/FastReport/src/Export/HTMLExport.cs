// Stand-in for FastReport .NET: HTMLExport. To a stream it writes the prepared pages as text like the other exports;
// in web mode (Init_WebMode, no stream) it keeps one HTMLData per exported page whose PageText holds that page's lines.
using System.Collections.Generic;
using System.IO;

namespace FastReport.Export.Html
{
    public class HTMLData
    {
        public string PageText { get; set; }

        public string CSSText { get; set; }

        public List<Stream> Pictures { get; } = new List<Stream>();

        public List<string> Guids { get; } = new List<string>();
    }

    public class HTMLExport : ExportBase
    {
        private bool webMode;
        private Report report;

        public string StylePrefix { get; set; } = string.Empty;

        public float Zoom { get; set; } = 1;

        public bool Layers { get; set; }

        public bool Navigator { get; set; }

        public bool SinglePage { get; set; }

        public bool Pictures { get; set; } = true;

        public bool EmbedPictures { get; set; }

        public bool Print { get; set; }

        public bool Preview { get; set; }

        public string WebImagePrefix { get; set; } = string.Empty;

        /// <summary>Pictures of the print version (the stand-in renders none).</summary>
        public HTMLData PrintPageData { get; private set; }

        public List<HTMLData> PreparedPages { get; } = new List<HTMLData>();

        public int Count
        {
            get { return PreparedPages.Count; }
        }

        public void Init_WebMode()
        {
            webMode = true;
        }

        public override void Export(Report report, Stream stream)
        {
            this.report = report;
            PreparedPages.Clear();
            if (Print || Preview) PrintPageData = new HTMLData();
            if (!webMode || stream != null)
            {
                base.Export(report, stream);
                return;
            }
            var pages = FastReport.PreparedPages.ParsePageNumbers(PageNumbers, report.PreparedPages == null ? 0 : report.PreparedPages.Count);
            foreach (var page in pages)
            {
                PreparedPages.Add(new HTMLData());
                ProcessPageBegin(PreparedPages.Count - 1, page, null);
                ProcessPageEnd(PreparedPages.Count - 1, page);
            }
        }

        public void ProcessPageBegin(int index, int pageNumber, ReportPage page)
        {
            while (PreparedPages.Count <= index) PreparedPages.Add(new HTMLData());
            var lines = report != null && report.PreparedPages != null && pageNumber < report.PreparedPages.Count
                ? report.PreparedPages.Pages[pageNumber] : new List<string>();
            // PageText gets the page's text lines joined with CRLF, not the HTML markup that
            // FastReport writes for a page.
            PreparedPages[index].PageText = string.Join("\r\n", lines);
        }

        public void ProcessPageEnd(int index, int pageNumber)
        {
            if (PreparedPages[index].CSSText == null) PreparedPages[index].CSSText = string.Empty;
        }
    }
}
