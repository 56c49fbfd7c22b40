namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Switch-query response that echoes back only queryValue and queryType.
    /// </summary>
    public class QuerySwitchResponse
    {
        /// <summary>
        /// 查询入参
        /// </summary>
        public string queryValue { get; set; }
        /// <summary>
        /// 查询类型
        /// </summary>
        public string queryType { get; set; }
    }

    
}
