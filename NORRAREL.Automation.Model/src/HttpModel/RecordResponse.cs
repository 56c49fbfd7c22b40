namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Record lookup result. busiData is null when the service leaves it out.
    /// </summary>
    public class RecordResponse
    {
        /// <summary>
        /// 查询编号
        /// </summary>
        public string queryNo { get; set; }
        /// <summary>
        /// 业务数据类型
        /// </summary>
        public RecordBusiDataResponse busiData { get; set; }
    }
}
