namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Paging values page and rows are strings, so the caller formats them.
    /// </summary>
    public class GetNewPrintListRequest
    {
        /// <summary>
        /// 包名
        /// </summary>
        public string packageName { get; set; }

        /// <summary>
        /// 始发网点
        /// </summary>
        public string pageOrgCode { get; set; }

        /// <summary>
        /// 包类型
        /// </summary>
        public string packageType { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        public string productType { get; set; }

        /// <summary>
        /// 目的网点
        /// </summary>
        public string orgCode { get; set; }

        /// <summary>
        /// 页数
        /// </summary>
        public string page { get; set; }

        /// <summary>
        /// 条数
        /// </summary>
        public string rows { get; set; }
    }

    /// <summary>
    /// One print-list row. key identifies its cache entry.
    /// </summary>
    public class GetNewPrintListResponse
    {
        /// <summary>
        /// 目的网点名称
        /// </summary>
        public string unBagOrgName { get; set; }

        /// <summary>
        /// 目的网点编码
        /// </summary>
        public string unBagOrgCode { get; set; }

        /// <summary>
        /// 包名
        /// </summary>
        public string packageName { get; set; }

        /// <summary>
        /// 包类型
        /// </summary>
        public string packageType { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        public string productType { get; set; }

        /// <summary>
        /// 缓存对应的键
        /// </summary>
        public string key { get; set; }
    }
}
