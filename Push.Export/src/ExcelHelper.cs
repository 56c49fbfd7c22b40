/*
 * Moves spreadsheet data between NPOI workbooks and the program's ExcelSheet, DataTable and
 * template models. The file extension picks the workbook type: .xls uses HSSF and .xlsx uses XSSF.
 * Reading goes through ReadStream and FillCell, which build a jagged ExcelCell grid from the first
 * sheet. FillTable instead maps a header row onto DataTable columns and pulls typed values through
 * NPOIHelper.GetCellValue. Writing goes through WriteBook or WriteBooks, which create sheets,
 * column styles and cells and share a per-sheet style cache with CreateColumnStyle and
 * CreateCellStyle; the public Write and BinaryWrite variants differ only in whether the bytes go
 * to a file or to a BinaryFile. FillSheets fills an existing .xlsx template sheet by sheet.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula.Udf;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using SyraZo;
using Push.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Push.Export
{
    /// <summary>
    /// Holds no fields: every method works only on its arguments and on the workbook it opens or
    /// creates, so one instance can be reused.
    /// </summary>
    public class ExcelHelper
    {
        /// <summary>
        /// Opens the file read-only and reads only its first sheet; the path must end in .xls or
        /// .xlsx because ReadStream picks the format from it.
        /// </summary>
        public ExcelSheet Read(string filePath)
        {
            ExcelSheet result = null;
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                // ReadStream runs inside the using block so the workbook is parsed before the
                // stream is closed.
                result = this.ReadStream(filePath, fileStream);
            }
            return result;
        }

        /// <summary>
        /// Same as Read, but from bytes in memory; FileName is used only for its extension.
        /// </summary>
        public ExcelSheet BinaryRead(BinaryFile file)
        {
            ExcelSheet result = null;
            using (MemoryStream fileStream = new MemoryStream(file.FileBytes))
            {
                result = this.ReadStream(file.FileName, fileStream);
            }
            return result;
        }

        /// <summary>
        /// Fills each template sheet whose name equals a SingleExcelSheetData.Title and returns the
        /// saved workbook bytes. Sheets without matching data keep their template content, and if
        /// several entries share a title only the first is used.
        /// </summary>
        public byte[] FillSheets(ExcelSheetData data)
        {
            // The template bytes are always parsed as .xlsx (XSSF), whatever the data's names say.
            using (MemoryStream fileStream = new MemoryStream(data.Templete))
            {
                XSSFWorkbook iWorkbook = new XSSFWorkbook(fileStream);
                for (int i = 0; i < iWorkbook.NumberOfSheets; i++)
                {
                    ISheet sheetAt = iWorkbook.GetSheetAt(i);
                    // Find returns null when no entry has this sheet's title, and the check below
                    // then skips the sheet.
                    SingleExcelSheetData singleExcelSheetData = data.Datas.Find((SingleExcelSheetData x) => x.Title == sheetAt.SheetName);
                    if (singleExcelSheetData.IsNotNull())
                    {
                        this.WriteDataTableToSheet(sheetAt, singleExcelSheetData);
                    }
                }
                byte[] result;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    iWorkbook.Write(memoryStream);
                    result = memoryStream.ToArray();
                }
                return result;
            }
        }

        /// <summary>
        /// FirstRowIndex is one-based: with FirstRowIndex 3, data rows are created from zero-based
        /// row 2, and the row just above (index 1) serves as the template. Only template columns
        /// from FirstColumnIndex up to the template's LastCellNum whose text is non-empty receive
        /// data, taken from the DataTable columns in order. For example, template text in columns 1
        /// and 3 with column 2 empty puts dataRow[0] in column 1 and dataRow[1] in column 3.
        /// </summary>
        protected void WriteDataTableToSheet(ISheet sheet, SingleExcelSheetData singleData)
        {
            int firstDataRow = singleData.FirstRowIndex - 1;
            IRow templateRow = sheet.GetRow(firstDataRow - 1);
            short lastCellNum = templateRow.LastCellNum;
            for (int i = 0; i < singleData.Data.Rows.Count; i++)
            {
                DataRow dataRow = singleData.Data.Rows[i];
                IRow newRow = sheet.CreateRow(firstDataRow + i);
                int dataColumn = 0;
                for (int j = singleData.FirstColumnIndex; j < lastCellNum; j++)
                {
                    if (Convert.ToString(templateRow.GetCell(j)).IsNotEmpty())
                    {
                        ICell cell = newRow.CreateCell(j);
                        this.SetCellValue(cell, dataRow[dataColumn++]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes doubles, ints (widened to double) and DateTimes as native Excel values; any other
        /// value is converted by VHelper.ToString and stored as text.
        /// </summary>
        protected void SetCellValue(ICell cell, object value)
        {
            if (value is double)
            {
                double number = (double)value;
                cell.SetCellValue(number);
                return;
            }
            if (value is int)
            {
                int integer = (int)value;
                cell.SetCellValue((double)integer);
                return;
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                cell.SetCellValue(date);
                return;
            }
            string text = Push.Data.VHelper.ToString(value);
            cell.SetCellValue(text);
        }

        /// <summary>
        /// Builds an ExcelSheet from the first sheet only. Cells has one slot per row up to
        /// LastRowNum: missing rows stay null. Each present row gets an array sized by its
        /// LastCellNum, with null slots for columns before FirstCellNum or with no cell. NumColumns
        /// ends as the largest LastCellNum seen.
        /// </summary>
        protected ExcelSheet ReadStream(string fileName, Stream fileStream)
        {
            ExcelSheet excelSheet = new ExcelSheet();
            string extension = Path.GetExtension(fileName);
            IWorkbook workbook = null;
            if (extension.IsEqual(".xlsx"))
            {
                workbook = new XSSFWorkbook(fileStream);
            }
            else
            {
                // Any extension other than .xlsx or .xls raises a WarnException that carries the
                // file name.
                if (!extension.IsEqual(".xls"))
                    throw new Core.WarnException(1720001, string.Format(Core.R.G(172001001), fileName));
                workbook = new HSSFWorkbook(fileStream);
            }
            ISheet sheet = workbook.GetSheetAt(0);
            if (sheet != null)
            {
                int rowCount = sheet.LastRowNum + 1;
                if (rowCount > 0)
                {
                    excelSheet.NumRows = rowCount;
                    excelSheet.Title = sheet.SheetName;
                    excelSheet.Cells = new ExcelCell[excelSheet.NumRows][];
                    for (int i = 0; i < rowCount; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        if (row != null)
                        {
                            short lastCellNum = row.LastCellNum;
                            if (excelSheet.NumColumns < lastCellNum)
                            {
                                excelSheet.NumColumns = lastCellNum;
                            }
                            // NPOI reports -1 for a row with no cells; clamping to 0 gives an
                            // empty array instead of a negative array size.
                            if (lastCellNum <= -1)
                            {
                                lastCellNum = 0;
                            }
                            excelSheet.Cells[i] = new ExcelCell[lastCellNum];
                            short firstCellNum;
                            if (row.FirstCellNum > -1)
                            {
                                firstCellNum = row.FirstCellNum;
                            }
                            else
                            {
                                firstCellNum = 0;
                            }
                            for (int j = firstCellNum; j < lastCellNum; j++)
                            {
                                ICell cell = row.GetCell(j);
                                if (cell != null)
                                {
                                    // Type starts as STRING. It keeps that value, with Value
                                    // unset, for cell types that FillCell does not handle, such as
                                    // booleans, errors and blanks.
                                    ExcelCell excelCell = new ExcelCell
                                    {
                                        RowIndex = cell.RowIndex,
                                        ColumnIndex = cell.ColumnIndex,
                                        Address = new CellReference(cell).FormatAsString(),
                                        Type = ExcelCellType.STRING
                                    };
                                    // For formula cells the formula text is kept, and the value
                                    // comes from the result cached in the file, typed by
                                    // CachedFormulaResultType; nothing is recalculated.
                                    if (cell.CellType == CellType.Formula)
                                    {
                                        excelCell.Formula = cell.CellFormula;
                                        this.FillCell(excelCell, cell, cell.CachedFormulaResultType);
                                    }
                                    else
                                    {
                                        this.FillCell(excelCell, cell, cell.CellType);
                                    }
                                    excelSheet.Cells[i][j] = excelCell;
                                }
                            }
                        }
                    }
                }
            }
            return excelSheet;
        }

        /// <summary>
        /// Sets Type and Value only for numeric and string cell types; for any other type newCell
        /// is left unchanged.
        /// </summary>
        protected void FillCell(ExcelCell newCell, ICell iCell, CellType cellType)
        {
            switch (cellType)
            {
                case CellType.Numeric:
                    short dataFormat = iCell.CellStyle.DataFormat;
                    bool isDateFormat;
                    // A fixed set of format indexes is treated as dates without asking NPOI; other
                    // numeric cells fall back to DateUtil.IsCellDateFormatted, which inspects the
                    // format string.
                    switch (dataFormat)
                    {
                        case 14:
                        case 31:
                        case 57:
                        case 58:
                            isDateFormat = true;
                            break;
                        default:
                            isDateFormat = dataFormat == 22;
                            break;
                    }
                    if (isDateFormat)
                    {
                        DateTime dateValue;
                        try
                        {
                            dateValue = iCell.DateCellValue;
                        }
                        catch (Exception)
                        {
                            // If NPOI cannot produce a date, the serial number is converted by
                            // hand. The whole part counts days from 1900-01-01 minus 2, and the
                            // fraction becomes milliseconds. For example, 45000.5 gives 1900-01-01
                            // plus 44998 days plus 43,200,000 ms, which is noon of that day.
                            double days = Math.Floor(iCell.NumericCellValue);
                            double millis = (iCell.NumericCellValue - days) * 86400000.0;
                            DateTime baseDate = new DateTime(1900, 1, 1);
                            baseDate = baseDate.AddDays(days - 2.0);
                            dateValue = baseDate.AddMilliseconds(millis);
                        }
                        newCell.Type = ExcelCellType.DATETIME;
                        newCell.Value = dateValue;
                    }
                    else if (DateUtil.IsCellDateFormatted(iCell))
                    {
                        // Uses the same manual serial-number conversion as the fallback above,
                        // here applied directly.
                        double days = Math.Floor(iCell.NumericCellValue);
                        double millis = (iCell.NumericCellValue - days) * 86400000.0;
                        DateTime baseDate = new DateTime(1900, 1, 1);
                        baseDate = baseDate.AddDays(days - 2.0);
                        DateTime dateValue = baseDate.AddMilliseconds(millis);
                        newCell.Type = ExcelCellType.DATETIME;
                        newCell.Value = dateValue;
                    }
                    else
                    {
                        newCell.Type = ExcelCellType.NUMBER;
                        newCell.Value = iCell.NumericCellValue;
                    }
                    break;
                case CellType.String:
                    newCell.Type = ExcelCellType.TEXT;
                    newCell.Value = iCell.StringCellValue;
                    break;
            }
        }

        /// <summary>
        /// Builds a single-sheet workbook whose format follows the extension of filePath, and
        /// creates or overwrites the file at that path.
        /// </summary>
        public void Write(string filePath, ExcelSheet sheet)
        {
            IWorkbook iWorkbook = this.WriteBook(filePath, sheet);
            using (FileStream stream = File.Create(filePath))
            {
                iWorkbook.Write(stream);
            }
        }

        /// <summary>
        /// Like Write, but creates one worksheet per ExcelSheet in list order.
        /// </summary>
        public void Writes(string filePath, List<ExcelSheet> sheets)
        {
            IWorkbook iWorkbook = this.WriteBooks(filePath, sheets);
            using (FileStream stream = File.Create(filePath))
            {
                iWorkbook.Write(stream);
            }
        }

        /// <summary>
        /// Builds the same workbook as Write and returns it as bytes; fileName only picks the
        /// format and is copied into the result.
        /// </summary>
        public BinaryFile BinaryWrite(string fileName, ExcelSheet sheet)
        {
            BinaryFile binaryFile = new BinaryFile();
            binaryFile.FileName = fileName;
            IWorkbook iWorkbook = this.WriteBook(fileName, sheet);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                iWorkbook.Write(memoryStream);
                binaryFile.FileBytes = memoryStream.ToArray();
            }
            return binaryFile;
        }

        public BinaryFile BinaryWrites(string fileName, List<ExcelSheet> sheets)
        {
            BinaryFile binaryFile = new BinaryFile();
            binaryFile.FileName = fileName;
            IWorkbook iWorkbook = this.WriteBooks(fileName, sheets);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                iWorkbook.Write(memoryStream);
                binaryFile.FileBytes = memoryStream.ToArray();
            }
            return binaryFile;
        }

        /// <summary>
        /// When Columns is given, each column gets its width and style from it. Otherwise the first
        /// NumColumns columns get the default left-aligned style. Rows are created for indexes 0 to
        /// NumRows-1, so Cells must hold at least NumRows entries. This path sets no WrapText and
        /// applies no merges.
        /// </summary>
        protected IWorkbook WriteBook(string filePath, ExcelSheet sheet)
        {
            string extension = Path.GetExtension(filePath);
            IWorkbook workbook = null;
            if (extension.IsEqual(".xlsx"))
            {
                workbook = new XSSFWorkbook();
            }
            else
            {
                if (!extension.IsEqual(".xls"))
                    throw new Core.WarnException(1720001, string.Format(Core.R.G(172001001), filePath));
                workbook = new HSSFWorkbook();
            }
            ISheet newSheet = workbook.CreateSheet(sheet.Title);
            // Style cache keyed by colors and format and local to this sheet, so cells with
            // identical settings share one ICellStyle instead of each adding a new workbook style.
            Hashtable hashStyles = new Hashtable();
            ICellStyle cStyle = this.CreateDefStyle(workbook);
            newSheet.DefaultRowHeightInPoints = 16f;
            if (sheet.Columns != null)
            {
                for (int i = 0; i < sheet.Columns.Length; i++)
                {
                    ExcelColumn excelColumn = sheet.Columns[i];
                    if (excelColumn != null)
                    {
                        if (excelColumn.Width.HasValue)
                        {
                            // Width is scaled per format: a width of 100 becomes 3200 for .xlsx
                            // and 3670 (100 × 36.7, truncated) for .xls.
                            if (workbook is XSSFWorkbook)
                            {
                                newSheet.SetColumnWidth(i, (int)excelColumn.Width.Value * 32);
                            }
                            if (workbook is HSSFWorkbook)
                            {
                                newSheet.SetColumnWidth(i, (int)((decimal)(int)excelColumn.Width.Value * 36.7m));
                            }
                        }
                        newSheet.SetDefaultColumnStyle(i, this.CreateColumnStyle(hashStyles, workbook, excelColumn));
                    }
                    else
                    {
                        newSheet.SetDefaultColumnStyle(i, cStyle);
                    }
                }
            }
            else
            {
                for (int j = 0; j < sheet.NumColumns; j++)
                {
                    newSheet.SetDefaultColumnStyle(j, cStyle);
                }
            }
            for (int k = 0; k < sheet.NumRows; k++)
            {
                IRow row = newSheet.CreateRow(k);
                ExcelCell[] rowCells = sheet.Cells[k];
                if (rowCells != null)
                {
                    for (int l = 0; l < rowCells.Length; l++)
                    {
                        ExcelCell excelCell = rowCells[l];
                        if (excelCell != null)
                        {
                            ICell cell = row.CreateCell(l);
                            // A non-empty Formula takes precedence over Value.
                            if (!string.IsNullOrEmpty(excelCell.Formula))
                            {
                                cell.SetCellFormula(excelCell.Formula);
                            }
                            else
                            {
                                // NUMBER expects Value to be a boxed double, because unboxing any
                                // other type throws, and writes 0 for null. TEXT passes null
                                // through. DATETIME with a null Value, and any other Type, leaves
                                // the cell with only a style.
                                if (excelCell.Type == ExcelCellType.NUMBER)
                                {
                                    cell.SetCellValue((excelCell.Value == null) ? 0.0 : ((double)excelCell.Value));
                                }
                                else if (excelCell.Type == ExcelCellType.TEXT)
                                {
                                    cell.SetCellValue((excelCell.Value == null) ? null : ((string)excelCell.Value));
                                }
                                else if (excelCell.Type == ExcelCellType.DATETIME && excelCell.Value != null)
                                {
                                    cell.SetCellValue((DateTime)excelCell.Value);
                                }
                            }
                            // The cell's style comes from its own colors and ExcelCellStyle, not
                            // from the column's format.
                            cell.CellStyle = this.CreateCellStyle(hashStyles, workbook, excelCell);
                        }
                    }
                }
            }
            return workbook;
        }

        /// <summary>
        /// Builds one worksheet per list entry in order, each with its own style cache, using the
        /// same extension check as WriteBook. Unlike WriteBook, cells also get WrapText, and each
        /// sheet's Merges are applied after its cells are written.
        /// </summary>
        protected IWorkbook WriteBooks(string filePath, List<ExcelSheet> sheets)
        {
            string extension = Path.GetExtension(filePath);
            IWorkbook iWorkbook = null;
            if (extension.IsEqual(".xlsx"))
            {
                iWorkbook = new XSSFWorkbook();
            }
            else
            {
                if (!extension.IsEqual(".xls"))
                    throw new Core.WarnException(1720001, string.Format(Core.R.G(172001001), filePath));
                iWorkbook = new HSSFWorkbook();
            }
            sheets.ForEach(delegate (ExcelSheet sheet)
            {
                ISheet newSheet = iWorkbook.CreateSheet(sheet.Title);
                Hashtable hashStyles = new Hashtable();
                ICellStyle cStyle = this.CreateDefStyle(iWorkbook);
                newSheet.DefaultRowHeightInPoints = 16f;
                if (sheet.Columns != null)
                {
                    for (int i = 0; i < sheet.Columns.Length; i++)
                    {
                        ExcelColumn excelColumn = sheet.Columns[i];
                        if (excelColumn != null)
                        {
                            if (excelColumn.Width.HasValue)
                            {
                                if (iWorkbook is XSSFWorkbook)
                                {
                                    newSheet.SetColumnWidth(i, (int)excelColumn.Width.Value * 32);
                                }
                                if (iWorkbook is HSSFWorkbook)
                                {
                                    newSheet.SetColumnWidth(i, (int)((decimal)(int)excelColumn.Width.Value * 36.7m));
                                }
                            }
                            newSheet.SetDefaultColumnStyle(i, this.CreateColumnStyle(hashStyles, iWorkbook, excelColumn));
                        }
                        else
                        {
                            newSheet.SetDefaultColumnStyle(i, cStyle);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < sheet.NumColumns; j++)
                    {
                        newSheet.SetDefaultColumnStyle(j, cStyle);
                    }
                }
                for (int k = 0; k < sheet.NumRows; k++)
                {
                    IRow row = newSheet.CreateRow(k);
                    ExcelCell[] rowCells = sheet.Cells[k];
                    if (rowCells != null)
                    {
                        for (int l = 0; l < rowCells.Length; l++)
                        {
                            ExcelCell excelCell = rowCells[l];
                            if (excelCell != null)
                            {
                                ICell cell = row.CreateCell(l);
                                if (!string.IsNullOrEmpty(excelCell.Formula))
                                {
                                    cell.SetCellFormula(excelCell.Formula);
                                }
                                else
                                {
                                    if (excelCell.Type == ExcelCellType.NUMBER)
                                    {
                                        cell.SetCellValue((excelCell.Value == null) ? 0.0 : ((double)excelCell.Value));
                                    }
                                    else if (excelCell.Type == ExcelCellType.TEXT)
                                    {
                                        cell.SetCellValue((excelCell.Value == null) ? null : ((string)excelCell.Value));
                                    }
                                    else if (excelCell.Type == ExcelCellType.DATETIME && excelCell.Value != null)
                                    {
                                        cell.SetCellValue((DateTime)excelCell.Value);
                                    }
                                }
                                cell.CellStyle = this.CreateCellStyle(hashStyles, iWorkbook, excelCell);
                                // WrapText is set on the cached style object, so it applies to
                                // every cell in this sheet that shares that style.
                                cell.CellStyle.WrapText = true;
                            }
                        }
                    }
                }
                // MergeCells iterates Merges directly, so each ExcelSheet passed here needs a
                // non-null Merges list.
                this.MergeCells(newSheet, sheet.Merges);
            });
            return iWorkbook;
        }

        /// <summary>
        /// Each merge is passed as zero-based indexes in CellRangeAddress order: first row, last
        /// row, first column, last column.
        /// </summary>
        protected void MergeCells(ISheet sheet, List<ExcelMerge> merges)
        {
            merges.ForEach(delegate (ExcelMerge merge)
            {
                sheet.AddMergedRegion(new CellRangeAddress(merge.FirstRow, merge.LastRow, merge.FirstColumn, merge.LastColumn));
            });
        }

        /// <summary>
        /// Every style built in this class uses a 9-point font with this fixed name, and each call
        /// creates a new font object.
        /// </summary>
        protected IFont CreateFont(IWorkbook iWorkbook)
        {
            IFont font = iWorkbook.CreateFont();
            font.FontHeightInPoints = 9.0;
            font.FontName = "宋体";
            return font;
        }

        /// <summary>
        /// Left-aligned and vertically centered with the default font; used for columns that have
        /// no ExcelColumn.
        /// </summary>
        protected ICellStyle CreateDefStyle(IWorkbook iWorkbook)
        {
            IFont font = this.CreateFont(iWorkbook);
            ICellStyle style = iWorkbook.CreateCellStyle();
            style.Alignment = HorizontalAlignment.Left;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.SetFont(font);
            return style;
        }

        /// <summary>
        /// Columns with the same back color, fore color and format share one style. For example, a
        /// DATE column with a Red back color and an Automatic fore color has the key
        /// "Column|Red|Automatic|DATE". Currency and percent columns are right-aligned, and the
        /// number format comes from GetDataFormat.
        /// </summary>
        protected ICellStyle CreateColumnStyle(Hashtable hashStyles, IWorkbook iWorkbook, ExcelColumn column)
        {
            string key = $"Column|{column.BackColor}|{column.ForeColor}|{column.Format}";
            if (!hashStyles.ContainsKey(key))
            {
                IFont font = this.CreateFont(iWorkbook);
                ICellStyle style = iWorkbook.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Left;
                style.VerticalAlignment = VerticalAlignment.Center;
                if (column.Format == ExcelFormat.CURRENCY || column.Format == ExcelFormat.PERCENT)
                    style.Alignment = HorizontalAlignment.Right;
                // A back color other than Automatic sets a solid pattern and stores the palette
                // index from ToHSSFColor in FillBackgroundColor.
                if (column.BackColor != ExcelColor.Automatic)
                {
                    style.FillPattern = FillPattern.SolidForeground;
                    style.FillBackgroundColor = this.ToHSSFColor(column.BackColor);
                }
                if (column.ForeColor != ExcelColor.Automatic)
                {
                    font.Color = this.ToHSSFColor(column.ForeColor);
                }
                style.SetFont(font);
                IDataFormat iFormat = iWorkbook.CreateDataFormat();
                style.DataFormat = this.GetDataFormat(iFormat, column);
                hashStyles.Add(key, style);
            }
            return (ICellStyle)hashStyles[key];
        }

        /// <summary>
        /// Keyed only by back color, fore color and ExcelCellStyle, so the column's Format plays no
        /// part and these styles carry no number format.
        /// </summary>
        protected ICellStyle CreateCellStyle(Hashtable hashStyles, IWorkbook iWorkbook, ExcelCell cell)
        {
            string key = $"Cell|{cell.BackColor}|{cell.ForeColor}|{cell.Style}";
            if (!hashStyles.ContainsKey(key))
            {
                IFont font = this.CreateFont(iWorkbook);
                ICellStyle style = iWorkbook.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Left;
                style.VerticalAlignment = VerticalAlignment.Center;
                if (cell.BackColor != ExcelColor.Automatic)
                {
                    style.FillPattern = FillPattern.SolidForeground;
                    style.FillForegroundColor = this.ToHSSFColor(cell.BackColor);
                }
                if (cell.ForeColor != ExcelColor.Automatic)
                {
                    font.Color = this.ToHSSFColor(cell.ForeColor);
                }
                style.SetFont(font);
                // Sum and TDHDSum override any BackColor with fill index 22, the same index that
                // ToHSSFColor returns for Gold.
                if (cell.Style == ExcelCellStyle.Sum || cell.Style == ExcelCellStyle.TDHDSum)
                {
                    style.FillForegroundColor = 22;
                    style.FillPattern = FillPattern.SolidForeground;
                }
                hashStyles.Add(key, style);
            }
            return (ICellStyle)hashStyles[key];
        }

        /// <summary>
        /// Maps ExcelColor to an NPOI palette index; Automatic and any color not listed return 64.
        /// </summary>
        protected short ToHSSFColor(ExcelColor color)
        {
            switch (color)
            {
                case ExcelColor.Black: return 47;
                case ExcelColor.Blue: return 51;
                case ExcelColor.BrightGreen: return 13;
                case ExcelColor.Brown: return 11;
                case ExcelColor.Cyan: return 15;
                case ExcelColor.DarkBlue: return 40;
                case ExcelColor.DarkTeal: return 61;
                case ExcelColor.Gold: return 22;
                case ExcelColor.Gray25Percent: return 45;
                case ExcelColor.Gray40Percent: return 43;
                case ExcelColor.Gray50Percent: return 9;
                case ExcelColor.Gray80Percent: return 41;
                case ExcelColor.Green: return 44;
                case ExcelColor.LavenderOrange: return 46;
                case ExcelColor.Lime: return 14;
                case ExcelColor.MarinerBlue: return 24;
                case ExcelColor.MarinerGray: return 26;
                case ExcelColor.MarinerGreen: return 25;
                case ExcelColor.MarinerTeal: return 28;
                case ExcelColor.MarinerRed: return 29;
                case ExcelColor.MarinerOrange: return 30;
                case ExcelColor.MarinerYellow: return 42;
                case ExcelColor.Mulberry: return 55;
                case ExcelColor.Olive: return 50;
                case ExcelColor.Orange: return 48;
                case ExcelColor.Plum: return 8;
                case ExcelColor.PowderBlue: return 60;
                case ExcelColor.PowderGreen: return 59;
                case ExcelColor.PowderOliveGreen: return 58;
                case ExcelColor.PowderOrange: return 56;
                case ExcelColor.PowderPink: return 18;
                case ExcelColor.PowderRoseGold: return 62;
                case ExcelColor.PowderYellow: return 63;
                case ExcelColor.Red: return 16;
                case ExcelColor.Rose: return 53;
                case ExcelColor.Salmon: return 19;
                case ExcelColor.SeaGreen: return 17;
                case ExcelColor.SkyBlue: return 21;
                case ExcelColor.Tan: return 12;
                case ExcelColor.TanYellow: return 54;
                case ExcelColor.Teal: return 23;
                case ExcelColor.Turquoise: return 10;
                case ExcelColor.Violet: return 52;
                case ExcelColor.White: return 31;
                case ExcelColor.Yellow: return 57;
                case ExcelColor.MoneyGray: return 49;
                case ExcelColor.Periwinkle: return 20;
                default: return 64;
            }
        }

        /// <summary>
        /// CURRENCY returns -1 at once. DATE, TIME and DATETIME use the patterns shown, and every
        /// other format, PERCENT included, uses the text format "@". The workbook's format table is
        /// asked first, and if it returns -1 the built-in table is looked up with the same pattern.
        /// </summary>
        protected short GetDataFormat(IDataFormat iFormat, ExcelColumn column)
        {
            if (column.Format != ExcelFormat.CURRENCY)
            {
                string fmt = "@";
                if (column.Format == ExcelFormat.DATE)
                {
                    fmt = "yyyy/m/d";
                }
                else if (column.Format == ExcelFormat.TIME)
                {
                    fmt = "h:mm";
                }
                else if (column.Format == ExcelFormat.DATETIME)
                {
                    fmt = "yyyy/m/d h:mm";
                }
                if (fmt.IsNotEmpty())
                {
                    short formatIndex = iFormat.GetFormat(fmt);
                    if (formatIndex == -1)
                        formatIndex = HSSFDataFormat.GetBuiltinFormat(fmt);
                    return formatIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Opens the file, reads its first sheet, and appends its data rows to the caller's
        /// dataTable, which is also the return value. IgnoreLastRows drops that many rows from the
        /// bottom of the sheet.
        /// </summary>
        public DataTable FillTable(string filePath, string paramValue, DataTable dataTable, int IgnoreLastRows = 0)
        {
            DataTable result = null;
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                string extension = Path.GetExtension(filePath);
                IWorkbook workbook = null;
                if (extension.IsEqual(".xlsx"))
                {
                    workbook = new XSSFWorkbook(fileStream);
                }
                else
                {
                    if (!extension.IsEqual(".xls"))
                        throw new Core.WarnException(1720001, string.Format(Core.R.G(172001001), filePath));
                    workbook = new HSSFWorkbook(fileStream);
                }
                ISheet sheetAt = workbook.GetSheetAt(0);
                result = this.FillTable(paramValue, dataTable, sheetAt, IgnoreLastRows);
            }
            return result;
        }

        /// <summary>
        /// Row 0 is always the header used by GetColMapping. Data starts at the ignore count from
        /// paramValue or at row 1, whichever is larger. For example, a count of 3 with LastRowNum
        /// 10 and IgnoreLastRows 2 reads rows 3 to 8.
        /// </summary>
        protected DataTable FillTable(string paramValue, DataTable dataTable, ISheet sheet, int IgnoreLastRows)
        {
            int prefixIgnore = this.GetPrefixIgnore(paramValue);
            Dictionary<string, int> colMapping = this.GetColMapping(dataTable, sheet);
            for (int i = Math.Max(prefixIgnore, 1); i <= sheet.LastRowNum - IgnoreLastRows; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row != null)
                {
                    DataRow dataRow = dataTable.NewRow();
                    bool hasValue = false;
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        // This lookup always finds a key, because GetColMapping either maps every
                        // column or throws.
                        int colNum = colMapping[dataColumn.ColumnName];
                        ICell cell = row.GetCell(colNum);
                        if (cell != null)
                        {
                            // Formulas are evaluated in place, so the loaded workbook's formula
                            // cells are replaced by their values as rows are read.
                            object cellValue = NPOIHelper.GetCellValue(cell, true);
                            dataRow[dataColumn.ColumnName] = cellValue;
                            if (!hasValue)
                            {
                                // A row counts as data once any mapped cell yields a value other
                                // than null or DBNull; blank cells yield DBNull.
                                hasValue = (cellValue != null && cellValue != System.DBNull.Value);
                            }
                        }
                    }
                    // Rows whose mapped cells are all absent or blank are not added.
                    if (!hasValue)
                    {
                        continue;
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Scans header row 0 from left to right; a header matches a column by its caption (through
        /// ParseColumnName) or by its column name. The first header for each column wins, and the
        /// scan stops as soon as every column is mapped. If any column is still unmapped, it throws
        /// a WarningException that lists those column names.
        /// </summary>
        protected Dictionary<string, int> GetColMapping(DataTable dataTable, ISheet sheet)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            IRow row = sheet.GetRow(0);
            string text = string.Empty;
            List<string> list;
            for (int i = row.FirstCellNum; i <= row.LastCellNum; i++)
            {
                ICell cell = row.GetCell(i);
                if (cell != null)
                {
                    text = cell.ToString();
                }
                if (!string.IsNullOrEmpty(text))
                {
                    text = this.ParseColumnName(dataTable, text);
                    if (dataTable.Columns.Contains(text))
                    {
                        // Reads the name back from the collection so that the key is the exact
                        // ColumnName that FillTable later looks up.
                        text = dataTable.Columns[text].ColumnName;
                        if (!dictionary.ContainsKey(text))
                        {
                            dictionary.Add(text, i);
                            if (dictionary.Count == dataTable.Columns.Count)
                            {
                                return dictionary;
                            }
                        }
                    }
                }
            }
            list = new List<string>();
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                if (!dictionary.ContainsKey(dataColumn.ColumnName))
                {
                    list.Add(dataColumn.ColumnName);
                }
            }
            throw new System.ComponentModel.WarningException("丢失列: " + string.Join(", ", list.ToArray()));
        }

        /// <summary>
        /// Returns the ColumnName of the first column whose Caption matches capation, or capation
        /// itself when none does, so a header may carry either the caption or the name.
        /// </summary>
        protected string ParseColumnName(DataTable dataTable, string capation)
        {
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                if (dataColumn.Caption.IsEqual(capation))
                {
                    return dataColumn.ColumnName;
                }
            }
            return capation;
        }

        /// <summary>
        /// Splits paramValue into non-empty lines and returns the integer after the first line that
        /// starts with "[忽略标题]=". That prefix is 7 characters long, hence Substring(7): the prefix
        /// followed by 2 yields 2. Lines whose remainder is not an integer are skipped, and with no
        /// match the result is 0.
        /// </summary>
        protected int GetPrefixIgnore(string paramValue)
        {
            string[] lines = paramValue.Split(new string[]
            {
                "\n",
                "\r\n"
            }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                int result;
                if (line.StartsWith("[忽略标题]=") && int.TryParse(line.Substring(7), out result))
                {
                    return result;
                }
            }
            return 0;
        }
    }
}
