/*
 * Describes a report engine facade keyed by PrintType. The byte-level calls take a report template
 * as bytes plus a DataSet and return rendered output, as a PDF with three string options or as
 * Excel. The web calls build a report from template text and data and return a GUID string. That
 * GUID is later passed to GetHtml and ExportHtml, while the designer calls work by report id.
 */
using System;
using System.Data;

namespace SyraZo
{
    /// <summary>
    /// Has a single member, FastReport, with the value 0, which is also default(PrintType).
    /// </summary>
    public enum PrintType
    {
        FastReport
    }
    public interface IPrintHelper
    {
        byte[] GetFpxVal(PrintType type,string reportName,byte[] frxVal, DataSet set);
        byte[] GetPDF(PrintType type, byte[] frxVal, DataSet set, string embeddingFonts, string printOptimized, string jpegCompression);
        byte[] GetExcel(PrintType type, byte[] frxVal, DataSet set);
        void Init(PrintType type);


        /// <summary>
        /// 打印web报表返回web ReportGuid
        /// </summary>
        string GetWebReportGuid(string frxVal, DataSet ds);

        /// <summary>
        /// webReport设计模式 返回黄金打印报表guid
        /// </summary>
        string GetDesignWebReportGuid(string frxVal, DataSet ds);
        /// <summary>
        /// 获取页面代码
        /// </summary>
        WebReportHtmlResult GetHtml(string reportGuid, string goTo, string cmpID, string hostIp);

        /// <summary>
        /// 导出HTML
        /// </summary>
        WebExportItem ExportHtml(string reportguid, string hostIp);

        /// <summary>
        /// web报表获取图片资源
        /// </summary>
        Tuple<byte[], string> GetWebPicture(string imageId);

        /// <summary>
        /// 获取所有报表id
        /// </summary>
        string GetFunctions(string reportId);

        /// <summary>
        /// 获取报表设计配置文件
        /// </summary>
        string GetDesignConfig(string reportId);

        /// <summary>
        /// 获取报表设计器
        /// </summary>
        string GetReportDesigner(string reportId);
    }
}
