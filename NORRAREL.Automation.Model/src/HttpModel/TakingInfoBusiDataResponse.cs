namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Pickup details. According to the field comments, customerName and customerId hold the pickup
    /// courier, while employeeName and employeeId hold the delivery courier.
    /// </summary>
    public class TakingInfoBusiDataResponse
    {
        /// <summary>
        /// 取件员姓名
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 取件员工号
        /// </summary>
        public string customerId { get; set; }
        /// <summary>
        /// 派件员姓名
        /// </summary>
        public string employeeName { get; set; }
        /// <summary>
        /// 派件员工号
        /// </summary>
        public string employeeId { get; set; }
        /// <summary>
        /// 目的网点编码
        /// </summary>
        public string desOrgCode { get; set; }
        /// <summary>
        /// 目的网点名称
        /// </summary>
        public string desOrgName { get; set; }
        /// <summary>
        /// 大头笔
        /// </summary>
        public string daTouBi { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend3 { get; set; }
    }
}
