using System.Windows.Forms;
using MvvmExtension;
using MyTcpSocket;
using ScanForBubblePackage.ViewModel;

namespace ScanForBubblePackage
{
    /// <summary>
    /// 单计泡主窗体：已测量包裹列表与告警，设备测量数据交给主视图模型
    /// </summary>
    public class MainForm : Form
    {
        public MainViewModel ViewModel { get; }

        public MainForm()
        {
            Text = "单计泡";
            Width = 1000;
            Height = 700;
            ViewModel = IocHelp.Resolve<MainViewModel>();
            var warning = new Label { Dock = DockStyle.Top, Height = 30 };
            warning.OneWayBinding("Text", ViewModel, "WarningInfo");
            var list = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = ViewModel.StatisticsVM.PackageList };
            Controls.Add(list);
            Controls.Add(warning);
        }

        /// <summary>
        /// 设备服务（HKSocket）的消息
        /// </summary>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs e)
        {
            ViewModel.ReceiveData(e);
        }
    }
}
