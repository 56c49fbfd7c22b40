namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// 单号维度ViewModel。
    /// </summary>
    public class PrintListItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 目的地码头名称
        /// </summary>
        public string DestinationSiteName { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintListItemViewModel"/> class.
        /// </summary>
        public PrintListItemViewModel()
        {
        }
    }
}
