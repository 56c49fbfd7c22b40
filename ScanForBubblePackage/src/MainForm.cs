using System.Windows.Forms;
using HttpTransport;
using MvvmExtension;
using MyTcpSocket;
using ScanForBubblePackage.Model;
using ScanForBubblePackage.ViewModel;

namespace ScanForBubblePackage
{
    /// <summary>
    /// 单计泡主窗体：手工录入（单号、长宽高、保存）、已测量包裹列表（选中删除）与告警，设备测量数据交给主视图模型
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
            // The grid shows the view model's list directly; rows follow that list and cannot be
            // edited or added here.
            var list = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = ViewModel.StatisticsVM.PackageList };
            list.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            list.MultiSelect = false;
            // CurrentRow is null when the grid is empty or cleared, so SelectedPackage becomes
            // null and Delete gets no package.
            list.SelectionChanged += (s, e) => ViewModel.StatisticsVM.SelectedPackage = list.CurrentRow?.DataBoundItem as PackageModel;

            // 手工录入：长宽高录完（离开输入框）算体积重量，保存校验单号并上传
            var edit = ViewModel.PackageInfoInputVM.EditPackage;
            var input = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            var codeTxt = new TextBox { Name = "CodeTxt", Width = 200 };
            codeTxt.TwoWayBinding("Text", edit, "Id");
            input.Controls.Add(new Label { Text = "单号", AutoSize = true });
            input.Controls.Add(codeTxt);
            // 长 is bound to SizeY and 宽 to SizeX, so the label order does not follow the X, Y, Z
            // order.
            foreach (var size in new[] { new[] { "长", "SizeY" }, new[] { "宽", "SizeX" }, new[] { "高", "SizeZ" } })
            {
                var sizeTxt = new TextBox { Name = size[1] + "Txt", Width = 60 };
                sizeTxt.TwoWayBinding("Text", edit, size[1]);
                // Leaving any one of the three boxes calls EndInput, even when the other two are
                // still empty.
                sizeTxt.Leave += (s, e) => ViewModel.PackageInfoInputVM.EndInput();
                input.Controls.Add(new Label { Text = size[0], AutoSize = true });
                input.Controls.Add(sizeTxt);
            }
            var saveBtn = new Button { Name = "SaveBtn", Text = "保存" };
            saveBtn.Click += (s, e) => ViewModel.PackageInfoInputVM.SaveCommand();
            var deleteBtn = new Button { Name = "DeleteBtn", Text = "删除" };
            deleteBtn.Click += (s, e) => ViewModel.StatisticsVM.Delete();
            input.Controls.Add(saveBtn);
            input.Controls.Add(deleteBtn);

            // Docked controls are laid out from the last added backwards. The warning takes the
            // top, the input row goes under it, and the list fills the rest; changing the add
            // order changes the layout.
            Controls.Add(list);
            Controls.Add(input);
            Controls.Add(warning);
        }

        /// <summary>
        /// 共用启动交来的登录信息：上传的操作员、网点与本机MAC
        /// </summary>
        public void setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // Only the user name, user code, org code and plain MAC are kept; strMacAndIp and
            // strIp are not used.
            ViewModel.LoginInfo = new LoginInfoModel { UserName = stLoginReturn.userName, UserCode = stLoginReturn.userCode, OrgCode = stLoginReturn.orgCode, Mac = strMac };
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
