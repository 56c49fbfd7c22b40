/*
 * Models one worksheet as a jagged array of rows, plus column settings, merged ranges and freeze
 * counts that default to -1. Cell and Column allocate rows, cells and column entries lazily, so
 * even reading through them fills the arrays. Cells and Columns must be assigned before either
 * method is called.
 */
using System;
using System.Collections.Generic;

namespace SyraZo {
    [Serializable]
    public class ExcelSheet {

        public ExcelSheet() {
            Merges = new List<ExcelMerge>();
        }

        public string Title { get; set; }

        public int NumRows { get; set; }

        public int NumColumns { get; set; }


        /// <summary>
        /// 固定行
        /// </summary>
        public int FreezeRows { get; set; } = -1;

        /// <summary>
        /// 固定列
        /// </summary>
        public int FreezeColumns { get; set; } = -1;

        /// <summary>
        /// Returns the index of the first row array that exists, skipping rows that were never
        /// allocated; gives -1 when every row is null or Cells is empty.
        /// </summary>
        public int FirstRowIndex {
            get {
                //跳过空白行
                for (int i = 0; i < Cells.Length; i++) {
                    if (Cells[i] != null) return i;
                }
                return -1;
            }
        }

        public ExcelCell[][] Cells { get; set; }

        public ExcelColumn[] Columns { get; set; }

        public List<ExcelMerge> Merges { get; set; }


        /// <summary>
        /// Takes 0-based indexes but stores 1-based ones, so Cell(0, 2) creates a cell with
        /// RowIndex 1 and ColumnIndex 3; an index outside Cells or NumColumns returns null.
        /// </summary>
        public ExcelCell Cell(int rowIndex, int columnIndex) {
            if (rowIndex < 0 || columnIndex < 0) return null;
            if (rowIndex >= Cells.Length) return null;
            if (columnIndex >= NumColumns) return null;
            var row = Cells[rowIndex];
            if (row == null) {
                Cells[rowIndex] = new ExcelCell[NumColumns];
                row = Cells[rowIndex];
            }
            var cell = row[columnIndex];
            if (cell == null) {
                Cells[rowIndex][columnIndex] = new ExcelCell { ColumnIndex = columnIndex + 1, RowIndex = rowIndex + 1 };
            }
            return Cells[rowIndex][columnIndex];
        }

        public object CellVal(int rowIndex, int columnIndex) {
            var cell = Cell(rowIndex, columnIndex);
            if (cell == null) return null;
            return cell.Value;
        }

        /// <summary>
        /// Takes a 1-based index, unlike Cell; an empty Columns array is first replaced by one with
        /// NumColumns slots.
        /// </summary>
        public ExcelColumn Column(int columnIndex) {
            if (columnIndex < 1) return null;
            if (Columns.Length == 0) {
                Columns = new ExcelColumn[NumColumns];
            }
            var column = Columns[columnIndex - 1];
            if (column == null) {
                Columns[columnIndex - 1] = new ExcelColumn();
            }
            return Columns[columnIndex - 1];
        }
    }

}
