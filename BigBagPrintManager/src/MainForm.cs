using System.Windows.Forms;
using BigBagPrintManager.View;
using BigBagPrintManager.ViewModel;
using MvvmExtension;

namespace BigBagPrintManager
{
    /// <summary>
    /// 大包格口号打印主窗体：格口号视图与打印栏，打印栏的打印交给格口号视图
    /// </summary>
    public class MainForm : Form
    {
        public MainViewModel ViewModel { get; }

        public PackageView PackageView { get; }

        public PrintCommandView PrintCommandView { get; }

        public MainForm()
        {
            Text = "大包格口号打印";
            Width = 1000;
            Height = 700;
            ViewModel = IocHelp.Resolve<MainViewModel>();
            PackageView = IocHelp.Resolve<PackageView>();
            PrintCommandView = new PrintCommandView { Dock = DockStyle.Bottom };
            Controls.Add(PackageView);
            Controls.Add(PrintCommandView);
            // Both views share this one ViewModel reference.
            PackageView.ViewModel = ViewModel;
            PrintCommandView.ViewModel = ViewModel;
            // Printing is started from the print bar but carried out by the package view.
            PrintCommandView.Print += PackageView.OnPrint;
        }
    }
}
