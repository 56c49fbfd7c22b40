namespace ScanForBubblePackage.ViewModel
{
    /// <summary>
    /// 操作信息视图模型
    /// </summary>
    public class OperationInfoViewModel : BaseViewModel
    {
    }
}
