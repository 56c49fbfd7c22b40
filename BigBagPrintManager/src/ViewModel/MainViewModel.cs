namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// 主页面视图模型：格口号视图与打印栏共用
    /// </summary>
    public class MainViewModel
    {
    }
}
