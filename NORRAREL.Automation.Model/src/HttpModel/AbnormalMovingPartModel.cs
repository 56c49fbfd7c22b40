namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 盘仓(分拨部)接口
    /// </summary>
    public class AbnormalMovingPartRequest
    {
        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo { get; set; }

        /// <summary>
        /// 生效类型
        /// </summary>
        public string effectiveTypeCode { get; set; }

        /// <summary>
        /// 班次号
        /// </summary>
        public string frequencyNo { get; set; }

        /// <summary>
        /// 处理人工号
        /// </summary>
        public string empCode { get; set; }

        /// <summary>
        /// ioType
        /// </summary>
        public string ioType { get; set; }

        /// <summary>
        /// 下一站组织编码
        /// </summary>
        public string nextOrgCode { get; set; }

        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode { get; set; }

        /// <summary>
        /// 部门编码
        /// </summary>
        public string orgCode { get; set; }

        /// <summary>
        /// 业务操作时间
        /// </summary>
        public long createTime { get; set; }

        /// <summary>
        /// 上一站组织编码
        /// </summary>
        public string previousOrgCode { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string waybillNo { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public string weight { get; set; }

        /// <summary>
        /// 操作设备类型
        /// </summary>
        public string deviceType { get; set; }

        /// <summary>
        /// 异常错误码
        /// </summary>
        public string errorCode { get; set; }

        /// <summary>
        /// 预留扩展字段1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 预留扩展字段2
        /// </summary>
        public string extend2 { get; set; }

        /// <summary>
        /// 预留扩展字段3
        /// </summary>
        public string extend3 { get; set; }
    }

    /// <summary>
    /// Empty: the call's result is not read beyond the wrapper.
    /// </summary>
    public class AbnormalMovingPartResponse
    {
    }
}
