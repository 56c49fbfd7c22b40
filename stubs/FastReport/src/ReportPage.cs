// Stand-in for FastReport .NET: ReportPage (a template page), its Watermark, and DataBand (a band bound to a data source).
using System.Collections.Generic;
using System.Drawing;
using FastReport.Data;

namespace FastReport
{
    public class ReportPage : Base
    {
        public Watermark Watermark { get; } = new Watermark();

        internal List<Base> Objects { get; } = new List<Base>();
    }

    public enum WatermarkImageSize
    {
        Normal,
        Center,
        Stretch,
        Zoom,
        Tile,
        Repeat
    }

    public class Watermark
    {
        public bool Enabled { get; set; }

        public Image Image { get; set; }

        public WatermarkImageSize ImageSize { get; set; }

        public float ImageTransparency { get; set; }
    }

    public class DataBand : Base
    {
        public DataSourceBase DataSource { get; set; }

        /// <summary>The DataSource attribute of the template, resolved against the dictionary when the report is prepared.</summary>
        internal string DataSourceName { get; set; }
    }
}
