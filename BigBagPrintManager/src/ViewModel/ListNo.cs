namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// 打印号（GetPrintNoRes 的 listNos）
    /// </summary>
    public class ListNo
    {
    }
}
