using Push.Api2.Core;
using System.Collections.Generic;

namespace Push.Export
{
    /// <summary>
    /// 数据导出接口: the export job's tables, its split (parameter) table and the data, each table
    /// as Base64 of gzipped DataTable XML.
    /// </summary>
    [ApiService("1.0")]
    public interface IApiDoExport
    {
        /// <summary>
        /// 导出的表及其字段
        /// </summary>
        [ApiGet]
        DoExportTblInfo[] GetTbls(DoExportInfo doExport);

        /// <summary>
        /// 拆分参数表: one row per part; its columns are the parameters of GetPartData
        /// </summary>
        [ApiGet]
        string GetSplit(DoExportInfo doExport);

        /// <summary>
        /// 表数据
        /// </summary>
        [ApiGet]
        string GetData(DoExportInfo doExport, string table);

        /// <summary>
        /// 表的部分数据 (one row of the split table)
        /// </summary>
        [ApiGet]
        string GetPartData(DoExportInfo doExport, string table, Dictionary<string, object> splits);

        /// <summary>
        /// 导出日志
        /// </summary>
        [ApiPost]
        void WriteLog(DoExportInfo doExport, bool success, string log, double seconds);
    }
}
