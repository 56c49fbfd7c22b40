/*
 * Keeps an ordered list of ExcelSheet objects addressed by 1-based index and creates blank sheets
 * on demand.
 */
using System;
using System.Collections.Generic;

namespace SyraZo {

    [Serializable]
    public class ExcelBook {

        List<ExcelSheet> sheets;
        public ExcelBook() {
            sheets = new List<ExcelSheet>();
        }

        /// <summary>
        /// Asking for sheet 3 of an empty book adds three blank sheets and returns the third; an
        /// index of 0 or less returns null and adds none.
        /// </summary>
        public ExcelSheet Worksheet(int index) {
            if (index <= 0) return null;
            while (sheets.Count < index) {
                sheets.Add(new ExcelSheet());
            }
            return sheets[index - 1];
        }

        public void SetSheetName(int index, string name) {
            Worksheet(index).Title = name;
        }

        public int WorksheetsCount {
            get { return sheets.Count; }
        }

        public IEnumerable<ExcelSheet> Worksheets {
            get { return sheets.ToArray(); }
        }


    }
}
