namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// ExpWayBillCheckCallBackEntity
    /// </summary>
    public class ExpWayBillCheckCallBackEntity
    {
        /// <summary>
        /// OK is a string beside the bool IsSuccess; the two are set separately and can disagree.
        /// </summary>
        public string OK { get; set; }
        /// <summary>
        /// 响应码
        /// </summary>
        public string Code{ get; set; }
        /// <summary>
        /// 运单号
        /// </summary>
        public string WaybillNo{ get; set; }
        /// <summary>
        /// 响应信息
        /// </summary>
        public string resMessage { get; set; }
        /// <summary>
        /// true:成功 false:失败
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 请求队列实体
        /// </summary>
        public ExpWayBillCheckQueueEntity Request { get; set; }
        /// <summary>
        /// Response is typed object, so readers must cast it to the shape they expect.
        /// </summary>
        public object Response { get; set; }
        /// <summary>
        /// 是否拦截
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 规则类型
        /// </summary>
        public string extend2 { get; set; }
    }
}
