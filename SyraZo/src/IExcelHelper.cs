/*
 * Describes the spreadsheet operations callers use. It can detect xlsx content from raw bytes,
 * read a template buffer into a DataSet or a flat ExcelCell list, and write cells back into a
 * template buffer. It moves whole ExcelSheet objects to and from file paths or BinaryFile
 * wrappers, including several sheets at once. It can also fill a DataTable from a file while
 * skipping trailing rows, and render ExcelSheetData to bytes.
 */
using Push.Utils;
using System.Collections.Generic;
using System.Data;

namespace SyraZo
{
    public interface IExcelHelper
    {
        bool IsXlsx(byte[] buffer);

        DataSet ReadExcelTemplete(bool isXls, byte[] buffer, int rowEmptyCount, int columnEmptyCount);
        List<ExcelCell> ReadExcelCellVals(bool isXls, byte[] buffer,int rowEmptyCount,int columnEmptyCount);
        byte[] WriteExcelTemplete(bool isXls, List<ExcelCell> cellList, byte[] buffer);

        void Write(string filePath, ExcelSheet sheet);
        ExcelSheet Read(string filePath);
        ExcelSheet BinaryRead(BinaryFile file);
        BinaryFile BinaryWrite(string fileName, ExcelSheet sheet);

        /// <summary>
        /// 针对excel终端报结果数据返回
        /// </summary>
        /// <param name="paramValue">查询参数名称|参数值,多个以;号隔开</param>
        /// <param name="dataTable">搜索的到的数据</param>
        /// <param name="IgnoreLastRows">忽略结尾的行数</param>
        DataTable FillTable(string filePath, string paramValue, DataTable dataTable, int IgnoreLastRows = 0);


        BinaryFile BinaryWrites(string fileName, List<ExcelSheet> sheets);
        byte[] FillSheets(ExcelSheetData data);
    }
}
