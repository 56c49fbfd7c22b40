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

        public PackageView PackageView { get; }

        public PrintCommandView PrintCommandView { get; }

        public MainForm()
        {
            Text = "进港虚拟包签打印";
            Width = 1000;
            Height = 720;
            ViewModel = IocHelp.Resolve<MainViewModel>();
            PackageView = IocHelp.Resolve<PackageView>();
            PrintCommandView = new PrintCommandView();
            var historyView = new PrintHistoryView { Dock = DockStyle.Right, Width = 257 };
            var bar = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            bar.Controls.Add(PrintCommandView);
            bar.Controls.Add(historyView);
            Controls.Add(PackageView);
            Controls.Add(bar);
            PackageView.ViewModel = ViewModel;
            PrintCommandView.ViewModel = ViewModel;
            historyView.ViewModel = ViewModel;
            ViewModel.PrintCommandVM.PrintSelected = PackageView.OnPrint;
            PrintCommandView.Print += () => ViewModel.PrintCommandVM.Print(0);
        }
    }
}
