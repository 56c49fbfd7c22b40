/*
 * Carries the inputs for a PDF print: a report template and its data as raw bytes, plus three PDF
 * options held as strings.
 */
using System;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// PDF打印调用参数
    /// </summary>
    [Serializable]
    public class PrintPdfParam
    {
        public byte[] FrxVal { get; set; }
        public byte[] Data { get; set; }

        public string PDFEmbeddingFonts { set; get; }

        public string PDFPrintOptimized { set; get; }

        public string PDFJpegCompression { set; get; }
    }
}
