namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Reply for a line lookup by code; tare weight is a double, so a missing value binds as 0.
    /// </summary>
    public class GetCQInfoByCodeResponse
    {
        /// <summary>
        /// 起始网点编码
        /// </summary>
        public string sourceOrgCode { get; set; }
        /// <summary>
        /// 起始网点名称
        /// </summary>
        public string sourceOrgCodeName { get; set; }
        /// <summary>
        /// 车次编码
        /// </summary>
        public string lineCode { get; set; }
        /// <summary>
        /// 车次名称
        /// </summary>
        public string lineName { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string carNumber { get; set; }
        /// <summary>
        /// Whether the plate number needs its last four characters.
        /// </summary>
        public string carNumberExtend { get; set; }//车牌号是否需要后四位
        /// <summary>
        /// 皮重
        /// </summary>
        public double tareWeight { get; set; }
    }
}
