/*
 * Holds a FastReport Report with its paging and cache settings and keeps itself in the ASP.NET
 * cache under "frr" plus its guid, so later requests find it by guid. Init links an instance to
 * any report and properties already cached under that guid. WebExport reads State and the page
 * properties while preparing and exporting, and the paging methods move CurrentPage only within
 * the prepared pages. WebReportCache wraps HttpRuntime.Cache with sliding expiry in minutes, and
 * WebReportProperties holds the per-report state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using FastReport;
using FastReport.Export.Html;
using FastReport.Utils;
using System.Web.Caching;

namespace SyraZo.Windows
{
    public class WebReport
    {
		#region Fields
		private WebReportProperties fProperties;
		private Report fReport;
		private String fReportGuid;
		#endregion
		
		#region Properties
		
		public String ReportGuid
		{
			get{return this.fReportGuid;}
			set{this.fReportGuid = value;}
		}
		
		/// <summary>
		/// Created lazily, so until Init adopts cached properties an instance has page 0, the
		/// default ReportState and a 15-minute Normal-priority cache setting.
		/// </summary>
		internal WebReportProperties Properties
		{
		    get
		    {
		        if (fProperties == null)
		        {
		            fProperties = new WebReportProperties();
		        }
		        return fProperties;
		    }
		    set
		    {
		        fProperties = value;
		    }
		}


		public int CurrentPage
		{
		    get { return Properties.CurrentPage; }
		    set { Properties.CurrentPage = value; }
		}

		/// <summary>
		/// Counts the prepared pages directly rather than reading Properties.TotalPages, and gives
		/// 0 before preparation.
		/// </summary>
		public int TotalPages
		{
		    get
		    {
		        if (Report.PreparedPages != null)
		        {
		            return Report.PreparedPages.Count;
		        }
                return 0;
		    }
		}

		internal ReportState State
		{
		    get { return Properties.State; }
		    set { Properties.State = value; }
		}

		[DefaultValue(CacheItemPriority.Normal)]
		public CacheItemPriority CachePriority
		{
		    get { return Properties.CachePriority; }
		    set { Properties.CachePriority = value; }
		}

		[DefaultValue(15)]
		public int CacheDelay
		{
		    get { return Properties.CacheDelay; }
		    set { Properties.CacheDelay = value; }
		}

		/// <summary>
		/// Lazily creates an empty Report, switching FastReport into web mode first.
		/// </summary>
		public Report Report
		{
		    get
		    {
		        if (fReport == null)
		        {
		            Config.WebMode = true;
		            fReport = new Report();
		        }
		        return fReport;
		    }
		    set
		    {
		        fReport = value;
		    }
		}
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// The constructor already runs Init, so a new instance is added to the cache under the
		/// guid Init derives.
		/// </summary>
		public WebReport()
		    : base()
		{
		    Init(string.Empty);
		}

		#endregion //Constructors
		
        #region Methods

		public String Init(String reportguid)
		{
		    // If an entry exists under "frr" plus the guid, its Report and Properties are adopted,
		    // so both instances share them. HttpRuntime.Cache.Add then leaves that existing entry
		    // in place, so the first instance stored under a key stays the one later lookups
		    // return.
		    this.ReportGuid = WebUtils.GetGUID(reportguid);
		    WebReport temp = (WebReport)GetStorage("frr", this.ReportGuid);
		    if (temp != null)
		    {
		        this.fReport = temp.Report;
		        WebReportProperties t = temp.Properties;
		        if (t != null)
		        {
		            fProperties = t;
		        }
		    }
		    Config.WebMode = true;
		    PutStorage("frr", this.ReportGuid, this);
		    return this.ReportGuid;
		}


		private object GetStorage(String prefix, String suffix)
		{
		    string key = prefix + suffix;
		    return WebReportCache.CacheGet(key);
		}

		private void PutStorage(String prefix, String suffix, object value)
		{
		    if (value != null)
		    {
		        WebReportCache.CacheAdd(prefix + suffix, value, RemovedCallback, CacheDelay, CachePriority);
		    }
		}

		/// <summary>
		/// Because instances linked by Init share one Report, disposing it here affects each of
		/// them; exceptions during cleanup are ignored.
		/// </summary>
		private void RemovedCallback(String k, object v, CacheItemRemovedReason r)
		{
		    if (v is WebReport)
		    {
		        try
		        {
		            if (((WebReport)v).Report.PreparedPages != null)
		            {
		                ((WebReport)v).Report.PreparedPages.Clear();
		            }
		            ((WebReport)v).Report.Dispose();
		        }
		        catch
		        {
		        }
		    }
		}

		/// <summary>
		/// Returns to the first page and the Empty state, so the next HTML request prepares the
		/// report again.
		/// </summary>
		public void Refresh()
		{
		    CurrentPage = 0;
		    State = ReportState.Empty;
		}

		public void FirstPage()
		{
		    CurrentPage = 0;
		}

		/// <summary>
		/// e.g. 5 prepared pages give index 4.
		/// </summary>
		public void LastPage()
		{
		    CurrentPage = TotalPages - 1;
		}

		/// <summary>
		/// NextPage and PrevPage stop at the last and first page; e.g. with 3 pages, NextPage at
		/// index 2 stays at 2.
		/// </summary>
		public void NextPage()
		{
		    if (CurrentPage < TotalPages - 1)
		    {
		        CurrentPage++;
		    }
		}

		public void PrevPage()
		{
		    if (CurrentPage > 0)
		    {
		        CurrentPage--;
		    }
		}

		/// <summary>
		/// Takes a 0-based index and ignores values outside the prepared pages.
		/// </summary>
		public void SetPage(int value)
		{
		    if (value >= 0 && value < TotalPages)
		    {
		        CurrentPage = value;
		    }
		}
		#endregion
	}
	public static class WebReportCache
    {
        /// <summary>
        /// Skips empty names and null objects. There is no absolute expiry: the entry expires after
        /// CacheDelay minutes without access, e.g. 15 gives a 15-minute sliding window, and
        /// DisposeCallBack runs on removal.
        /// </summary>
        public static void CacheAdd(string Name, object Obj, CacheItemRemovedCallback DisposeCallBack, int CacheDelay, System.Web.Caching.CacheItemPriority Priority)
        {
            if (!string.IsNullOrEmpty(Name) && Obj != null)
            {
                System.Web.HttpRuntime.Cache.Add(Name, Obj, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                    new TimeSpan(0, CacheDelay, 0), Priority, DisposeCallBack);
            }
        }

        /// <summary>
        /// Returns null for an empty name, or for a key that is missing or has expired.
        /// </summary>
        public static object CacheGet(string Name)
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return System.Web.HttpRuntime.Cache[Name];
            }

            return null;
        }

        /// <summary>
        /// 移除指定缓存
        /// </summary>
        public static object CacheRemove(string Name)
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return System.Web.HttpRuntime.Cache.Remove(Name);
            }

            return null;
        }
    }
    [Serializable]
    public class WebReportProperties
    {
        #region Fields

        private int fCurrentPage;
        /// <summary>
        /// Set by WebExport after phase 2; WebReport.TotalPages counts the prepared pages instead.
        /// </summary>
        private int fTotalPages;
        private ReportState fReportState;
        /// <summary>
        /// Minutes, since CacheAdd builds TimeSpan(0, CacheDelay, 0).
        /// </summary>
        private int fCacheDelay = 15;
        private CacheItemPriority fCachePriority = CacheItemPriority.Normal;
        #endregion //Fields

        #region Properties
        public int CacheDelay
        {
            get { return fCacheDelay; }
            set { fCacheDelay = value; }
        }

        public CacheItemPriority CachePriority
        {
            get { return fCachePriority; }
            set { fCachePriority = value; }
        }

        public int CurrentPage
        {
            get { return fCurrentPage; }
            set { fCurrentPage = value; }
        }

        public int TotalPages
        {
            get { return fTotalPages; }
            set { fTotalPages = value; }
        }

        internal ReportState State
        {
            get { return fReportState; }
            set { fReportState = value; }
        }

        #endregion //Properties
    }
}
