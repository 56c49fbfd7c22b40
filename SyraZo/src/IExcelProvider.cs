/*
 * Describes a spreadsheet backend that reads an ExcelSheet from an open Stream and writes one or
 * several sheets to a path or a BinaryFile. It can also fill a DataTable from a file and render
 * ExcelSheetData to bytes. Apart from the stream reader, its members carry the same signatures as
 * the matching calls in IExcelHelper.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace SyraZo
{
    public interface IExcelProvider
    {
        ExcelSheet ReadStream(Stream fs);

        void Write(string filePath, ExcelSheet sheet);

        Push.Utils.BinaryFile BinaryWrite(string filePath, ExcelSheet sheet);

        /// <summary>
        /// 针对excel终端报结果数据返回
        /// </summary>
        /// <param name="paramValue">查询参数名称|参数值,多个以;号隔开</param>
        /// <param name="dataTable">搜索的到的数据</param>
        /// <param name="IgnoreLastRows">忽略结尾的行数</param>
        DataTable FillTable(string filePath, string paramValue, DataTable dataTable, int IgnoreLastRows = 0);

        byte[] FillSheets(ExcelSheetData data);

        Push.Utils.BinaryFile BinaryWrites(string filePath, List<ExcelSheet> sheets);
    }
}
