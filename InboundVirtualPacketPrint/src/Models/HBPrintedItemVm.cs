namespace InboundVirtualPacketPrint.Models
{
    /// <summary>
    /// 快件VM
    /// </summary>
    public class HBPrintedItemVm
    {
        /// <summary>
        /// 目的公司代码
        /// </summary>
        public string DestOrgCode { get; set; }
        /// <summary>
        /// 目的公司名称
        /// </summary>
        public string DestOrgName { get; set; }
        /// <summary>
        /// 打单关键字
        /// </summary>
        public string PrintKeyWord { get; set; }
        /// <summary>
        /// 三段码
        /// </summary>
        public string ThreeCode { get; set; }
        /// <summary>
        /// 集包地
        /// </summary>
        public string SubdivisionCode { get; set; }
        /// <summary>
        /// 预打印量
        /// </summary>
        public int PrePrintTotal { get; set; }
        /// <summary>
        /// 已打印量
        /// </summary>
        public int PrintedCount { get; set; }
        /// <summary>
        /// 打印失败量
        /// </summary>
        public int FailedCount { get; set; }
        /// <summary>
        /// 责任区代码
        /// </summary>
        public string CenCode { get; set; }
        /// <summary>
        /// 责任区名称
        /// </summary>
        public string CenName { get; set; }
    }
}
