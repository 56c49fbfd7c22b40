using System.Windows.Forms;
using MvvmExtension;
using PackagePrint.View;
using PackagePrint.ViewModel;

namespace PackagePrint
{
    /// <summary>
    /// 包签打印主窗体：包签列表与打印栏
    /// </summary>
    public class MainForm : Form
    {
        public MainViewModel ViewModel { get; }

        public MainForm()
        {
            Text = "包签打印";
            Width = 1000;
            Height = 700;
            // The view model comes from the container rather than being created by this form.
            ViewModel = IocHelp.Resolve<MainViewModel>();
            ViewModel.MessageNotification = msg => MessageBox.Show(msg, "提示");
            var packageView = new PackageView();
            var commandView = new PrintCommandView();
            Controls.Add(packageView);
            Controls.Add(commandView);
            // Both views share this one view model. PrintCommandView wires its handlers on
            // assignment, before the form loads.
            packageView.ViewModel = ViewModel;
            commandView.ViewModel = ViewModel;
        }
    }
}
