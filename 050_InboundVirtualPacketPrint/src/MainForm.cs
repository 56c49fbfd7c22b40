using System.Windows.Forms;
using InboundVirtualPacketPrint.View;
using InboundVirtualPacketPrint.ViewModel;
using MvvmExtension;

namespace InboundVirtualPacketPrint
{
    /// <summary>
    /// 进港虚拟包签打印主窗体：目的地列表与打印结果，打印栏与打印记录栏
    /// </summary>
    public class MainForm : Form
    {
        public MainViewModel ViewModel { get; }

        public MainForm()
        {
            Text = "进港虚拟包签打印";
            Width = 1000;
            Height = 720;
            ViewModel = IocHelp.Resolve<MainViewModel>();
            var packageView = IocHelp.Resolve<PackageView>();
            var commandView = new PrintCommandView();
            var historyView = new PrintHistoryView { Dock = DockStyle.Right, Width = 257 };
            var bar = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            bar.Controls.Add(commandView);
            bar.Controls.Add(historyView);
            Controls.Add(packageView);
            Controls.Add(bar);
            packageView.ViewModel = ViewModel;
            commandView.ViewModel = ViewModel;
            historyView.ViewModel = ViewModel;
            ViewModel.PrintCommandVM.PrintSelected = packageView.OnPrint;
            commandView.Print += () => ViewModel.PrintCommandVM.Print(0);
        }
    }
}
