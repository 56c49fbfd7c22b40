namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Upload for a size or weight exception; times go as digit strings, e.g. operTime
    /// "20220301092243".
    /// </summary>
    public class OsdUploadRequest
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string wayBillNo { get; set; }
        /// <summary>
        /// 操作网点编码
        /// </summary>
        public string orgCode { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }// 1508020220529
        /// <summary>
        /// 监控设备IP地址
        /// </summary>
        public string monitorHost { get; set; }
        /// <summary>
        /// 监控设备标识
        /// </summary>
        public string monitorNo { get; set; }
        /// <summary>
        /// 分拣操作码 601较重、602较轻、603较长、604较短、605较宽
        /// </summary>
        public string opCode { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string operTime { get; set; }// 20220301092243
    }
}
