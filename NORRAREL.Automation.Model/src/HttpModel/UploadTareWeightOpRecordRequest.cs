namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Tare weight record. The weight is a string and weighDate is a YYYY-MM-DD string. When
    /// weighDate is omitted, the server uses the current time.
    /// </summary>
    public class UploadTareWeightOpRecordRequest
    {
        /// <summary>
        /// 车牌（允许手动输入内容，限制80字符内）
        /// </summary>
        public string carNumber { get; set; }
        /// <summary>
        /// 车收类型
        /// </summary>
        public string carType { get; set; }
        /// <summary>
        /// 车辆标识
        /// </summary>
        public string carSign { get; set; }
        /// <summary>
        /// 车皮重量
        /// </summary>
        public string tareWeight { get; set; }
        /// <summary>
        /// 称重时间(YYYY-MM-DD)，未传，则取当前时间
        /// </summary>
        public string weighDate { get; set; }
        /// <summary>
        /// 操作员工编号
        /// </summary>
        public string opUserCode { get; set; }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string opUserName { get; set; }
    }
}
