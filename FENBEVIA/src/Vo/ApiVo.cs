using System.Collections.Generic;

namespace FENBEVIA.Vo
{
    /// <summary>Body of every call to the hbd API.</summary>
    public class ApiRequestBase<T>
    {
        public ApiParamInfo<T> apiParamInfo { get; set; }
    }

    public class ApiParamInfo<T>
    {
        public T data { get; set; }
        public string sign { get; set; }
        public long time { get; set; }
        public string source { get; set; }
    }

    /// <summary>Reply of the hbd API: status 0 is success; time is the server time (ms since 1970, UTC).</summary>
    public class ApiBaseResponse<T>
    {
        public int status { get; set; }
        public string message { get; set; }
        public T data { get; set; }
        /// <summary>
        /// This is the unit ToolsOpearation.RefreshLoaclTime takes.
        /// </summary>
        public long time { get; set; }
    }

    public class GetProvideListReqVo
    {
        public string centerSiteCode { get; set; }
        public int pageNum { get; set; }
    }

    public class ProviderResVo
    {
        public List<ProviderItem> Items { get; set; }
        /// <summary>
        /// Reports whether a further page exists after the one requested by pageNum.
        /// </summary>
        public bool MorePage { get; set; }
    }

    /// <summary>Allocation-out (provide) task.</summary>
    public class ProviderItem
    {
        public int TaskId { get; set; }
        public int PackageType { get; set; }
        public int BusinessType { get; set; }
        public int ScanType { get; set; }
        public string SiteCode { get; set; }
        public string SiteName { get; set; }
        public int ApplyNum { get; set; }
        /// <summary>
        /// Nullable, unlike ApplyNum: a missing value stays null instead of reading as 0.
        /// </summary>
        public int? ProvidedNum { get; set; }
        public string LastUploadTime { get; set; }
    }

    public class GetAllocateListReqVo
    {
        public string callOutSiteCode { get; set; }
        public int pageNum { get; set; }
    }

    public class GetAllocateListResVo
    {
        public List<OcateItem> items { get; set; }
        public bool morePage { get; set; }
    }

    /// <summary>Allocation task within the station.</summary>
    public class OcateItem
    {
        public int taskId { get; set; }
        public int packageType { get; set; }
        public int BusinessType { get; set; }
        public int ScanType { get; set; }
        public string acceptSiteCode { get; set; }
        public string acceptSiteName { get; set; }
        public int allocationNum { get; set; }
        /// <summary>
        /// Nullable like ProvidedNum, while allocationNum reads 0 when absent.
        /// </summary>
        public int? allocatedNum { get; set; }
        public string lastUploadTime { get; set; }
    }

    /// <summary>Body of /hbd/scanDataAction.</summary>
    public class UploadDataReqVo
    {
        public string pdaSn { get; set; }
        public string relationSiteCode { get; set; }
        public string scanCode { get; set; }
        public string scanManId { get; set; }
        public string scanTaskId { get; set; }
        /// <summary>
        /// Holds the numeric code as text, as ScanTypeItem.ToString produces it.
        /// </summary>
        public string scanType { get; set; }
        /// <summary>
        /// Each entry carries its own tag and scanTime.
        /// </summary>
        public List<ScanDataItem> uploadDataList { get; set; }
        public string remark { get; set; }
        public string repairBagsign { get; set; }
    }

    public class ScanDataItem : IScanDataItem
    {
        public string tagIfid { get; set; }
        public string scanTime { get; set; }
        public string supplierOrRepairSiteCode { get; set; }
        public string supplierOrRepairSiteName { get; set; }
        public string repairType { get; set; }
    }
}
