using HttpTransport;
using HttpTransport.DataService;
using MvvmExtension;
using NORRAREL.Automation.Model;
using Unity;
using System.Windows.Forms;
using System.Printing;

namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// 打印记录的查看管理
    /// </summary>
    public class PrintHistoryViewModel : BaseViewModel
    {
    }
}
