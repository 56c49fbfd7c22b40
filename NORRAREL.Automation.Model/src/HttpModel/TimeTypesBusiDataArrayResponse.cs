namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// One key/value pair: key is the rule value, value its name.
    /// </summary>
    public class TimeTypesBusiDataArrayResponse
    {
        /// <summary>
        /// 规则值
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// 运单规则名称
        /// </summary>
        public string value { get; set; }
    }
}
