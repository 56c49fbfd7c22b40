using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace WeighPlugin
{
    /// <summary>
    /// 称重设置：型号、端口、波特率、单位、窗口大小，通用称重仪的前缀/后缀/排除字符；确定后保存配置。
    /// </summary>
    public class SettingForm : Form
    {
        private ComboBox cbModel = new ComboBox();
        private ComboBox cbPort = new ComboBox();
        private ComboBox cbBaut = new ComboBox();
        private ComboBox cbType = new ComboBox();
        private ComboBox cbSize = new ComboBox();
        private TextBox txtPrefix = new TextBox();
        private TextBox txtSuffix = new TextBox();
        private TextBox txtExcludes = new TextBox();
        private Button okbtn = new Button();

        public SettingForm()
        {
            this.Text = "称重设置";
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new System.Drawing.Size(320, 310);
            // The model box is not a DropDownList, so a model typed in that is not in this list is
            // saved exactly as typed.
            cbModel.Items.AddRange(new object[] { "H1C", "XK3190", "XK3190-A7", "XK3196G", "T2000", "TDI350", "XY10MA", "KindBird",
                "GC/TCS", "JWI/JPS/JS", "LWS/LPF/LPS", "IND560", "LP7580", "通用称重仪", "通用称重仪(倒序)" });
            // Only ports present when the form opens are listed. A saved port that is absent still
            // shows, because it is restored through Text.
            cbPort.Items.AddRange(SerialPort.GetPortNames());
            cbBaut.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            // Unit and size are DropDownLists, so they are restored through SelectedItem. A saved
            // value that is not in the list leaves nothing selected.
            cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbType.Items.AddRange(Enum.GetNames(typeof(WeighingType)));
            cbSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSize.Items.AddRange(new object[] { "Large", "Middle", "Small" });
            AddRow(0, "型号", cbModel);
            AddRow(1, "端口", cbPort);
            AddRow(2, "波特率", cbBaut);
            AddRow(3, "单位", cbType);
            AddRow(4, "窗口大小", cbSize);
            AddRow(5, "前缀(16进制)", txtPrefix);
            AddRow(6, "后缀(16进制)", txtSuffix);
            AddRow(7, "排除(16进制)", txtExcludes);
            okbtn.Text = "确定";
            // Rows are 32 px apart, so row 7 ends by y 260. The button at 270 sits below it,
            // inside the 310 px client height.
            okbtn.SetBounds(120, 270, 80, 28);
            okbtn.Click += okbtn_Click;
            this.Controls.Add(okbtn);

            WeighConfigInfo info = WeighConfigManager.ReadConfig();
            cbModel.Text = info.ModelNo;
            cbPort.Text = info.PortName;
            cbBaut.Text = info.BautRate.ToString();
            cbType.SelectedItem = info.WType.ToString();
            cbSize.SelectedItem = info.FormSize;
            txtPrefix.Text = info.Prefix;
            txtSuffix.Text = info.Suffix;
            txtExcludes.Text = info.Excludes;
        }

        private void AddRow(int row, string text, Control input)
        {
            var label = new Label() { Text = text, AutoSize = false };
            // The label sits 2 px lower than its input so the two texts line up.
            label.SetBounds(12, 14 + row * 32, 100, 22);
            input.SetBounds(116, 12 + row * 32, 190, 22);
            this.Controls.Add(label);
            this.Controls.Add(input);
        }

        private void okbtn_Click(object sender, EventArgs e)
        {
            int baut;
            // Baud rate must parse as an int. Unit and size may be left empty.
            if (string.IsNullOrEmpty(cbModel.Text) || string.IsNullOrEmpty(cbPort.Text) || !int.TryParse(cbBaut.Text, out baut))
            {
                MessageBox.Show("请填写型号、端口和波特率!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // With no unit selected, kg is written. With no size selected, FormSize is written as
            // null.
            WeighConfigManager.WriteConfig(new WeighConfigInfo()
            {
                ModelNo = cbModel.Text,
                PortName = cbPort.Text,
                BautRate = baut,
                WType = cbType.SelectedItem == null ? WeighingType.kg : (WeighingType)Enum.Parse(typeof(WeighingType), (string)cbType.SelectedItem),
                FormSize = (string)cbSize.SelectedItem,
                Prefix = txtPrefix.Text,
                Suffix = txtSuffix.Text,
                Excludes = txtExcludes.Text
            });
            // Setting DialogResult closes the form when it is shown with ShowDialog. The warning
            // path returns first and leaves the form open.
            this.DialogResult = DialogResult.OK;
        }
    }
}
