/*
 * Turns an export table into an in-memory spreadsheet model. BuildSheet makes a sheet that holds
 * only a header row, and AddData then appends one row of cells for each DataTable row. AddData
 * needs sheet.Cells to be set already, as BuildSheet does. Because it appends to whatever rows
 * exist, it can be called again to add further batches.
 */
using Push.Core;
using Push.Data;
using SyraZo;
using Push.Utils;
using System;
using System.Data;

namespace Push.Export
{
    public class ExcelHelper2
    {
        /// <summary>
        /// Column formats follow the field types: Number, DateTime, or String for anything else.
        /// The single header row shows each field's FieldDesc, or its FieldName when the
        /// description is empty.
        /// </summary>
        public static ExcelSheet BuildSheet(DoExportTblInfo tbl)
        {
            int numCols = tbl.Fields.Length;
            var sheet = new ExcelSheet();
            sheet.Title = tbl.TableDesc;
            sheet.NumRows = 1;                              // 总行数 
            sheet.NumColumns = numCols;                     // 总列数 
            // curCol is shared by both lambdas and reset to 0 between them, so column i of Columns
            // and column i of the header row come from the same field.
            var curCol = 0;
            sheet.Columns = new ExcelColumn[numCols];
            tbl.Fields.ForEach(f =>
            {
                var col = new ExcelColumn();
                if (f.FieldType == DType.Number) { col.Format = ExcelFormat.Number; }
                else if (f.FieldType == DType.DateTime) { col.Format = ExcelFormat.DateTime; }
                else col.Format = ExcelFormat.String;
                sheet.Columns[curCol++] = col;
            });
            curCol = 0;
            sheet.Cells = new ExcelCell[1][];
            sheet.Cells[0] = new ExcelCell[numCols];
            tbl.Fields.ForEach(f =>
            {
                var cell = new ExcelCell();
                cell.Type = ExcelCellType.String;
                cell.Value = f.FieldDesc.IsNotEmpty() ? f.FieldDesc : f.FieldName;
                cell.Style = ExcelCellStyle.Title;
                sheet.Cells[0][curCol++] = cell;
            });
            sheet.Merges = new System.Collections.Generic.List<ExcelMerge>();
            return sheet;
        }

        /// <summary>
        /// Builds a larger jagged array and reuses the existing row arrays in it. For example, a
        /// header-only sheet plus 3 data rows gives 4 rows, with the data at indexes 1 to 3.
        /// tblData must not have more columns than tbl.Fields, since each row array is sized from
        /// the fields.
        /// </summary>
        public static void AddData(DoExportTblInfo tbl, ExcelSheet sheet, DataTable tblData)
        {
            int oldRows = sheet.Cells.Length;
            int newRows = oldRows + tblData.Rows.Count;
            var newCells = new ExcelCell[newRows][];
            for (int i = 0; i < oldRows; i++)
            { 
                newCells[i] = sheet.Cells[i];
            }
            int rIndex = oldRows;
            int numCols = tbl.Fields.Length;
            tblData.ForEach(row => 
            {
                newCells[rIndex] = new ExcelCell[numCols];
                int cIndex = 0;
                foreach(DataColumn col in tblData.Columns)
                {
                    object value = row[col];
                    var cell = new ExcelCell();
                    // Only DateTime, int, long, decimal and string columns get a value. Other
                    // types, and values that fail IsNotNull, leave the cell at its defaults, but
                    // the cell still takes its column slot.
                    if (value.IsNotNull())
                    {
                        if (col.DataType == typeof(DateTime))
                        {
                            cell.Type = ExcelCellType.String;
                            cell.Value = VHelper.ToString(value);
                        }
                        else if (col.DataType == typeof(int) || col.DataType == typeof(long) || col.DataType == typeof(decimal))
                        {
                            cell.Type = ExcelCellType.Number;
                            cell.Value = Convert.ToDouble(value);
                        }
                        else if (col.DataType == typeof(string))
                        {
                            cell.Type = ExcelCellType.String;
                            cell.Value = value;
                        }
                    }
                    newCells[rIndex][cIndex++] = cell;
                }
                rIndex++;
            });

            sheet.Cells = newCells;
            sheet.NumRows = newRows;
        }
        public ExcelHelper2()
        {
        }
    }
}
