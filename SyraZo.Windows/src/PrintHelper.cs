/*
 * Dispatches FastReport work for IPrintHelper. The byte-array methods build fpx, PDF or Excel
 * output through WinPrintHelper when the type is FastReport and return an empty array otherwise.
 * Init sets global FastReport options, registers custom functions and hooks the printed event. The
 * web methods create a WebReport, which caches itself under "frr" plus its guid; later calls pass
 * that guid to WebExport to render HTML, fetch cached pictures, or read the report text back for a
 * designer.
 */
using System;
using System.Data;
using System.IO;
using FastReport.Export.Pdf;
using FastReport.Export.OoXML;
using Push;
using Push.BRAVEREN.Json;
using Push.Data;
using Push.Utils;
using Push.Core;
using System.Text;
using System.Collections.Generic;
using FastReport.Utils;

namespace SyraZo.Windows
{
	public class PrintHelper : IPrintHelper
	{
		public static PrintHelper I = new PrintHelper();
		
		/// <summary>
		/// Non-FastReport types get an empty array, never null, both here and in GetPDF and
		/// GetExcel.
		/// </summary>
		public byte[] GetFpxVal(PrintType type, string reportName, byte[] frxVal, DataSet set)
		{
			if (type == PrintType.FastReport) return WinPrintHelper.GetFpxVal(reportName, frxVal, set);
			else return new byte[0];
		}

		public byte[] GetPDF(PrintType type, byte[] frxVal, DataSet set, string embeddingFonts, string printOptimized, string jpegCompression)
		{
			if (type == PrintType.FastReport) return WinPrintHelper.GetPDF(frxVal, set, embeddingFonts, printOptimized, jpegCompression);
			else return new byte[0];
		}

		public byte[] GetExcel(PrintType type, byte[] frxVal, DataSet set)
		{
			if (type == PrintType.FastReport) return WinPrintHelper.GetExcel(frxVal, set);
			else return new byte[0];
		}
		
		/// <summary>
		/// Changes process-wide FastReport settings, so it has to run before any report is
		/// designed, previewed or printed; each call subscribes ReportPrinted to the static event
		/// once more.
		/// </summary>
		public void Init(PrintType type)
		{
			Config.WelcomeEnabled = false;
		    Config.WelcomeShowOnStartup = false;
			
			FastReport.Utils.Config.ReportSettings.ShowProgress = false;
			FastReport.Utils.Config.ReportSettings.ReportPrinted += ReportPrinted;
			
			FastReport.Utils.Config.DesignerSettings.ShowInTaskbar = true;
			FastReport.Utils.Config.PreviewSettings.ShowInTaskbar = true;
			
			RegisteredObjects.AddFunctionCategory("CustomFuncs", "Custom Functions");
			
			Type itemType = typeof(CustomFunctions);
			System.Reflection.MethodInfo myUpperCaseMethodInfo = itemType.GetMethod("TransToBigChinese");
            System.Reflection.MethodInfo dateMethodInfo = itemType.GetMethod("DateToChinese");
            System.Reflection.MethodInfo moneyMethodInfo = itemType.GetMethod("MoneyToWords");
			// The IsTypeRegistered check keeps repeated Init calls from registering the custom
			// functions a second time.
			if (!RegisteredObjects.IsTypeRegistered(itemType))
			{
				RegisteredObjects.Add(itemType, "CustomFuncs", 52);
				RegisteredObjects.AddFunction(myUpperCaseMethodInfo, "CustomFuncs");
                RegisteredObjects.AddFunction(dateMethodInfo, "CustomFuncs");
                RegisteredObjects.AddFunction(moneyMethodInfo, "CustomFuncs");
			}
		}
		
		/// <summary>
		/// Only PushReport senders are forwarded, and each of them then runs its own PrintedAction
		/// callback.
		/// </summary>
		private void ReportPrinted(object sender, EventArgs e)
		{
			PushReport rep = sender as PushReport;
			if(rep != null)
			{
				rep.Report_Printed();
			}
		}
		
		#region WEB打印模块--start
		
		/// <summary>
		/// 传入机打设计报表和数据集获取Web打印报表的唯一标识
		/// </summary>
		/// <param name="frxVal">打印的报表FRX文件</param>
		/// <param name="ds">打印的报表DataSet数据集文件</param>
		/// <returns>报表唯一检索ID</returns>
		public string GetWebReportGuid(string frxVal, DataSet ds)
		{
			// Constructing WebReport already calls Init, which stores the instance in
			// WebReportCache under "frr" plus ReportGuid. Setting Report afterwards changes that
			// same cached object, so the returned guid is the key used later by GetHtml,
			// ExportHtml and GetReportDesigner.
			var webRep = new WebReport();
		    webRep.Report = FastReport.Report.FromString(frxVal);
			webRep.Report.RegisterData(ds);
			return webRep.ReportGuid;
		}
		/// <summary>
		/// 报表打印
		/// </summary>
		/// <param name="cmpID">打印控件ID</param>
		/// <returns>打印报表内容，到达每个页签设置样式内容和页签中的页面内容。</returns>
		public WebReportHtmlResult GetHtml(String reportGuid, string goTo, string cmpID, string hostIp)
		{
			// Each call gets a new WebExport; paging state lives in the cached WebReport's
			// properties, so it carries over between requests.
			WebExport webExport = new WebExport();
			webExport.HostIP = hostIp;
            var result = webExport.SendReport(reportGuid, goTo, cmpID);
			return result;
		}

		public WebExportItem ExportHtml(string reportguid, string hostIp)
        {
			WebExport webExport = new WebExport();
			webExport.HostIP = hostIp;
			var result = webExport.ExportHtml(reportguid);
			return result;
        }
		
		/// <summary>
		/// 获取Web打印条码图片，Code128，Datamatrix,QRCode
		/// </summary>
		/// <param name="imageId">图片的唯一ID</param>
		/// <returns></returns>
		public Tuple<byte[], string> GetWebPicture(string imageId)
        {
            // WebExport caches pictures under their bare guid with an empty prefix, so imageId is
            // that guid; any content not recognized as PNG is served as SVG.
            var value = WebReportCache.CacheGet(imageId) as byte[];
            string type = WebUtils.IsPng(value) ? "image/png" : "image/svg+xml";
            return new Tuple<byte[], string>(value, type);
        }
		
		/// <summary>
		/// 获取报表函数
		/// </summary>
		/// <param name="reportId">报表ID</param>
		/// <returns></returns>
		public String GetFunctions(string reportId)
        {
            String resultStr = string.Empty;
            XmlDocument doc = new XmlDocument();
            doc.AutoIndent = true;

            // Searches the registered objects for the one named Functions and lets FastReport
            // build its tree under the root renamed ReportFunctions; if none is found, the XML
            // holds only that empty root.
            var objects = new List<ObjectInfo>();
            RegisteredObjects.Objects.EnumItems(objects);
            ObjectInfo objInfo = null;
            foreach (var item in objects)
            {
                if (item.Name == "Functions")
                {
                    objInfo = item;
                    break;
                }
            }

            doc.Root.Name = "ReportFunctions";
            if (objInfo != null)
                RegisteredObjects.CreateFunctionsTree(new FastReport.Report(), objInfo, doc.Root);

            using (var stream = new System.IO.MemoryStream())
            {
                doc.Save(stream);
                // Rewinds after Save, which leaves the position at the end; without this, Read
                // would copy no bytes.
                stream.Position = 0;
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                resultStr = Encoding.UTF8.GetString(bytes);
            }
            return resultStr;
        }
		
		public string GetDesignConfig(string reportId)
		{
			return string.Empty;
		}
		
		public String GetReportDesigner(string reportId)
        {
            String resultStr = string.Empty;
            // The entry is gone once the sliding cache expiry has removed it, and that case raises
            // a WarnException.
            var report = WebReportCache.CacheGet("frr" + reportId) as WebReport;
            if (report == null)
                throw new WarnException(4100012, R.G(410002002, ""));


            // Init rebinds the instance to whatever report and properties are cached under its
            // guid before the report text is saved.
            report.Init(report.ReportGuid);
            string result = report.Report.SaveToString();
            // An inherited report is sent together with its base chain. The loop adds the current
            // FRX text, reads its BaseReport attribute, and loads that file relative to the
            // report's FileName directory. It stops when the attribute is empty or the file is
            // absent.
            if (result.IndexOf("inherited") != -1)
            {
                var sub = new List<string>();
                string current = result;
                while (!string.IsNullOrEmpty(current))
                {
                    sub.Add(current);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        WebUtils.Write(stream, current);
                        stream.Position = 0;

                        using (XmlDocument doc = new XmlDocument())
                        {
                            doc.Load(stream);
                            string baseReport = doc.Root.GetProp("BaseReport");
                            // With no FileName, dir is empty and BaseReport is resolved against
                            // the process working directory.
                            string dir = string.IsNullOrEmpty(report.Report.FileName) ? "" : Path.GetDirectoryName(report.Report.FileName);
                            current = baseReport != "" && File.Exists(Path.Combine(dir, baseReport)) ? File.ReadAllText(Path.Combine(dir, baseReport), Encoding.UTF8) : string.Empty;
                        }
                    }
                }

                // Emits {"reports":[...]} in reverse order, so the deepest base comes first and
                // the loaded report last; e.g. sub = [child, base] gives ["base","child"]. CRLF
                // pairs are removed and double quotes are backslash-escaped.
                var sb = new StringBuilder();
                sb.Append("{\"reports\":[");
                for (int i = sub.Count - 1; i >= 0; i--)
                {
                    string s = sub[i];
                    sb.Append("\"");
                    sb.Append(s.Replace("\r\n", "").Replace("\"", @"\"""));
                    if (i > 0)
                        sb.Append("\",");
                    else
                        sb.Append("\"");
                }
                sb.Append("]}");

                resultStr = sb.ToString();
            }
            else
                resultStr = result;

            return resultStr;
        }

        public string GetDesignWebReportGuid(string frxVal, DataSet ds)
        {
            // Always throws; this helper produces no designer guid.
            throw new WarnException(4120003, R.G(412002002, ""));
        }

		#endregion WEB打印模块--end
	}
}
