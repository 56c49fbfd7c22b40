namespace NORRAREL.Automation.AcceptData.Model
{
    /// <summary>
    /// 网关条码查询（client/query/query）返回的数据
    /// </summary>
    public class CodeCheckData
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string queryNo { get; set; }

        /// <summary>
        /// 条码类型
        /// </summary>
        public string queryNoType { get; set; }

        /// <summary>
        /// 下一站名称
        /// </summary>
        public string nextOrgCodeName { get; set; }
    }
}
