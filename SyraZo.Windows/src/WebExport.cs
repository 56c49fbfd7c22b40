/*
 * Renders a cached WebReport as HTML. SendReport finds the report by guid, moves to the requested
 * page, prepares the report in two phases if needed and exports only the current page into a
 * WebReportHtmlResult. ExportHtml instead exports the report into one HTML document. Pictures from
 * either export are stored in WebReportCache under their guids and addressed through HostIP, so
 * GetWebPicture can serve them. Errors are gathered in a WebLog and rethrown as one WarnException.
 */
using System;
using System.IO;
using Push.Core;
using Push.Data;
using System.Text.RegularExpressions;
using System.Web;
using FastReport.Export.Html;

namespace SyraZo.Windows
{
	public class WebExport
    {
        /// <summary>
        /// Set by SetUpWebReport or ExportHtml; the Properties and Report accessors read through
        /// it.
        /// </summary>
        private WebReport webReport; //报表含数据集FRX文件
        private WebLog log = new WebLog(true);
        private string controlID;

        public string HostIP { get; set; }
        /// <summary>
        /// 发送报表
        /// </summary>
        /// <param name="reportguid">报表含数据集FRX文件</param>
        /// <param name="goTo">要跳转的页面</param>
        /// <param name="ctrlId">打印报表CtrlID</param>
        public WebReportHtmlResult SendReport(String reportguid, string goTo, string ctrlId)
        {
            // Used later as the HTML export's StylePrefix.
            controlID = ctrlId;
            // Called outside the try, so a missing report surfaces as its own WarnException rather
            // than through the log.
            SetUpWebReport(reportguid);
            WebReportHtmlResult result = new WebReportHtmlResult();
            try
            {
                //跳转到打印界面
                SetReportPage(goTo);
                //打印报表
                GetReportHTML(result);
            }
            catch (Exception e)
            {
                // Exceptions from paging or rendering are logged instead of propagated. Any logged
                // text, stack trace included, then becomes one WarnException, and the log is
                // cleared.
                log.AddError(e);
            }
            if (log.Text.Length > 0)
            {
                string errString = log.Text;
                log.Clear();
                throw new WarnException(4120001, string.Format(R.G(412001001, ""), errString));
            }
            
            // Both values come from the cached properties; CurrentPage is 0-based, so on the first
            // of 3 pages the result holds 0 and 3.
            result.TotalPages = Properties.TotalPages;
			result.CurrentPage = Properties.CurrentPage;            
			return result;
        }

        public WebExportItem ExportHtml(String reportguid)
        {
			// Falls back to the key built from WebUtils.GetGUID(reportguid) when the raw guid is
			// not cached, and returns null if neither is found.
			webReport = WebReportCache.CacheGet("frr" + reportguid) as WebReport;
			if(webReport == null) 
			{
				string watchGuid = WebUtils.GetGUID(reportguid);
				webReport = WebReportCache.CacheGet("frr" + watchGuid) as WebReport;
			}
			
			if (webReport == null) return null;
			
			// The same two-phase preparation as GetReportHTML: Empty moves to Report after phase
			// 1, and Report moves to Done only when phase 2 yields prepared pages; otherwise null
			// is returned.
			if (Properties.State == ReportState.Empty)
			{
				Report.PreparePhase1();
				Properties.State = ReportState.Report;
			}

			if (Properties.State == ReportState.Report)
			{
				Report.PreparePhase2();
				if (Report.PreparedPages != null)
				{
					Properties.State = ReportState.Done;
					Properties.TotalPages = Report.PreparedPages.Count;
				}
			}
            
            if(webReport.State == ReportState.Done)
            {
                var item = new WebExportItem();

                // Unlike the per-page web export in ReportInHtmlAndSave, these settings write the
                // report into one HTML stream, with print and preview options on.
                HTMLExport html = new HTMLExport();
                html.OpenAfterExport = false;
                html.Navigator = false;
                html.Layers = true;
                html.SinglePage = true;
                html.Pictures = true;
                html.Print = true;
                html.Preview = true;
                html.EmbedPictures = true;
                // Picture URLs start with this prefix on HostIP; the pictures themselves are
                // cached below under their guids, which is where GetWebPicture finds them.
                html.WebImagePrefix = this.HostIP + "/file/Support.ApiExecPrint/GetWebPicture?frximg";

                MemoryStream stream = new MemoryStream();
                html.Export(webReport.Report, stream);
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                {
                    string htmlContent = reader.ReadToEnd();
                    // Quoted "/file/EmbedFactory" references are made absolute: with HostIP H,
                    // "/file/EmbedFactory/x" becomes "H/file/EmbedFactory/x".
                    htmlContent = htmlContent.Replace("\"/file/EmbedFactory", "\"" + HostIP + "/file/EmbedFactory");
                    item.File = System.Text.Encoding.UTF8.GetBytes(htmlContent);
                }

                // Pictures[i] pairs with Guids[i]. Each stream is copied to a byte array and
                // cached under its guid with the report's cache delay and priority, then all
                // streams are disposed and both lists are cleared.
                if(html.PrintPageData != null)
                {
                    for(int i = 0; i < html.PrintPageData.Pictures.Count; i++)
					{
						System.IO.Stream itemstream = html.PrintPageData.Pictures[i];
						byte[] buffer = new byte[itemstream.Length];
						itemstream.Position = 0;
						int read = itemstream.Read(buffer, 0, (int)itemstream.Length);
						
						string suffix = html.PrintPageData.Guids[i];
						PutStorage(String.Empty, suffix, buffer, Properties.CacheDelay, Properties.CachePriority);
					}
                    
                    foreach(Stream itemstream in html.PrintPageData.Pictures)
					{
						itemstream.Dispose();
					}
					html.PrintPageData.Pictures.Clear();
					html.PrintPageData.Guids.Clear();
                }

                item.Format = "html";
                item.ContentType = "text/html";
                // e.g. guid abc gives WR_abc.html.
                item.FileName = "WR_" + reportguid + ".html";
                
                return item;
            }
            else return null;
        }

        /// <summary>
        /// Both accessors dereference webReport, so they need SetUpWebReport or ExportHtml to have
        /// assigned it first.
        /// </summary>
        private WebReportProperties Properties
        {
            get
            {
                return webReport.Properties;
            }
        }

        private FastReport.Report Report
        {
            get { return webReport.Report; }
        }

        /// <summary>
        /// 设定打印页签GO设置详情
        /// refresh
        /// first
        /// 页码
        /// next
        /// prev
        /// last
        /// </summary>
        /// <param name="goTo">要跳转的页面</param>
        private void SetReportPage(string goTo)
        {
             // Unknown goTo values leave the page unchanged, and refresh resets the state so the
             // report is prepared again. A number is 1-based: "3" selects index 2, and SetPage
             // ignores it outside 0..TotalPages-1. Digit strings too large for int fail TryParse
             // and are ignored too.
             if (goTo == "refresh")
            {
                webReport.Refresh();
            }
            else if (goTo == "next")
            {
                webReport.NextPage();
            }
            else if (goTo == "prev")
            {
                webReport.PrevPage();
            }
            else if (goTo == "first")
            {
                webReport.FirstPage();
            }
            else if (goTo == "last")
            {
                webReport.LastPage();
            }
            else if (Regex.IsMatch(goTo, @"^\d+$"))
            {
                int page = 0;
                if (int.TryParse(goTo, out page))
                {
                    webReport.SetPage(page - 1);
                }
            }
        }

        private void SetUpWebReport(String ID)
        {
            // The key is "frr" plus the guid, matching WebReport.Init; calling Init again rebinds
            // the instance to the cached report and properties and stores it again.
            webReport = WebReportCache.CacheGet("frr" + ID) as WebReport;
           
            if (webReport == null)
            {
                throw new WarnException(4100012, R.G(410002002, ""));
            }
            webReport.Init(webReport.ReportGuid);
        }

        private void GetReportHTML(WebReportHtmlResult result)
        {
            if (webReport != null)
            {
            	
                // Phase 1 runs once while the state is Empty. Phase 2 runs while the state is
                // Report and sets Done, together with the page count, once prepared pages exist.
                // Only Done leads to HTML output.
                if (Properties.State == ReportState.Empty)
                {
                    Report.PreparePhase1();
                    Properties.State = ReportState.Report;
                }

                if (Properties.State == ReportState.Report)
                {
                    Report.PreparePhase2();
                    if (Report.PreparedPages != null)
                    {
                        Properties.State = ReportState.Done;
                        Properties.TotalPages = Report.PreparedPages.Count;
                    }
                }

                if (Properties.State == ReportState.Done)
                {
                    ReportInHtmlAndSave(result);
                }
            }
            else
            {
                // Any logged text makes SendReport throw.
                log.Add("Object not found");
            }
        }

        private void ReportInHtmlAndSave(WebReportHtmlResult result)
        {
			// Exports only the current page: PageNumbers is 1-based, so CurrentPage 0 exports "1".
			// No stream is written; the result is read from html.PreparedPages[0].
			var html = new HTMLExport() { StylePrefix = controlID };
			html.Init_WebMode();
            html.Zoom = 1;
            html.Layers = false;

			html.PageNumbers = (Properties.CurrentPage + 1).ToString();
			html.WebImagePrefix = this.HostIP + "/file/Support.ApiExecPrint/GetWebPicture?frximg";
            
            html.Export(webReport.Report, null);

            if (html.Count > 0)
            {
                // When no page text was produced, page begin and end are run for an empty
                // ReportPage at the current page index.
                if (html.PreparedPages[0].PageText == null)
                {
                    var reportPage = new FastReport.ReportPage();

                    html.ProcessPageBegin(0, Properties.CurrentPage, reportPage);
                    html.ProcessPageEnd(0, Properties.CurrentPage);
                }

                if (html.PreparedPages[0].CSSText != null && html.PreparedPages[0].PageText != null)
                {
                	string csstext = html.PreparedPages[0].CSSText;
                	// The CSS is trimmed by 30 leading and 15 trailing characters; e.g. a
                	// 100-character string keeps characters 30 to 84, which is 55 characters.
                	// Strings shorter than 45 characters are kept whole.
                	if (csstext.Length >= 45){
                    	csstext = csstext.Substring(30,csstext.Length - 45);
                	}
                	result.CSSText += csstext;
                    result.PageText += html.PreparedPages[0].PageText;
                    StoreHtmlPictures(html);
                }
            }
			// Makes EmbedFactory references absolute, as ExportHtml does.
			result.PageText = result.PageText.Replace("\"/file/EmbedFactory", "\"" + HostIP + "/file/EmbedFactory");
        }

		private void StoreHtmlPictures(HTMLExport html)
		{
			// Pictures[i] pairs with Guids[i]; each is cached with an empty prefix, so the bare
			// guid is the key GetWebPicture reads.
			for(int i = 0; i < html.PreparedPages[0].Pictures.Count; i++)
			{
				System.IO.Stream stream = html.PreparedPages[0].Pictures[i];
				byte[] buffer = new byte[stream.Length];
				stream.Position = 0;
				int read = stream.Read(buffer, 0, (int)stream.Length);
				
				PutStorage(String.Empty, html.PreparedPages[0].Guids[i], buffer, Properties.CacheDelay, Properties.CachePriority);
			}
		}

        /// <summary>
        /// Null values are skipped; WebReportCache also ignores empty keys.
        /// </summary>
        private void PutStorage(String prefix, String suffix, object value, int CacheDelay, System.Web.Caching.CacheItemPriority CachePriority)
        {
            if (value != null)
            {
                WebReportCache.CacheAdd(prefix + suffix, value, RemovedCallback, CacheDelay, CachePriority);
            }
        }

        /// <summary>
        /// Runs when a cache entry is removed. WebReport entries get their prepared pages cleared
        /// and their report disposed, and any exception raised there is ignored.
        /// </summary>
        private void RemovedCallback(String k, object v, System.Web.Caching.CacheItemRemovedReason r)
        {
            if (v is WebReport)
            {
                try
                {
                    if (((WebReport)v).Report.PreparedPages != null)
                        ((WebReport)v).Report.PreparedPages.Clear();
                    ((WebReport)v).Report.Dispose();
                }
                catch
                {
                }
            }
        }
	}
}
