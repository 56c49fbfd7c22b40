using HttpTransport;
using HttpTransport.DataService;
using MvvmExtension;
using NORRAREL.Automation.Pipeline800.NorrarelModel;
using NORRAREL.Automation.Model;
using NORRAREL.NorrarelWinformControl.CustomControl.Clazz;
using System.Navigation;
using BigBagPrintManager.Model;
using Unity;
using BigBagPrintManager.CustomStyle;
using BigBagPrintManager.UserControl;
using BigBagPrintManager.AppObject;
using NORRAREL.NorrarelWinformControl.CustomControl;
using System.Windows.Forms;
using NORRAREL.NorrarelWinformControl.CustomControl.View;
using System.Printing;
using NORRAREL.NorrarelWinformControl.CustomControl.View.Form;
using NORRARELDataPack;

namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// 打印记录的查看管理
    /// </summary>
    public class PrintHistoryViewModel : BaseViewModel
    {
    }
}
