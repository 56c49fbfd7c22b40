// Stand-in for FastReport .NET: PrintSettings (printer name, dialog, copies, page range), PageRange, PreparedPages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FastReport
{
    public enum PageRange
    {
        All,
        Current,
        PageNumbers
    }

    public class PrintSettings
    {
        public string Printer { get; set; } = string.Empty;

        /// <summary>Kept for the caller; the stand-in shows no print dialog.</summary>
        public bool ShowDialog { get; set; } = true;

        public int Copies { get; set; } = 1;

        public PageRange PageRange { get; set; } = PageRange.All;

        public string PageNumbers { get; set; } = string.Empty;

        /// <summary>Zero-based indexes of the prepared pages this range prints.</summary>
        internal List<int> SelectPages(int count)
        {
            // The first prepared page stands for the current page here, while FastReport prints
            // the page shown in the preview.
            if (PageRange == PageRange.Current) return new List<int>(count > 0 ? new[] { 0 } : new int[0]);
            return PreparedPages.ParsePageNumbers(PageRange == PageRange.PageNumbers ? PageNumbers : string.Empty, count);
        }
    }

    /// <summary>The pages Prepare built: each a list of text lines.</summary>
    public class PreparedPages
    {
        internal const string PageBreak = "\f";

        internal List<List<string>> Pages { get; } = new List<List<string>>();

        public int Count
        {
            get { return Pages.Count; }
        }

        public void Clear()
        {
            Pages.Clear();
        }

        /// <summary>"1,3-5" to zero-based indexes below count; blank gives every page.</summary>
        internal static List<int> ParsePageNumbers(string numbers, int count)
        {
            var result = new List<int>();
            if (string.IsNullOrWhiteSpace(numbers))
            {
                for (int i = 0; i < count; i++) result.Add(i);
                return result;
            }
            foreach (var part in numbers.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var bounds = part.Split('-');
                int from = int.Parse(bounds[0].Trim());
                int to = bounds.Length > 1 ? int.Parse(bounds[1].Trim()) : from;
                for (int n = from; n <= to; n++)
                    if (n >= 1 && n <= count) result.Add(n - 1);
            }
            return result;
        }

        /// <summary>Writes the given pages (all when null) as UTF-8 text, a form-feed line between pages.</summary>
        internal void Write(Stream stream, IList<int> pages, Action<int, int> pagePrinted = null)
        {
            if (pages == null) pages = ParsePageNumbers(null, Count);
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                writer.NewLine = "\r\n";
                for (int i = 0; i < pages.Count; i++)
                {
                    if (i > 0) writer.WriteLine(PageBreak);
                    foreach (var line in Pages[pages[i]]) writer.WriteLine(line);
                    if (pagePrinted != null) pagePrinted(i + 1, pages.Count);
                }
            }
        }

        internal static PreparedPages Read(Stream stream)
        {
            var result = new PreparedPages();
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                var page = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line == PageBreak)
                    {
                        result.Pages.Add(page);
                        page = new List<string>();
                    }
                    else page.Add(line);
                }
                if (page.Count > 0 || result.Pages.Count > 0) result.Pages.Add(page);
            }
            return result;
        }
    }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message, int progress, int total)
        {
            Message = message;
            Progress = progress;
            Total = total;
        }

        public string Message { get; }

        public int Progress { get; }

        public int Total { get; }
    }
}
