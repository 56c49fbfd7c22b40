/*
 * One merged range given by its first and last row and column; the constructor stores the bounds
 * as given, without checking their order.
 */
using System;

namespace SyraZo {
    [Serializable]
    public class ExcelMerge {

        public ExcelMerge(int firstRow, int lastRow, int firstColumn, int lastColumn) {
            FirstRow = firstRow;
            LastRow = lastRow;
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
        }

        public int FirstRow { get; set; }

        public int LastRow { get; set; }

        public int FirstColumn { get; set; }

        public int LastColumn { get; set; }
    }
}
