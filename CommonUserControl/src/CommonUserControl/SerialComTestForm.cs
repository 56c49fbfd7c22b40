/*
 * A borderless, themed test dialog for a serial scale: it lists local COM ports, opens one with
 * the chosen settings, sends hex messages and shows weights read on a background thread. The
 * constructor publishes the instance through the static SerialComIntance, which the static reader
 * ReadWeight and the frame parser HighSpeedWeightReceive use to reach the port and the controls.
 * WeightTestBtn_Click opens the port, sets isStartReadWeight and starts the thread, which parses
 * either text (normal scale) or binary frames (high-speed scale) each pass and marshals results to
 * the UI with Invoke. btn_close_Click, the close picture and Dispose clear the flag and close the
 * port. All log text goes to txtDetail through AddLog.
 */
using common.Theme;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using common;
using System.IO.Ports;
using System.Threading;
namespace CommonUserControl
{
    public class SerialComTestForm : ThemeForm
    {
        #region 串口窗体拖拽

        /// <summary>
        /// Set by a left-button press on the title strip label2 and cleared on left-button release;
        /// mouse moves reposition the form only while it is set.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// The press point in label2's client coordinates, subtracted from the screen cursor
        /// position while dragging.
        /// </summary>
        private System.Drawing.Point startOffset;

        #endregion
        /// <summary>
        /// Holds the most recently constructed form, so a second instance replaces the first for
        /// the static reader and the handlers that go through it.
        /// </summary>
        public static SerialComTestForm SerialComIntance { get; private set; }
        public SerialComTestForm(string comPort,string baudrate)
        {
            // Must run first, because every following step touches controls it creates.
            InitializeComponent();

            // The form has no border, so the docked top label2 serves as the drag handle for
            // moving the window.
            label2.MouseDown += Form1_MouseDown;
            label2.MouseMove += Form1_MouseMove;
            label2.MouseUp += Form1_MouseUp;
            //应用主题
            ApplyTheme();
            //枚举串口
            EnumSystemComPort();
            //加载窗体界面
            InterFaceControl();
            //设置窗体串口配置
            cbx_com.Text = comPort;
            // Ports are enumerated before this so the given port name can match an item. These
            // combos are DropDownList, so text that matches no item selects nothing and leaves the
            // box empty.
            cbx_Baudrate.Text = baudrate;
            // The static reader thread and the handlers reach controls and the port through this
            // instance, so it must be set before the port is opened.
            SerialComIntance = this; 
        }
        /// <summary>
        /// 枚举本地com口
        /// </summary>
        private void EnumSystemComPort()
        {
            // A failure is only written to the console, leaving the port list empty or partial.
            try
            {
                //枚举本地串口，并添加值到com组件
                foreach (string sPortName in SerialPort.GetPortNames())
                {
                    cbx_com.Items.Add(sPortName);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("枚举系统com口错误，异常详情:" + ex.ToString());
            }
        }

        /// <summary>
        /// Stops and releases the port the same way btn_close_Click does, then closes the form.
        /// </summary>
        private void pictureBox_Close_Click(object sender, EventArgs e)
        {
            if (mySerialPort != null)
            {
                // Cleared before Close for the same reason as in btn_close_Click, so the reader
                // leaves its loop.
                isStartReadWeight = false;
                mySerialPort.Close();
                mySerialPort = null;
                texTestWeight.Text = "";
            }
            this.Close();
        }
        /// <summary>
        /// 初始化窗体控件
        /// </summary>
        private void InterFaceControl()
        {
            try
            {
                // Index 0 is 普通称, so reading starts in text mode. The texts below must match
                // designer items: "无" is parity index 0 (None), "8" data bits and "1" stop bit.
                cbx_weghtType.SelectedIndex = 0;
                cbx_checkBit.Text = "无";
                cbx_dataBit.Text = "8";
                cbx_stopBit.Text = "1";

                //设置主题背景色
                panelMain.BackColor = ThemeColors.LightBackColor;

                cbx_com.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                cbx_com.BackColor = System.Drawing.Color.White;
                cbx_Baudrate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                cbx_Baudrate.BackColor = System.Drawing.Color.White;
                cbx_checkBit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                cbx_checkBit.BackColor = System.Drawing.Color.White;
                cbx_dataBit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                cbx_dataBit.BackColor = System.Drawing.Color.White;
                cbx_stopBit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                cbx_stopBit.BackColor = System.Drawing.Color.White;
                cbx_weghtType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                cbx_weghtType.BackColor = System.Drawing.Color.White;
            }
            catch (Exception ex)
            {
                Console.WriteLine("初始化错误，异常详情:" + ex.ToString());
            }
        }

        /// <summary>
        /// Null means closed. Every handler tests this field to decide whether the port is open,
        /// and the open and close paths keep it in step with the real port.
        /// </summary>
        private SerialPort mySerialPort;
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag; other buttons leave the form where it is.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                isDragging = true;
                startOffset = new System.Drawing.Point(e.X, e.Y);
            }
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                System.Drawing.Point newPoint = System.Windows.Forms.Control.MousePosition;
                // The form is placed so the grabbed point stays under the cursor. For example, a
                // click at (100,10) with the cursor at (500,300) puts the form at (400,290).
                this.Location = new System.Drawing.Point(newPoint.X - startOffset.X, newPoint.Y - startOffset.Y);
            }
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                isDragging = false;
            }
        }
        /// <summary>
        /// Paints the title strip, title label and close picture in the theme colour, with white
        /// title text on top.
        /// </summary>
        protected override void ApplyTheme(System.Drawing.Color themeColor)
        {

            this.label2.BackColor = themeColor;
            this.label_title.BackColor = themeColor;
            this.label_title.ForeColor = System.Drawing.Color.White;
            this.pictureBox_Close.BackColor = themeColor;

        }


        /// <summary>
        /// 窗体加载时挪窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerialComTestForm_Load(object sender, EventArgs e)
        {
            // Runs once on Load, after the form has its initial position.
            System.Drawing.Point DesktopLocation = this.DesktopLocation;
            // Moves the form up 10 pixels from its initial position.
            this.DesktopLocation = new System.Drawing.Point(DesktopLocation.X, DesktopLocation.Y - 10);
        }

        #region
        private void WeightTestBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // A non-null port means an earlier open succeeded, so a second click only logs and
                // does not reopen.
                if (mySerialPort == null)
                {
                    texTestWeight.Text = "";
                    SerialComIntance.AddLog("打开串口");
                    // If the port or baud text is empty or not a number, this throws before
                    // mySerialPort is set. A failed open clears the field, so the next click tries again.
                    SerialComIntance.mySerialPort = new SerialPort(SerialComIntance.cbx_com.Text, Convert.ToInt32(SerialComIntance.cbx_Baudrate.Text));
                    // Data bits come from the designer items "5" to "8".
                    SerialComIntance.mySerialPort.DataBits = Convert.ToInt32(SerialComIntance.cbx_dataBit.Text);//数据位
                    // "1" and "2" cast to StopBits.One and StopBits.Two. "无" fails Convert.ToInt32
                    // and lands in the catch, which resets the port.
                    SerialComIntance.mySerialPort.StopBits = (System.IO.Ports.StopBits)Convert.ToInt32(SerialComIntance.cbx_stopBit.Text);//停止位
                    // The combo order 无/奇/偶 gives index 0/1/2, which maps to Parity None/Odd/Even.
                    SerialComIntance.mySerialPort.Parity = (System.IO.Ports.Parity)Convert.ToInt32(SerialComIntance.cbx_checkBit.SelectedIndex);//校验位
                    // Open throws if the port is missing or in use. The catch then closes and
                    // clears it.
                    SerialComIntance.mySerialPort.Open();//开启串口
                    AddLog("打开串口成功");
                    // Set only after Open succeeds, so the reader never starts against a port that
                    // failed to open.
                    isStartReadWeight = true;
                    // Only one reader thread runs at a time. btn_close clears consumeThread so the
                    // next open starts a new one.
                    if (consumeThread == null)
                    {
                        consumeThread = new Thread(ReadWeight);
                        consumeThread.Start();
                    }
                }
                else
                {
                    AddLog("串口已打开");
                }
            }
            catch (Exception ex)
            {
                // The null-conditional covers a failure before the port object was assigned. Close
                // also runs on a port that was built but never opened.
                SerialComIntance.mySerialPort?.Close();
                SerialComIntance.mySerialPort = null;
                string errStr = "串口打开失败，异常详情:" + ex.ToString();
                Console.WriteLine(errStr);
                AddLog(errStr);
            }
        }

        /// <summary>
        /// Shared with the static reader thread, which checks it once per pass of its outer loop.
        /// Clearing it ends the loop after the current pass.
        /// </summary>
        public static bool isStartReadWeight = false;
        /// <summary>
        /// Holds partial high-speed bytes between calls. It is cleared only when a frame is
        /// accepted or rejected.
        /// </summary>
        private static readonly List<byte> weightBuffers = new List<byte>();

        //重量开始标识
        public static byte[] WeightStart = ByteMore.ToBuffer("02");
        //重量结束标识
        public static byte[] WeightEnd = ByteMore.ToBuffer("0D 0A");
        private decimal ItemToWeight(string str)
        {
            // A segment is read back to front after leading '=' are removed. For example, "000.21"
            // becomes "12.000", which is 12.000. Text that does not parse gives 0.
            var s = new string(str.TrimStart('=').Reverse().ToArray());
            decimal ret = 0;
            decimal.TryParse(s, out ret);
            return ret;
        }
        /// <summary>
        /// Stops reading and releases the port. The old thread is not joined; it exits on its own
        /// once it sees the cleared flag.
        /// </summary>
        private void btn_close_Click(object sender, EventArgs e)
        {
            if (mySerialPort != null)
            {
                // The flag is cleared before Close. A read that fails because the port closed is
                // caught inside the loop, and the loop then sees false and exits.
                isStartReadWeight = false;
                mySerialPort.Close();
                mySerialPort = null;
                AddLog("关闭串口成功");
                consumeThread = null;
            }
            else
            {
                AddLog("串口未打开，无需关闭！");
            }

        }

        /// <summary>
        /// The loop body for the reader thread. It reads the scale type from the combo box each
        /// pass, so switching the type while the port is open changes parsing from the next pass.
        /// </summary>
        private static void ReadWeight()
        {
            try
            {
                while (isStartReadWeight)
                {
                    //------------普通称-------------
                    if ((int)SerialComIntance.Invoke(new Func<int>(() => SerialComIntance.cbx_weghtType.SelectedIndex)) == 0)
                    {
                        try
                        {
                            // Both are reset on every pass, so each displayed weight comes from a
                            // fresh set of three reads.
                            int repeatCounts = 0;
                            string allMatchValues = String.Empty;
                            // This collects three non-empty ReadExisting results before parsing.
                            // Empty reads do not count toward the three.
                            while (true)
                            {
                                // ReadExisting returns at once with whatever is buffered. The
                                // inner loop keeps polling until three chunks arrive. If the port
                                // is closed meanwhile, the call throws and the catch below ends
                                // this pass.
                                var value =  SerialComIntance.mySerialPort.ReadExisting();
                                if (!string.IsNullOrEmpty(value))
                                {
                                    allMatchValues += value;
                                    repeatCounts++;
                                    if (repeatCounts >= 3)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Logged without a line break, so successive passes join into one
                            // running text.
                            SerialComIntance.AddLog(allMatchValues, false);
                            // The text is split on '=' and empty pieces are dropped. The largest
                            // parsed value is shown, so failed parses count as 0 and do not win
                            // over a real weight.
                            var ws = allMatchValues.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().Select(SerialComIntance.ItemToWeight);
                            if (ws.Count() > 0)
                            {
                                // For example, "=000.21=000.21" splits into two "000.21" pieces.
                                // Each parses to 12.000, so Max is 12.000 and the box shows
                                // "12.000", since decimal keeps the parsed scale.
                                SerialComIntance.Invoke(new Action(() => SerialComIntance.texTestWeight.Text = Convert.ToString(ws.Max())));
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // continue skips the high-speed branch below for this pass.
                        Thread.Sleep(10);
                        continue;
                    }

                    //---------------高速称------------
                    try
                    {
                        // continue skips the Sleep at the end of the loop, so an idle port is
                        // checked again at once.
                        if (SerialComIntance.mySerialPort.BytesToRead == 0)
                        {
                            continue;
                        }

                        //等待20豪秒才进行数据的读取
                        Thread.Sleep(20);

                        // The count is read again after the 20 ms wait, so bytes that arrived
                        // during the wait are read in the same chunk.
                        int bytesToRead = SerialComIntance.mySerialPort.BytesToRead;

                        byte[] buff = new byte[bytesToRead];

                        SerialComIntance.mySerialPort.Read(buff, 0, bytesToRead);

                        Console.WriteLine("串口收到:" + BitConverter.ToString(buff));
                        // BitConverter gives dash-separated hex, for example bytes 0x02 and 0x0D
                        // log as "02-0D".
                        SerialComIntance.AddLog(BitConverter.ToString(buff), isNeedEnter: true);

                        // Each chunk is passed on as received; frame assembly across chunks
                        // happens in HighSpeedWeightReceive.
                        HighSpeedWeightReceive(buff);
                    }
                    catch (Exception)
                    {

                    }
                    Thread.Sleep(10);
                }
                // Reached after a close handler or Dispose clears the flag.
                SerialComIntance.AddLog("读码线程正常结束！");
            }
            catch (Exception ex)
            {
                // Reached only by errors outside the per-pass try blocks. Clearing the flag lets a
                // later open start reading again.
                isStartReadWeight = false;
                Console.WriteLine(ex.ToString());
                SerialComIntance.AddLog("读串口线程异常，详情:" + ex.ToString());
            }
        }

        //高速称数据接收后 . 调用函数
        public static void HighSpeedWeightReceive(byte[] buffers)
        {
            try
            {
                // A chunk starting with 2 (the same byte as WeightStart) is treated as a frame.
                // Under 23 bytes it is kept in weightBuffers to wait for more. With bytes 8 and 9
                // equal to 1 and 128, the 9 ASCII bytes at offsets 12 to 20 are shown as the
                // weight. Any other frame clears the buffer.
                if (buffers[0] == 2)
                {
                    // For example, a 10-byte chunk starting with 2 is stored. A following 15-byte
                    // chunk not starting with 2 is appended below, giving 25 bytes, and the marker
                    // search can then cut a frame from them.
                    if (buffers.Length < 23)
                    {
                        weightBuffers.AddRange(buffers);
                        return;
                    }
                    // Offsets are zero-based; 128 is 0x80.
                    if (buffers[8] == 1 && buffers[9] == 128)
                    {
                        var weightBuffer = buffers.Skip(12).Take(9).ToArray();
                        if (weightBuffer.Length != 9)
                        {
                            weightBuffers.AddRange(buffers);
                            return;
                        }

                        // Clearing on accept drops any bytes still carried from earlier chunks.
                        weightBuffers.Clear();
                        string returnValue = Encoding.ASCII.GetString(weightBuffer);
                        Console.WriteLine("收到重量:" + returnValue);
                        // Invoke blocks the reader thread until the UI thread has set the text.
                        SerialComIntance.Invoke(new Action(() => SerialComIntance.texTestWeight.Text = returnValue));
                        return;
                    }
                    else
                    {
                        Console.WriteLine("数据格式错误，清除缓存");
                        weightBuffers.Clear();
                        return;
                    }


                    
                }

                // A chunk that does not start with the start byte is appended to the carried
                // bytes, and the buffer is searched for a start marker followed by an end marker.
                weightBuffers.AddRange(buffers);

                // The list is copied to an array for each search, so the search works on a
                // snapshot that includes the bytes just appended.
                var startIndex = ByteMore.IndexOf(weightBuffers.ToArray(), WeightStart, 0);

                var endIndex = -1;

                if (startIndex >= 0)
                {
                    endIndex = ByteMore.IndexOf(weightBuffers.ToArray(), WeightEnd, startIndex);
                    if (endIndex > 0)
                    {
                        // This moves past the two-byte end marker so the slice includes it. For
                        // example, with start at 3 and the end marker at 25, endIndex becomes 27
                        // and 24 bytes are taken from index 3.
                        endIndex += 2;
                    }
                }

                // Without both markers nothing is removed, and the bytes wait in weightBuffers for
                // the next chunk.
                if (startIndex >= 0 && endIndex >= 0)
                {
                    // When the slice is 23 bytes or more, the frame branch clears weightBuffers on
                    // accept or reject. This also drops bytes before the start and after the end.
                    var rec = weightBuffers.Skip(startIndex).Take(endIndex - startIndex).ToArray();
                    // The slice begins with the start byte, so the recursive call always takes the
                    // frame branch above.
                    HighSpeedWeightReceive(rec);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; the buffer keeps whatever was appended
                // before the failure.
                Console.WriteLine("解析高速称函数报错,函数名【SerialComTestForm.HighSpeedWeightReceive】,异常详情:" + ex.ToString());
            }
        }

        #endregion

        private void btn_send_Click(object sender, EventArgs e)
        {
            try
            { 
                // The hex text is converted before the port is checked, so a bad message is logged
                // even when the port is closed.
                byte[] data = common.Utils.StrToHexByte(txb_data.Text);
                if (mySerialPort != null)
                {
                    // Bytes go out unchanged. Any reply is picked up by the reader thread, not
                    // here.
                    mySerialPort.Write(data, 0, data.Length);
                    SerialComIntance.AddLog("发送成功");
                }
                else
                {
                    SerialComIntance.AddLog("串口未打开");
                }

            }
            catch (Exception ex)
            {
                var err = ex.ToString();
                Console.WriteLine("串口测试发送失败，异常详情:" + err);
                SerialComIntance.AddLog("串口发送失败，原因:" + err);
            }
        }

        /// <summary>
        /// Pass isNeedEnter false to append raw chunks without a line break. The caret is then
        /// moved to the end so the log scrolls to the newest text. Called from the reader thread,
        /// it runs on the form's thread while the form has its window.
        /// </summary>
        private void AddLog(string message, bool isNeedEnter = true)
        {
            // Calls from the reader thread are sent to the UI thread. If the handle does not
            // exist, the text box is written from the calling thread.
            if (InvokeRequired && IsHandleCreated)
            {
                Invoke(new Action(() => AddLog(message, isNeedEnter)));
                return;
            }
            // Text is appended, never replaced, so the log grows for as long as the form is open.
            txtDetail.AppendText(message);
            if (isNeedEnter)
            {
                txtDetail.AppendText("\r\n");
            }
            txtDetail.SelectionStart = txtDetail.TextLength;
            txtDetail.ScrollToCaret();
        }

        /// <summary>
        /// 串口读值线程
        /// </summary>
        private Thread consumeThread = null;

        /// <summary> 
        /// 释放资源
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Closing the form by any route stops the reader and releases the port, like the two
            // close handlers.
            if (disposing && mySerialPort != null)
            {
                isStartReadWeight = false;
                mySerialPort.Close();
                mySerialPort = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The combo items fixed here are the strings that
        /// InterFaceControl selects and the open handler converts, and the order of cbx_checkBit
        /// items defines the parity mapping.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialComTestForm));
            this.gp_weightSetting = new System.Windows.Forms.GroupBox();
            this.cbx_weghtType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.cbx_stopBit = new System.Windows.Forms.ComboBox();
            this.texTestWeight = new System.Windows.Forms.TextBox();
            this.labelStopBit = new System.Windows.Forms.Label();
            this.cbx_dataBit = new System.Windows.Forms.ComboBox();
            this.labelWeight = new System.Windows.Forms.Label();
            this.labelDataBit = new System.Windows.Forms.Label();
            this.cbx_checkBit = new System.Windows.Forms.ComboBox();
            this.WeightTestBtn = new System.Windows.Forms.Button();
            this.labelParity = new System.Windows.Forms.Label();
            this.cbx_Baudrate = new System.Windows.Forms.ComboBox();
            this.lbl_baudrate = new System.Windows.Forms.Label();
            this.cbx_com = new System.Windows.Forms.ComboBox();
            this.lbl_com = new System.Windows.Forms.Label();
            this.panelMain = new System.Windows.Forms.Panel();
            this.pictureBox_Close = new System.Windows.Forms.PictureBox();
            this.label_title = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_close = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txb_data = new System.Windows.Forms.TextBox();
            this.btn_send = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.gp_weightSetting.SuspendLayout();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Close)).BeginInit();
            this.SuspendLayout();
            // 
            // gp_weightSetting
            // 
            this.gp_weightSetting.Controls.Add(this.label4);
            this.gp_weightSetting.Controls.Add(this.btn_send);
            this.gp_weightSetting.Controls.Add(this.txb_data);
            this.gp_weightSetting.Controls.Add(this.label3);
            this.gp_weightSetting.Controls.Add(this.btn_close);
            this.gp_weightSetting.Controls.Add(this.cbx_weghtType);
            this.gp_weightSetting.Controls.Add(this.label1);
            this.gp_weightSetting.Controls.Add(this.label21);
            this.gp_weightSetting.Controls.Add(this.txtDetail);
            this.gp_weightSetting.Controls.Add(this.cbx_stopBit);
            this.gp_weightSetting.Controls.Add(this.texTestWeight);
            this.gp_weightSetting.Controls.Add(this.labelStopBit);
            this.gp_weightSetting.Controls.Add(this.cbx_dataBit);
            this.gp_weightSetting.Controls.Add(this.labelWeight);
            this.gp_weightSetting.Controls.Add(this.labelDataBit);
            this.gp_weightSetting.Controls.Add(this.cbx_checkBit);
            this.gp_weightSetting.Controls.Add(this.WeightTestBtn);
            this.gp_weightSetting.Controls.Add(this.labelParity);
            this.gp_weightSetting.Controls.Add(this.cbx_Baudrate);
            this.gp_weightSetting.Controls.Add(this.lbl_baudrate);
            this.gp_weightSetting.Controls.Add(this.cbx_com);
            this.gp_weightSetting.Controls.Add(this.lbl_com);
            this.gp_weightSetting.Font = new System.Drawing.Font("微软雅黑", 17F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gp_weightSetting.Location = new System.Drawing.Point(0, 42);
            this.gp_weightSetting.Name = "gp_weightSetting";
            this.gp_weightSetting.Size = new System.Drawing.Size(878, 374);
            this.gp_weightSetting.TabIndex = 6;
            this.gp_weightSetting.TabStop = false;
            // 
            // cbx_weghtType
            // 
            this.cbx_weghtType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_weghtType.FormattingEnabled = true;
            this.cbx_weghtType.Items.AddRange(new object[] {
            "普通称",
            "高速称"});
            this.cbx_weghtType.Location = new System.Drawing.Point(124, 29);
            this.cbx_weghtType.Name = "cbx_weghtType";
            this.cbx_weghtType.Size = new System.Drawing.Size(121, 31);
            this.cbx_weghtType.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 23);
            this.label1.TabIndex = 16;
            this.label1.Text = "秤体类型：";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(702, 34);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(30, 23);
            this.label21.TabIndex = 15;
            this.label21.Text = "kg";
            // 
            // txtDetail
            // 
            this.txtDetail.Location = new System.Drawing.Point(299, 77);
            this.txtDetail.Multiline = true;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetail.Size = new System.Drawing.Size(424, 236);
            this.txtDetail.TabIndex = 0;
            // 
            // cbx_stopBit
            // 
            this.cbx_stopBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_stopBit.FormattingEnabled = true;
            this.cbx_stopBit.Items.AddRange(new object[] {
            "无",
            "1",
            "2"});
            this.cbx_stopBit.Location = new System.Drawing.Point(124, 282);
            this.cbx_stopBit.Name = "cbx_stopBit";
            this.cbx_stopBit.Size = new System.Drawing.Size(121, 31);
            this.cbx_stopBit.TabIndex = 9;
            // 
            // texTestWeight
            // 
            this.texTestWeight.Location = new System.Drawing.Point(598, 30);
            this.texTestWeight.Name = "texTestWeight";
            this.texTestWeight.Size = new System.Drawing.Size(100, 30);
            this.texTestWeight.TabIndex = 14;
            // 
            // labelStopBit
            // 
            this.labelStopBit.AutoSize = true;
            this.labelStopBit.Location = new System.Drawing.Point(36, 285);
            this.labelStopBit.Name = "labelStopBit";
            this.labelStopBit.Size = new System.Drawing.Size(78, 23);
            this.labelStopBit.TabIndex = 8;
            this.labelStopBit.Text = "停止位：";
            // 
            // cbx_dataBit
            // 
            this.cbx_dataBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_dataBit.FormattingEnabled = true;
            this.cbx_dataBit.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.cbx_dataBit.Location = new System.Drawing.Point(124, 234);
            this.cbx_dataBit.Name = "cbx_dataBit";
            this.cbx_dataBit.Size = new System.Drawing.Size(121, 31);
            this.cbx_dataBit.TabIndex = 7;
            // 
            // labelWeight
            // 
            this.labelWeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWeight.AutoSize = true;
            this.labelWeight.Location = new System.Drawing.Point(550, 34);
            this.labelWeight.Name = "labelWeight";
            this.labelWeight.Size = new System.Drawing.Size(61, 23);
            this.labelWeight.TabIndex = 13;
            this.labelWeight.Text = "重量：";
            this.labelWeight.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelDataBit
            // 
            this.labelDataBit.AutoSize = true;
            this.labelDataBit.Location = new System.Drawing.Point(36, 237);
            this.labelDataBit.Name = "labelDataBit";
            this.labelDataBit.Size = new System.Drawing.Size(78, 23);
            this.labelDataBit.TabIndex = 6;
            this.labelDataBit.Text = "数据位：";
            // 
            // cbx_checkBit
            // 
            this.cbx_checkBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_checkBit.FormattingEnabled = true;
            this.cbx_checkBit.Items.AddRange(new object[] {
            "无",
            "奇",
            "偶"});
            this.cbx_checkBit.Location = new System.Drawing.Point(124, 182);
            this.cbx_checkBit.Name = "cbx_checkBit";
            this.cbx_checkBit.Size = new System.Drawing.Size(121, 31);
            this.cbx_checkBit.TabIndex = 5;
            // 
            // WeightTestBtn
            // 
            this.WeightTestBtn.AutoSize = true;
            this.WeightTestBtn.BackColor = System.Drawing.Color.White;
            this.WeightTestBtn.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.WeightTestBtn.Location = new System.Drawing.Point(299, 28);
            this.WeightTestBtn.Name = "WeightTestBtn";
            this.WeightTestBtn.Size = new System.Drawing.Size(101, 32);
            this.WeightTestBtn.TabIndex = 12;
            this.WeightTestBtn.Text = "打开串口";
            this.WeightTestBtn.UseVisualStyleBackColor = false;
            this.WeightTestBtn.Click += new System.EventHandler(this.WeightTestBtn_Click);
            // 
            // labelParity
            // 
            this.labelParity.AutoSize = true;
            this.labelParity.Location = new System.Drawing.Point(36, 185);
            this.labelParity.Name = "labelParity";
            this.labelParity.Size = new System.Drawing.Size(78, 23);
            this.labelParity.TabIndex = 4;
            this.labelParity.Text = "校验位：";
            // 
            // cbx_Baudrate
            // 
            this.cbx_Baudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_Baudrate.FormattingEnabled = true;
            this.cbx_Baudrate.Items.AddRange(new object[] {
            "1200",
            "4800",
            "9600",
            "14400",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.cbx_Baudrate.Location = new System.Drawing.Point(124, 128);
            this.cbx_Baudrate.Name = "cbx_Baudrate";
            this.cbx_Baudrate.Size = new System.Drawing.Size(121, 31);
            this.cbx_Baudrate.TabIndex = 3;
            // 
            // lbl_baudrate
            // 
            this.lbl_baudrate.AutoSize = true;
            this.lbl_baudrate.Location = new System.Drawing.Point(36, 131);
            this.lbl_baudrate.Name = "lbl_baudrate";
            this.lbl_baudrate.Size = new System.Drawing.Size(78, 23);
            this.lbl_baudrate.TabIndex = 2;
            this.lbl_baudrate.Text = "波特率：";
            // 
            // cbx_com
            // 
            this.cbx_com.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_com.FormattingEnabled = true;
            this.cbx_com.Location = new System.Drawing.Point(124, 77);
            this.cbx_com.Name = "cbx_com";
            this.cbx_com.Size = new System.Drawing.Size(121, 31);
            this.cbx_com.TabIndex = 1;
            // 
            // lbl_com
            // 
            this.lbl_com.AutoSize = true;
            this.lbl_com.Location = new System.Drawing.Point(36, 80);
            this.lbl_com.Name = "lbl_com";
            this.lbl_com.Size = new System.Drawing.Size(61, 23);
            this.lbl_com.TabIndex = 0;
            this.lbl_com.Text = "串口：";
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelMain.Controls.Add(this.pictureBox_Close);
            this.panelMain.Controls.Add(this.gp_weightSetting);
            this.panelMain.Controls.Add(this.label_title);
            this.panelMain.Controls.Add(this.label2);
            this.panelMain.Location = new System.Drawing.Point(1, 2);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(878, 416);
            this.panelMain.TabIndex = 7;
            // 
            // pictureBox_Close
            // 
            this.pictureBox_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_Close.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(69)))), ((int)(((byte)(140)))));
            this.pictureBox_Close.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Close.Image")));
            this.pictureBox_Close.Location = new System.Drawing.Point(855, 3);
            this.pictureBox_Close.Name = "pictureBox_Close";
            this.pictureBox_Close.Size = new System.Drawing.Size(20, 20);
            this.pictureBox_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Close.TabIndex = 65;
            this.pictureBox_Close.TabStop = false;
            this.pictureBox_Close.Click += new System.EventHandler(this.pictureBox_Close_Click);
            // 
            // label_title
            // 
            this.label_title.AutoSize = true;
            this.label_title.BackColor = System.Drawing.Color.White;
            this.label_title.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.label_title.ForeColor = System.Drawing.Color.Black;
            this.label_title.Location = new System.Drawing.Point(11, 8);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(69, 20);
            this.label_title.TabIndex = 2;
            this.label_title.Text = "串口测试";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(878, 32);
            this.label2.TabIndex = 59;
            // 
            // btn_close
            // 
            this.btn_close.AutoSize = true;
            this.btn_close.BackColor = System.Drawing.Color.White;
            this.btn_close.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btn_close.Location = new System.Drawing.Point(421, 28);
            this.btn_close.Name = "btn_close";
            this.btn_close.Size = new System.Drawing.Size(101, 32);
            this.btn_close.TabIndex = 18;
            this.btn_close.Text = "关闭串口";
            this.btn_close.UseVisualStyleBackColor = false;
            this.btn_close.Click += new System.EventHandler(this.btn_close_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(36, 333);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 23);
            this.label3.TabIndex = 19;
            this.label3.Text = "发送报文:";
            // 
            // txb_data
            // 
            this.txb_data.Location = new System.Drawing.Point(124, 330);
            this.txb_data.Name = "txb_data";
            this.txb_data.Size = new System.Drawing.Size(507, 30);
            this.txb_data.TabIndex = 20;
            // 
            // btn_send
            // 
            this.btn_send.AutoSize = true;
            this.btn_send.BackColor = System.Drawing.Color.White;
            this.btn_send.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btn_send.Location = new System.Drawing.Point(771, 328);
            this.btn_send.Name = "btn_send";
            this.btn_send.Size = new System.Drawing.Size(57, 32);
            this.btn_send.TabIndex = 21;
            this.btn_send.Text = "发送";
            this.btn_send.UseVisualStyleBackColor = false;
            this.btn_send.Click += new System.EventHandler(this.btn_send_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Red;
            this.label4.Location = new System.Drawing.Point(633, 333);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(132, 23);
            this.label4.TabIndex = 22;
            this.label4.Text = "（16进制报文）";
            // 
            // SerialComTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(221)))), ((int)(((byte)(236)))));
            this.ClientSize = new System.Drawing.Size(880, 418);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SerialComTestForm";
            this.Text = "称重测试";
            this.Load += new System.EventHandler(this.SerialComTestForm_Load);
            this.gp_weightSetting.ResumeLayout(false);
            this.gp_weightSetting.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Close)).EndInit();
            this.ResumeLayout(false);

        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Never assigned here, so the components branch in Dispose does not run.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox gp_weightSetting;
        /// <summary>
        /// Index 0 selects text parsing and index 1 binary frames in ReadWeight.
        /// </summary>
        private System.Windows.Forms.ComboBox cbx_weghtType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label21;
        /// <summary>
        /// Written only through AddLog.
        /// </summary>
        private System.Windows.Forms.TextBox txtDetail;
        private System.Windows.Forms.ComboBox cbx_stopBit;
        /// <summary>
        /// Set by the reader thread through Invoke, and cleared when the port is opened or closed
        /// from the close picture.
        /// </summary>
        private System.Windows.Forms.TextBox texTestWeight;
        private System.Windows.Forms.Label labelStopBit;
        private System.Windows.Forms.ComboBox cbx_dataBit;
        private System.Windows.Forms.Label labelWeight;
        private System.Windows.Forms.Label labelDataBit;
        private System.Windows.Forms.ComboBox cbx_checkBit;
        private System.Windows.Forms.Button WeightTestBtn;
        private System.Windows.Forms.Label labelParity;
        private System.Windows.Forms.ComboBox cbx_Baudrate;
        private System.Windows.Forms.Label lbl_baudrate;
        private System.Windows.Forms.ComboBox cbx_com;
        private System.Windows.Forms.Label lbl_com;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label label_title;
        /// <summary>
        /// The drag handle wired up in the constructor.
        /// </summary>
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox_Close;
        private System.Windows.Forms.Button btn_close;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btn_send;
        private System.Windows.Forms.TextBox txb_data;
        #endregion
    }
}
