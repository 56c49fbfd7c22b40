namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Tare weight reply. It adds the operating site code and name, status and memo to the request
    /// fields.
    /// </summary>
    public class UploadTareWeightResponse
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
        /// 称重时间(YYYY-MM-DD)，未传，则取当前时间
        /// </summary>
        public string weighDate { get; set; }
        /// <summary>
        /// 车皮重量
        /// </summary>
        public string tareWeight { get; set; }
        /// <summary>
        /// 操作网点编码
        /// </summary>
        public string opOrgCode { get; set; }
        /// <summary>
        /// 操作网点名称
        /// </summary>
        public string opOrgName { get; set; }
        /// <summary>
        /// 操作员工编号
        /// </summary>
        public string opUserCode { get; set; }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string opUserName { get; set; }
        /// <summary>
        /// 操作状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
    }
}
