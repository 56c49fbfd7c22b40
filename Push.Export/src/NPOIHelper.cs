/*
 * Converts one NPOI cell into a plain .NET value for loading into DataTables: missing and blank
 * cells become DBNull, numeric cells become double or DateTime depending on their format, and
 * formula cells can be evaluated first.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;

namespace Push.Export
{
    public class NPOIHelper
    {
        /// <summary>
        /// Returns DBNull for null or blank cells; a DateTime or double for numeric cells; a
        /// string, a bool, or the error code for string, boolean and error cells. With isFormula
        /// false, formula cells return their ToString text.
        /// </summary>
        public static object GetCellValue(ICell cell, bool isFormula = true)
        {
            object result;
            if (cell == null)
            {
                result = DBNull.Value;
            }
            else
            {
                CellType cellType = cell.CellType;
                switch (cellType)
                {
                    case CellType.Numeric:
                        {
                            if (DateUtil.IsCellDateFormatted(cell))
                            {
                                result = cell.DateCellValue;
                            }
                            else
                            {
                                result = cell.NumericCellValue;
                            }
                            break;
                        }
                    case CellType.String:
                        result = cell.StringCellValue;
                        break;
                    case CellType.Formula:
                        {
                            if (isFormula)
                            {
                                try
                                {
                                    IWorkbook workbook = cell.Sheet.Workbook;
                                    IFormulaEvaluator formulaEvaluator = null;
                                    if (workbook is HSSFWorkbook)
                                    {
                                        formulaEvaluator = new HSSFFormulaEvaluator(workbook);
                                    }
                                    else
                                    {
                                        if (workbook is XSSFWorkbook)
                                        {
                                            formulaEvaluator = new XSSFFormulaEvaluator(workbook);
                                        }
                                    }
                                    if (formulaEvaluator != null)
                                    {
                                        // EvaluateInCell replaces the formula with its computed
                                        // value in the workbook, so the recursive call sees a
                                        // non-formula cell and ends there.
                                        formulaEvaluator.EvaluateInCell(cell);
                                        result = NPOIHelper.GetCellValue(cell, true);
                                    }
                                    else
                                    {
                                        // Workbooks that are neither HSSF nor XSSF get no
                                        // evaluator and return the cell's text.
                                        result = cell.ToString();
                                    }
                                }
                                catch
                                {
                                    // Any exception during evaluation falls back to the cell's
                                    // text.
                                    result = cell.ToString();
                                }
                            }
                            else
                            {
                                result = cell.ToString();
                            }
                            break;
                        }
                    case CellType.Blank:
                        result = DBNull.Value;
                        break;
                    case CellType.Boolean:
                        result = cell.BooleanCellValue;
                        break;
                    case CellType.Error:
                        result = cell.ErrorCellValue;
                        break;
                    default:
                        result = cell.ToString();
                        break;
                }
            }
            return result;
        }
    }
}
