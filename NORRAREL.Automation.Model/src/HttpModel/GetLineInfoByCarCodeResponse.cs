namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 通过车头码获取线路网点应答模型
    /// </summary>
    public class GetLineInfoByCarCodeResponse
    {
        /// <summary>
        /// 线路编码
        /// </summary>
        public string lineNo { get; set; }
        /// <summary>
        /// 线路名称
        /// </summary>
        public string lineName { get; set; }
        /// <summary>
        /// 班次名称
        /// </summary>
        public string frequencyName { get; set; }
        /// <summary>
        /// 班次编码
        /// </summary>
        public string frequencyNo { get; set; }
    }
}
