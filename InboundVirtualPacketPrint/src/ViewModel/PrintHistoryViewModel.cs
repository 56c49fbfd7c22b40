namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// 打印历史记录视图模型
    /// </summary>
    public class PrintHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintHistoryViewModel()
        {
        }
    }
}
