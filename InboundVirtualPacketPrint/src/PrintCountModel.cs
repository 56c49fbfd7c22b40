namespace InboundVirtualPacketPrint
{
    /// <summary>
    /// 打印进度，回调给页面
    /// </summary>
    public class PrintCountModel
    {
        /// <summary>
        /// Setters raise no change notification and never check printedCount against totalCount.
        /// </summary>
        public int printedCount { get; set; }
        public int totalCount { get; set; }
        public bool loadingEnable { get; set; }
        public string title { get; set; }
    }
}
