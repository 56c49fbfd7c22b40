/*
 * Hosts a full-screen web view, binds business objects into it under fixed names, and sends device
 * input to one ScanForOutboundGetOffCore: camera codes, card sign-ins, websocket answers, voice
 * layers and volume. The constructor builds the cores and bindings before InitializeComponent
 * runs. The core gets a lambda for CameraPicture's handle rather than the handle itself, so the
 * picture box only has to exist when the lambda is called. Load makes this form the code reader's
 * display and hooks the core's paint handler. VueMounted runs Init and then starts a polling loop.
 * Most public methods pass their arguments straight to the core.
 */
using BizEntity;
using Camera;
using common;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using PostSharp.Patterns.Diagnostics;
using SerialPortHelper;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using NORRAREL.Automation.Model.BusinessModel;
using LannoZo;
using static MyWebSocket.MyWebSocketClass;

namespace ScanForOutbound_GetOff
{
    public class ScanForOutboundGetOffForm : Form, ICameraDisplay
    {
        NorrarelWebView _norrarelWebView = null;
        ScanForOutboundGetOffCore _scanForOutboundGetOffCore = null;
        DeviceItemsCore _deviceItemsCore = null;
        public VueCommonFunction commonSearch;
        public RankingListCore rankingListCore;
        public HttpRequestCore httpRequestCore;
        public GlobalDataCore globalDataCore;
        private System.ComponentModel.IContainer components = null;
        private Button button1;
        private Button button2;
        private Button button3;
        private PictureBox CameraPicture;

        [Log]
        public ScanForOutboundGetOffForm(NorrarelWebView norrarelWebView)
        {
            _norrarelWebView = norrarelWebView;
            _deviceItemsCore = new DeviceItemsCore();
            // The lambda reads CameraPicture only when invoked; calling it before
            // InitializeComponent would hit a null field.
            _scanForOutboundGetOffCore = new ScanForOutboundGetOffCore(_deviceItemsCore, () =>
            {
                return CameraPicture.Handle.ToString();
            }, _norrarelWebView);
            DeviceItemInject.BindDeviceItemCore(_norrarelWebView, _deviceItemsCore);
            // The web side reaches each bound object by its string name, so these names must match
            // what the page calls.
            _norrarelWebView.BindObj("obj_ScanForOutbound_GetOff", _scanForOutboundGetOffCore);
            commonSearch = new VueCommonFunction();
            _norrarelWebView.BindObj("obj_Common", commonSearch);
            //httpRequestCore初始化，并绑定到Vue侧
            httpRequestCore = new HttpRequestCore();
            _norrarelWebView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            globalDataCore = new GlobalDataCore();
            _norrarelWebView.BindObj("obj_GlobalData_Core", globalDataCore);

            rankingListCore = new RankingListCore();
            RankingListInject.BindRankingListCore(_norrarelWebView, rankingListCore);
            // This is a static event, so the subscription is tied to the class rather than to this
            // form instance.
            MyWebSocket.MyWebSocketClass.DisplayRankList += rankingListCore.DisPlayRankList;

            InitializeComponent();
            _norrarelWebView.Dock = DockStyle.Fill;
            // The web view is added after the designer controls, and all of those are hidden, so
            // it fills the borderless maximized form.
            this.Controls.Add(_norrarelWebView);

            this.Load += ScanForOutboundGetOffForm_Load;
        }

        [Log]
        private void DisPlayRankList(RankingListEntity arg1, string arg2)
        {

        }

        [Log]
        private void ScanForOutboundGetOffForm_Load(object sender, EventArgs e)
        {
            // Makes this form, as an ICameraDisplay, the target the code reader sends images to
            // through Display.
            Camera.CodeReader.CameraDisplay = this;
            _norrarelWebView.Focus();
            LogHelper.WriteLog("注册下车图片重绘事件", "");
            // The paint handler is attached before FromLoad runs, so the core is ready to draw
            // before its load step.
            CameraPicture.Paint += _scanForOutboundGetOffCore.ShowPicImage;
            _scanForOutboundGetOffCore.FromLoad();
        }

        [Log]
        private void PictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // The cast assumes the sender is a PictureBox.
            PictureBox pictureBox = (PictureBox)sender;
            WebUtils.SetNorrarelImage(_norrarelWebView, pictureBox.Image);
        }

        [Log]
        public void VueMounted()
        {
            _scanForOutboundGetOffCore.Init();
            // Delegate BeginInvoke runs the loop on a thread-pool thread and the loop never exits.
            // VueLoaded is called about once a second off the UI thread for the life of the
            // process, and each call to VueMounted starts one more loop.
            new Action(() =>
            {
                while (true)
                {
                    _scanForOutboundGetOffCore.VueLoaded();
                    Thread.Sleep(1000);
                }
            }).BeginInvoke(null, null);
        }

        [Log]
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            // Unlike Form_ReceiveDataEvent, this runs on the caller's thread with no marshalling.
            _scanForOutboundGetOffCore.ReceiveDataEvent(receiveDataEventArgs);
        }

        /// <summary>
        /// 摄像头扫描获取到的结果
        /// </summary>
        /// <param name="data"></param>
        [Log]
        public void Form_ReceiveDataEvent(Data data)
        {
            LogHelper.WriteLog("收到条码数据：" + data.CodeInfo, "");
            // Invoke marshals to the UI thread and blocks the camera thread until the core has
            // handled the code, so codes are handled one at a time in arrival order.
            this.Invoke(new Action(() =>
            {
                _scanForOutboundGetOffCore.ReceiveDataEvent(data);
            }));
        }

        [Log]
        public void OutboundGetoffCallBack(Return_Data_Websocket obj)
        {
            _scanForOutboundGetOffCore.OutboundGetoffCallBack(obj);
        }

        [Log]
        public void OutboundGetoffPortCallBack(Return_Port_Websocket obj)
        {
            _scanForOutboundGetOffCore.OutboundGetoffPortCallBack(obj);
        }

        [Log]
        public void VoiceLayerCallBack(VoiceLayerInfo obj)
        {
            _scanForOutboundGetOffCore.VoiceLayerCallBack(obj);
        }

        [Log]
        public void SetWebSocketVolumn(WebSocketVolumnInfo obj)
        {
            _scanForOutboundGetOffCore.SetWebSocketVolumn(obj);
        }

        [Log]
        public void SetRank(RankInfo obj)
        {
            
        }

        [Log]
        public void SetConfigData(SoundPath mStSoundPath, int mIScanSystem, string toString)
        {
            _scanForOutboundGetOffCore.SetConfigData(mStSoundPath, mIScanSystem, toString);
        }

        [Log]
        public void setParam(LoginData_Return stLoginReturn, string strTempMacAndIp, string mStrMac, string mStrIp, int mLUserId)
        {
            _scanForOutboundGetOffCore.setParam(stLoginReturn, strTempMacAndIp, mStrMac, mStrIp, mLUserId);
        }

        [Log]
        public void CloseCom()
        {
        }

        /// <summary>
        /// 收到身份证签到信息
        /// </summary>
        /// <param name="data"></param>
        [Log]
        public void ReceiveCardSignMessage(JObject data)
        {
            _scanForOutboundGetOffCore.ReceiveCardSignMessage(data);
        }

        /// <summary>
        /// 设置回传监控tcp消息的方法
        /// </summary>
        /// <param name="action"></param>
        [Log]
        public void SetSendMonitorTcpMessageAction(Action<object> action)
        {
            _scanForOutboundGetOffCore.SetSendMonitorTcpMessageAction(action);
        }

        [Log]
        private void button1_Click(object sender, EventArgs e)
        {
            _norrarelWebView.ReLoad();
        }

        [Log]
        private void button2_Click(object sender, EventArgs e)
        {
            _norrarelWebView.ShowDevTools();
        }

        /// <summary>
        /// Sends the camera image to the web page rather than to a local control.
        /// </summary>
        [Log]
        public void Display(Image image)
        {
            LogHelper.WriteLog("下车 图片 Display", "");
            WebUtils.SetNorrarelImage(_norrarelWebView, image);
        }

        [Log]
        private void button3_Click(object sender, EventArgs e)
        {
            // A fixed camera-state message, reached only through the hidden test button, that
            // feeds the same SetCameraState path as live data.
            const string str = "{\"DataType\":\"CameraState\",\"cameraState\":{\"camList\":[{\"camMac\":\"c4-2f-90-f2-ba-eb\",\"camModel\":\"MV-SI662-00GM\",\"camNo\":\"01\",\"camStatus\":\"1\"},{\"camMac\":\"c4-2f-90-f2-ba-ee\",\"camModel\":\"MV-SI662-00GM\",\"camNo\":\"02\",\"camStatus\":\"1\"},{\"camMac\":\"c4-2f-90-f2-ba-f8\",\"camModel\":\"MV-SI662-00GM\",\"camNo\":\"03\",\"camStatus\":\"1\"},{\"camMac\":\"c4-2f-90-f2-ba-fc\",\"camModel\":\"MV-SI662-00GM\",\"camNo\":\"04\",\"camStatus\":\"1\"},{\"camMac\":\"c4-2f-90-f2-bb-07\",\"camModel\":\"MV-SI662-00GM\",\"camNo\":\"05\",\"camStatus\":\"1\"}]}}";
            // The null-conditional skips the call if the core is missing, though the constructor
            // always assigns it.
            _scanForOutboundGetOffCore?.SetCameraState(str);
        }

        [Log]
        public void LoadCameraEvent(bool loading)
        {
            _scanForOutboundGetOffCore.LoadDelegate(loading);
        }

        [Log]
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so in practice only base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the three buttons and CameraPicture are all created invisible, so the
        /// refresh, dev-tools and test handlers cannot be reached from the screen. The form is
        /// borderless and opens maximized.
        /// </summary>
        [Log]
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.CameraPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(34, 15);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "刷新";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(140, 15);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "调试";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(587, 323);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 3;
            this.button3.Text = "button3";
            this.button3.Visible = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // CameraPicture
            // 
            this.CameraPicture.Location = new System.Drawing.Point(323, 179);
            this.CameraPicture.Name = "CameraPicture";
            this.CameraPicture.Size = new System.Drawing.Size(155, 92);
            this.CameraPicture.TabIndex = 4;
            this.CameraPicture.TabStop = false;
            this.CameraPicture.Visible = false;
            // 
            // ScanForOutboundGetOffForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.CameraPicture);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ScanForOutboundGetOffForm";
            this.Text = "ScanForOutboundGetOffForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
