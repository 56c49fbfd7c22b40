/*
 * Request data for one print task: printer, report name, print mode, report content and an
 * optional watermark, with Watermark defaulting to "N".
 */
namespace SyraZo {
    public class PushPrintRequest {
        public string TaskID { get; set; }

        public string Printer { get; set; }

        public string ReportName { get; set; }

        public string Watermark { get; set; } = "N";

        public int PntMode { get; set; }

        public string FrxVal { get; set; }

        public string FrxData { get; set; }

        public string FpxVal { get; set; }

        public byte[] WatermarkImage { get; set; }
    }
}
