namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Reply for a typed-in number with its kind and destination name.
    /// </summary>
    public class InputNoResponse
    {
        /// <summary>
        /// 输入的关键字
        /// </summary>
        public string queryNo { get; set; }

        /// <summary>
        /// 关键字类型
        /// </summary>
        public string queryNoType { get; set; }
        /// <summary>
        /// 目的分拨
        /// </summary>
        public string nextOrgCodeName { get; set; }

    }
}
