namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// 格口号列表视图模型（PackageView 由 Unity 注入）
    /// </summary>
    public class PackageViewModel : BaseViewModel
    {
    }
}
