namespace NORRAREL.Automation.AcceptData
{
    /// <summary>
    /// 条码校验结果
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// 200 条码存在；404 网关判为非法条码；500 网关无响应
        /// </summary>
        public string ResultCode { get; set; }

        /// <summary>
        /// 条码类型（BizEntity.ApiQueryType：CODE0001运单、CODE0002包号、CODE0004车签…）
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 成功时为网关认定的单号，失败时为失败原因
        /// </summary>
        public string Info { get; set; }
    }
}
