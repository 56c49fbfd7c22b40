/*
 * Serializable record of one worksheet cell whose two colors start as ExcelColor.Automatic, plus a
 * converter from a 1-based column number to its letter name.
 */
using System;

namespace SyraZo {
    [Serializable]
    public class ExcelCell {

        public ExcelCell() {
            ForeColor = ExcelColor.Automatic;
            BackColor = ExcelColor.Automatic;
        }

        public string SheetName { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public string Address { get; set; }

        public ExcelCellType Type { get; set; }

        public ExcelCellStyle Style { get; set; }

        public object Value { get; set; }

        public string Formula { get; set; }

        public string Comment { get; set; }

        public ExcelColor ForeColor { get; set; }

        public ExcelColor BackColor { get; set; }

        public override string ToString() {
            return string.Format("{0}:{1}", Address, Value);
        }

        static int CharCount {
            get { return 26; }
        }

        /// <summary>
        /// 获取列名
        /// </summary>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public static string GetExcelCol(int colIndex) {
            // Works in bijective base 26, with A to Z standing for 1 to 26 and no zero digit. A
            // remainder of 0 becomes Z and borrows one from the next place; for example, 52 gives
            // Z with 51 left, and 51/26 = 1 gives A, so "AZ". An input of 0 or a negative number
            // returns an empty string.
            string ex_column = string.Empty;
            while (colIndex > 0) {
                int num = colIndex % CharCount;
                if (num == 0 && colIndex / CharCount > 0) {
                    num = CharCount;
                    colIndex--;
                }
                ex_column = ((char)('A' + num - 1)) + ex_column;
                colIndex /= CharCount;
            }
            return ex_column;
        }
    }
}
