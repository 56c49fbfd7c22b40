namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Weight history filter. The start and end times are strings whose format is not enforced
    /// here.
    /// </summary>
    public class WeightHistoryRequest
    {
        /// <summary>
        /// 查询起始时间
        /// </summary>
        public string weighingTimeStart { get; set; }
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string weighingTimeEnd { get; set; }
        /// <summary>
        /// 集装器编号
        /// </summary>
        public string containerNo { get; set; }
        /// <summary>
        /// 车牌
        /// </summary>
        public string carNumber { get; set; }
    }
}
