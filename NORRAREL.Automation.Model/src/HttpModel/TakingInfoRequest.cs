namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Pickup-info query body, with the same six fields as the other query requests.
    /// </summary>
    public class TakingInfoRequest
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
