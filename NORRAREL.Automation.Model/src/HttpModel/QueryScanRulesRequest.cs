namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Query body with a value, query type, view type and three extension strings. RecordRequest,
    /// TakingInfoRequest, QuerySwitchRequest and TimeTypesRequest have the same shape, so a change
    /// to one contract does not carry over to the others.
    /// </summary>
    public class QueryScanRulesRequest
    {
        /// <summary>
        /// 查询入参
        /// </summary>
        public string queryValue { get; set; }
        /// <summary>
        /// 查询类型
        /// </summary>
        public string queryType { get; set; }
        /// <summary>
        /// 查询视角
        /// </summary>
        public string viewType { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend3 { get; set; }
    }
}
