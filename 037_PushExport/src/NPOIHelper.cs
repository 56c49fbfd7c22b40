using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;

namespace Push.Export
{
    public class NPOIHelper
    {
        public static object GetCellValue(ICell cell, bool isFormula = true)
        {
            bool flag = cell == null;
            object result;
            if (flag)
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
                            bool flag2 = DateUtil.IsCellDateFormatted(cell);
                            if (flag2)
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
                            bool flag3 = isFormula;
                            if (flag3)
                            {
                                try
                                {
                                    IWorkbook workbook = cell.Sheet.Workbook;
                                    IFormulaEvaluator formulaEvaluator = null;
                                    bool flag4 = workbook is HSSFWorkbook;
                                    if (flag4)
                                    {
                                        formulaEvaluator = new HSSFFormulaEvaluator(workbook);
                                    }
                                    else
                                    {
                                        bool flag5 = workbook is XSSFWorkbook;
                                        if (flag5)
                                        {
                                            formulaEvaluator = new XSSFFormulaEvaluator(workbook);
                                        }
                                    }
                                    bool flag6 = formulaEvaluator != null;
                                    if (flag6)
                                    {
                                        formulaEvaluator.EvaluateInCell(cell);
                                        result = NPOIHelper.GetCellValue(cell, true);
                                    }
                                    else
                                    {
                                        result = cell.ToString();
                                    }
                                }
                                catch
                                {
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
