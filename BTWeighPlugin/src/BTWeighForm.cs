/*
 * Main plugin window that owns the HCBleBluetooth instance and routes its callback messages by
 * type. Device messages go to the open search dialog. Status messages update the status bar. Data
 * messages are hex strings, which are parsed with the current settings into the latest
 * WeighResult, and GetWeigh returns that result to the plugin entry point. Closing the window
 * while connected is cancelled and a disconnect is requested instead. When the Disconnected state
 * arrives, formClosing makes the form close itself.
 */
using System;
using System.Windows.Forms;

namespace BTWeighPlugin
{
    public partial class BTWeighForm : Form
    {

        private HCBleBluetooth bleBluetooth;
        private BluetoothDeviceAddr targetDevice;
        private WeighSettingData settingData;
        private WeighResult weighResult;
        private BTSearchForm searchForm;
        /// <summary>
        /// Set on the first close attempt, so that the later Disconnected status knows to finish
        /// the close.
        /// </summary>
        private Boolean formClosing = false;

        public BTWeighForm()
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            System.Drawing.Rectangle rec = Screen.PrimaryScreen.WorkingArea;

            // Places the form at the bottom-right of the primary working area. For example, a
            // 1920×1040 area at the origin and a 450×226 form give a location of (1470, 814).
            this.Location = new System.Drawing.Point(rec.Left +rec.Width - this.Width, rec.Top +rec.Height - this.Height);
            InitBle();
        }

        private void InitBle()
        {
            bleBluetooth = new HCBleBluetooth(this);
            // The listener is attached before FindAdapter, so any message that FindAdapter raises
            // can reach BluetoothCallback. The settings are then loaded for parsing.
            bleBluetooth.SetListener(BluetoothCallback);
            bleBluetooth.FindAdapter();
            settingData = ManagerHelper.ReadConfig();
        }

        /// <summary>
        /// The type of data depends on the message type. For device messages it is the mac string,
        /// for status messages a BluetoothState, and for data messages a hex string. Any other type
        /// makes the cast throw.
        /// </summary>
        private void BluetoothCallback(BluetoothInfo.MsgTypes type, String str, object data)
        {
            switch (type)
            {
                case BluetoothInfo.MsgTypes.BluetoothExist:
                    //信息提示
                    MessageBox.Show(str);
                    break;
                case BluetoothInfo.MsgTypes.BluetoothDevice:
                    //扫描中的设备
                    SetDevices(str, (String)data);
                    break;
                case BluetoothInfo.MsgTypes.BluetoothStatus:
                    //蓝牙装态
                    SetBluetoothState((BluetoothInfo.BluetoothState)data, str);
                    break;
                case BluetoothInfo.MsgTypes.BluetoothData:
                    //接收数据
                    SetDeviceData((String)data);
                    break;
            }
        }

        private void SetDevices(String name, String mac)
        {
            // Device messages that arrive while no search dialog is open are dropped.
            if (searchForm != null)
            {
                searchForm.SetDevices(name, mac);
            }
        }

        private void SetBluetoothState(BluetoothInfo.BluetoothState state, String msg)
        {
            String str = "状态: ";
            // The colour is reset here on every call, so SetDeviceData must apply its green or red
            // after calling this method.
            this.state.ForeColor = System.Drawing.Color.Black;
            switch (state)
            {
                case BluetoothInfo.BluetoothState.NoExisted:
                    str += "找不到蓝牙";
                    break;
                case BluetoothInfo.BluetoothState.Scanning:
                    str += "扫描中";
                    break;
                case BluetoothInfo.BluetoothState.Scanned:
                    str += "扫描结束";
                    break;
                case BluetoothInfo.BluetoothState.Connecting:
                    str += "连接中";
                    break;
                case BluetoothInfo.BluetoothState.Connected:
                    str += "连接成功";
                    break;
                case BluetoothInfo.BluetoothState.Disconnecting:
                    str += "正在断开";
                    break;
                case BluetoothInfo.BluetoothState.Disconnected:
                    str += "断开连接";
                    if (formClosing)
                    {
                        // This second Close runs the closing handler again. The form now closes
                        // unless BleConn still reports a connection.
                        this.Close();
                    }
                    break;
                case BluetoothInfo.BluetoothState.Error:
                    str += "出现错误";
                    // Switches the toolbar to the connected layout, so the next link click takes
                    // the disconnect branch.
                    ViewSetConn();
                    if (msg != null && !"".Equals(msg))
                    {
                        MessageBox.Show(msg);
                    }
                    break;
                case BluetoothInfo.BluetoothState.WeighStable:
                    str += "称重稳定";
                    break;
                case BluetoothInfo.BluetoothState.WeighUnStable:
                    str += "称重未稳定";
                    break;
            }
            this.state.Text = str;
        }

        private void SetDeviceData(String hex)
        {
            WeighResult weigh = ManagerHelper.Parse(hex, settingData);
            // The stored result is overwritten even when Parse returns null. After a frame that
            // fails to parse, GetWeigh therefore returns its zero, unstable default.
            weighResult = weigh;
            if (weigh != null)
            {
                this.txtWeigh.Text = weigh.Weight.ToString();
                this.weighname.Text = "称号: " + weigh.Name;
                if (weigh.Stable)
                {
                    SetBluetoothState(BluetoothInfo.BluetoothState.WeighStable, "");
                    // This must come after SetBluetoothState, because that call resets the colour
                    // to black.
                    state.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    SetBluetoothState(BluetoothInfo.BluetoothState.WeighUnStable, "");
                    state.ForeColor = System.Drawing.Color.Red;
                }
            }
        }

        /// <summary>
        /// Never returns null. With no parsed reading it returns weight zero, an empty name and
        /// Stable false.
        /// </summary>
        public WeighResult GetWeigh()
        {
            if (weighResult != null)
                return weighResult;
            return new WeighResult() {
                Weight = decimal.Zero,
                Name = "",
                Stable = false
            };
        }

        private void linkbtn_Click(object sender, EventArgs e)
        {
            if (targetDevice == null)
            {
                MessageBox.Show("请先选择蓝牙!");
                return;
            }
            // The enabled state of the search button serves as the connection flag. Enabled means
            // the disconnected layout, so the click connects.
            if (searchbt.Enabled)
            {
                bleBluetooth.Connect(targetDevice.Mac);
                // The layout changes as soon as the request is made, before any Connected status
                // arrives.
                ViewSetConn();
            }
            else
            {
                bleBluetooth.DisConnectedDevice();
                ViewResetConn();
            }
        }

        private void ViewSetConn()
        {
            linkbtn.Text = "断开连接";
            searchbt.Enabled = false;
            weighsetting.Enabled = false;
        }

        private void ViewResetConn()
        {
            linkbtn.Text = "连接称重仪";
            searchbt.Enabled = true;
            weighsetting.Enabled = true;
            weighname.Text = "称号:";

        }

        private void searchbt_Click(object sender, EventArgs e)
        {
            // The field is assigned before ShowDialog, so device messages received during the
            // modal dialog reach this instance.
            searchForm = new BTSearchForm(bleBluetooth);
            if (searchForm.ShowDialog(this) == DialogResult.OK)
            {
                //连接蓝牙
                targetDevice = searchForm.device;
                btname.Text = "蓝牙名: " + targetDevice.Name;
                btmac.Text = "Mac: " + targetDevice.ShortMac;
                searchForm.Close();
                searchForm = null;
            }
        }

        private void weighsetting_Click(object sender, EventArgs e)
        {
            SettingForm setting = new SettingForm();
            if (setting.ShowDialog(this) == DialogResult.OK)
            {
                // The config is read again only after OK, so later frames are parsed with the new
                // values.
                settingData = ManagerHelper.ReadConfig();
                setting.Close();
            }
        }

        private void logbtn_Click(object sender, EventArgs e)
        {
            LogForm log = new LogForm();
            log.ShowDialog(this);
        }

        private void BTWeighForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            formClosing = true;
            if (bleBluetooth != null && bleBluetooth.BleConn)
            {
                bleBluetooth.DisConnectedDevice();
                // The close is cancelled until the disconnect completes. The Disconnected status
                // then calls Close again.
                e.Cancel = true;
            }
        }
    }
}
