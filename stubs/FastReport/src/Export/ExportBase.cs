// Stand-in for FastReport .NET: ExportBase and the PDF and Excel 2007 exports. Each writes the prepared pages (all,
// or those in PageNumbers) to the stream as UTF-8 text, one line per field, a form-feed line between pages.
using System;
using System.IO;

namespace FastReport.Export
{
    public class ExportBase : IDisposable
    {
        public string PageNumbers { get; set; } = string.Empty;

        public bool OpenAfterExport { get; set; }

        public virtual void Export(Report report, Stream stream)
        {
            var pages = report.PreparedPages ?? new PreparedPages();
            pages.Write(stream, PreparedPages.ParsePageNumbers(PageNumbers, pages.Count));
        }

        public void Dispose()
        {
        }
    }
}

namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
        public bool EmbeddingFonts { get; set; } = true;

        public bool PrintOptimized { get; set; }

        public bool JpegCompression { get; set; }
    }
}

namespace FastReport.Export.OoXML
{
    public class Excel2007Export : ExportBase
    {
    }
}
