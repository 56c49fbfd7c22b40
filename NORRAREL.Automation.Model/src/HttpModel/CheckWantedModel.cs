namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Wanted-item lookup. All flags are strings and are passed through unchanged.
    /// </summary>
    public class CheckWantedRequest
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo { get; set; }

        /// <summary>
        /// 操作标志
        /// </summary>
        public string optFlag { get; set; }

        /// <summary>
        /// 出入库标志
        /// </summary>
        public string inOutFlag { get; set; }

        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo { get; set; }

        /// <summary>
        /// 搜索类型
        /// </summary>
        public string queryType { get; set; }
    }

    /// <summary>
    /// Empty: only the generic wrapper's code and message are used.
    /// </summary>
    public class CheckWantedResponse
    {

    }
}
