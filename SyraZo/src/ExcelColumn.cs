/*
 * Serializable per-column settings: width and decimals stay null until set, and both colors start
 * as ExcelColor.Automatic.
 */
using System;

namespace SyraZo {
    [Serializable]
    public class ExcelColumn {

        public ExcelColumn() {
            ForeColor = ExcelColor.Automatic;
            BackColor = ExcelColor.Automatic;
        }

        public double? Width { get; set; }

        public ExcelFormat Format { get; set; }

        public int? Decimals { get; set; }

        public ExcelColor ForeColor { get; set; }

        public ExcelColor BackColor { get; set; }

    }
}
