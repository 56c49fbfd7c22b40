namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// 打印信息视图模型
    /// </summary>
    public class PrintingDialogFormViewModel : BaseViewModel
    {
    }
}
