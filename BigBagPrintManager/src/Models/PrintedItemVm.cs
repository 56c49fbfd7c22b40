namespace BigBagPrintManager.Models
{
    /// <summary>
    /// 格口号打印结果VM
    /// </summary>
    public class PrintedItemVm
    {
        public string Id { get; set; }
        /// <summary>
        /// 目的地名称
        /// </summary>
        public string DestOrgName { get; set; }
        /// <summary>
        /// 三段码
        /// </summary>
        public string ThreeCode { get; set; }
        /// <summary>
        /// 格口号
        /// </summary>
        public string LatticeNo { get; set; }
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
    }
}
