/*
 * Top-most window that shows the live weight from one serial scale and hands a settled reading to
 * the host through GetWeigh. When the window is first shown, OpenWeighing reads the saved config,
 * resizes the layout, builds a driver through WeighingFactory, opens its port and starts a 20 ms
 * timer. Each tick polls the driver, shifts a three-reading history, and updates the big readout,
 * the clipboard and the log when the value changes. GetWeigh uses that history to decide whether
 * the weight has settled. The settings and link buttons close the current port before reopening
 * from config.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WeighPlugin
{
    public partial class WeighForm : Form, IWeighForm
    {
        #region 对象字段

        /// <summary>
        /// The three most recent readings, newest in lastWeight1. The value -1 means no reading
        /// yet, and GetWeigh's positivity and 1% checks both reject it.
        /// </summary>
        private decimal lastWeight1 = -1;
        private decimal lastWeight2 = -1;
        private decimal lastWeight3 = -1;

        private DateTime lastDate = DateTime.MinValue;
        private IWeighing weighting;

        #endregion

        #region 构造方法

        public WeighForm()
        {
            InitializeComponent();
            this.Icon = WeighPlugin.Properties.Resources.weigh;
            this.StartPosition = FormStartPosition.Manual;
            ResetLocation();
        }

        /// <summary>
        /// Puts the window's bottom-right corner at the bottom-right of the primary screen's
        /// working area, so it has to run again after every size change.
        /// </summary>
        protected void ResetLocation()
        {
            // 将系统放到右下角
            Rectangle area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(
                area.Left + area.Width - this.Width,
                area.Top + area.Height - this.Height);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            OpenWeighing();
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// Only "Large", "Middle" and "Small", in any letter case, change the layout; any other
        /// FormSize keeps the designer layout. An unsupported model number makes WeighingFactory
        /// throw, and a driver whose Validate rejects the unit makes OpenPort throw. Neither
        /// exception is caught here.
        /// </summary>
        internal void OpenWeighing()
        {
            WeighConfigInfo assembly = WeighConfigManager.ReadConfig();
            if (string.Equals(assembly.FormSize, "Large", StringComparison.CurrentCultureIgnoreCase))
            {
                this.MinimumSize = new System.Drawing.Size(750, 505);
                this.Size = new System.Drawing.Size(750, 505);
                this.lbRead.Font = new Font(this.lbRead.Font.FontFamily, 28);
                this.lbWeigh.Font = new Font(this.lbWeigh.Font.FontFamily, 28);
                this.txtRead.Font = new Font(this.txtRead.Font.FontFamily, 120);
                this.txtWeigh.Font = new Font(this.txtWeigh.Font.FontFamily, 120);
                this.lbRead.Top = 32;
                this.lbWeigh.Top = 227;
                this.txtWeigh.Top = 208;
                ResetLocation();
            }
            if (string.Equals(assembly.FormSize, "Middle", StringComparison.CurrentCultureIgnoreCase))
            {
                this.MinimumSize = new System.Drawing.Size(600, 385);
                this.Size = new System.Drawing.Size(600, 385);
                this.lbRead.Font = new Font(this.lbRead.Font.FontFamily, 20);
                this.lbWeigh.Font = new Font(this.lbWeigh.Font.FontFamily, 20);
                this.txtRead.Font = new Font(this.txtRead.Font.FontFamily, 80);
                this.txtWeigh.Font = new Font(this.txtWeigh.Font.FontFamily, 80);
                this.lbRead.Top = 22;
                this.lbWeigh.Top = 157;
                this.txtWeigh.Top = 147;
                ResetLocation();
            }
            if (string.Equals(assembly.FormSize, "Small", StringComparison.CurrentCultureIgnoreCase))
            {
                this.MinimumSize = new System.Drawing.Size(450, 325);
                this.Size = new System.Drawing.Size(450, 325);
                this.lbRead.Font = new Font(this.lbRead.Font.FontFamily, 16);
                this.lbWeigh.Font = new Font(this.lbWeigh.Font.FontFamily, 16);
                this.txtRead.Font = new Font(this.txtRead.Font.FontFamily, 60);
                this.txtWeigh.Font = new Font(this.txtWeigh.Font.FontFamily, 60);
                this.lbRead.Top = 17;
                this.lbWeigh.Top = 122;
                this.txtWeigh.Top = 117;
                ResetLocation();
            }
            this.slbModel.Text = "型号: " + assembly.ModelNo;
            this.slbPort.Text = "端口: " + assembly.PortName;
            this.slbBaut.Text = "波特率: " + assembly.BautRate.ToString();
            if (!string.IsNullOrEmpty(assembly.ModelNo))
            {
                // A new driver is built on every call, so callers close an open port before
                // calling again.
                this.weighting = WeighingFactory.Create(assembly.ModelNo);
                this.weighting.Init(assembly.PortName, assembly.BautRate, assembly.WType);
                this.weighting.OpenPort();
                this.RefreshStatus();
            }
            else
            {
                MessageBox.Show("称重插件尚未设置完整!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region 事件方法

        private void btnSetting_Click(object sender, EventArgs e)
        {
            SettingForm form = new SettingForm();
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                if (this.weighting != null && this.weighting.IsOpen)
                {
                    this.weighting.ClosePort();
                    RefreshStatus();
                }
                this.OpenWeighing();
            }
        }

        /// <summary>
        /// Ties the poll timer to the port state: it ticks every 20 ms while the port is open and
        /// stops otherwise, so a failed OpenPort leaves polling off.
        /// </summary>
        private void RefreshStatus()
        {
            if (this.weighting.IsOpen)
            {
                this.btnLink.Image = WeighPlugin.Properties.Resources.on;
                this.btnLink.Text = "断开连接";
                this.timer.Interval = 20;
                this.timer.Enabled = true;
            }
            else
            {
                this.btnLink.Image = WeighPlugin.Properties.Resources.off;
                this.btnLink.Text = "连接称重仪";
                this.timer.Enabled = false;
            }
        }

        /// <summary>
        /// Any exception, from the driver, the formatting or the clipboard, is swallowed, so one
        /// bad tick does not stop polling.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                decimal num;
                num = 0;
                if (this.weighting.ReadWeigh(out num))
                {
                    string str = WeighPlugin.Helper.ToWeighStr(num);
                    // flag is true when the formatted reading differs from the text now on
                    // display.
                    bool flag = WeighPlugin.Helper.AreEqual(this.txtWeigh.Text, str) == false;
                    if (flag || this.lastDate.AddMilliseconds(100) < DateTime.Now)
                    {
                        // Shifts the history. After reads of 10, 10.05 and 10.02, lastWeight3 is
                        // 10, lastWeight2 is 10.05 and lastWeight1 is 10.02, and the status bar
                        // shows them oldest first.
                        this.lastWeight3 = this.lastWeight2;
                        this.lastWeight2 = this.lastWeight1;
                        this.lastWeight1 = num;
                        this.toolStripStatusLabel1.Text =
                            Helper.ToWeighStr(this.lastWeight3) + ", " +
                            Helper.ToWeighStr(this.lastWeight2) + ", " +
                            Helper.ToWeighStr(this.lastWeight1);
                        // The readout, clipboard copy and log entry change only when the value is
                        // new, so a steady weight is not logged on every tick.
                        if (flag)
                        {
                            this.txtWeigh.Text = str;
                            Clipboard.SetData(DataFormats.Text, str);
                            WeighLog.WriteLog(str, null);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnLink_Click(object sender, EventArgs e)
        {
            if (this.weighting != null && this.weighting.IsOpen)
            {
                this.weighting.ClosePort();
                RefreshStatus();
            }
            else
            {
                this.OpenWeighing();
            }
        }

        #endregion

        #region IWeighForm 成员

        /// <summary>
        /// Returns the displayed weight only when the latest reading is positive and the two before
        /// it each differ from it by at most 1%; otherwise it returns empty. Example: with readings
        /// 99.2, 100.5 and then 100, the ratios are 0.008 and 0.005, so the displayed text is
        /// returned. Using 95 in place of 99.2 gives a ratio of 0.05 and an empty result. The &gt;
        /// 0 test runs first, so the divisions never divide by zero.
        /// </summary>
        public string GetWeigh()
        {
            decimal secondDiff = this.lastWeight2 - this.lastWeight1;
            decimal thirdDiff = this.lastWeight3 - this.lastWeight1;
            if (this.lastWeight1 > 0 && Math.Abs(secondDiff / this.lastWeight1) <= 0.01M && Math.Abs(thirdDiff / this.lastWeight1) <= 0.01M)
            {
                // A successful take is copied into the last-value box and logged with its own tag.
                this.txtRead.Text = this.txtWeigh.Text;
                WeighLog.WriteLog(this.txtWeigh.Text, "取值");
                return this.txtWeigh.Text;
            }
            return string.Empty;
        }
        #endregion

        #region 窗口事件

        /// <summary>
        /// Closes the port on exit, ignoring errors so they cannot block closing.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            try
            {
                if (weighting != null && weighting.IsOpen)
                    weighting.ClosePort();
            }
            catch { }
        }

        #endregion

        private void btnShowLog_Click(object sender, EventArgs e)
        {
            LogForm form = new LogForm();
            form.ShowDialog(this);
        }
    }
}
