/*
 * Hosts a web view front end for a scanning station. The constructor creates a set of core objects
 * and binds each one to the web view under a fixed name so page script can call it, and it gives
 * the shared ScanForGetOnCore the code reader, the web view and the socket. On load, the form
 * reads the configured mode settings to choose the current device type. It also starts a
 * five-minute timer that queues device status while cameras are working, and it starts the
 * missing-scan control with a callback. Socket data comes in through ReceiveDataEvent, which moves
 * it onto the UI thread and routes each payload type to the core, while camera frames reach the
 * page through Display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Web.Script.Serialization;

using common;
using NORRAREL;
using NORRAREL.Automation.ControlHelper;
using NORRAREL.Automation.Model.BusinessModel;

using BizEntity;
using Camera;
using MyTcpSocket;
using CtrlMissingScanForGetOn;
using HttpTransport;
using MyWebSocket;
using NorrarelControl;
using LannoZo;
using Newtonsoft.Json;
using System.Timers;
using SerialPortHelper;

namespace ScanForGetOn
{
    [NorrarelLog]
    public class Form_ScanForGetOn : Form, ICameraDisplay
    {
        /// <summary>
        /// Shared state object: the load handler, the socket handlers and the timer all read or
        /// write its mode fields, login data and socket.
        /// </summary>
        public ScanForGetOnCore core;
        public VueCommonFunction commonSearch;
        private System.Timers.Timer timerForSumWeightForCarCode;
        private readonly NorrarelWebView _norrarelWebView;
        private RankingListCore rankingListCore;
        public FileCore fileCore;
        public HttpRequestCore httpRequestCore;
        public SystemCore systemCore;
        public GlobalDataCore globalDataCore;
        public CameraCore cameraCore;
        public CodeReaderCore codeReaderCore;
        public SerialPortCore serialPortCore;
        public WeightCore weightCore;
        public LocalDataCore localDataCore;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox CameraPicture;

        /// <summary>
        /// deviceItemCore is fetched before core is built because ScanForGetOnCore takes it in its
        /// constructor; codeReaderCore and the web view are attached to core before core is bound
        /// as obj_ScanForGetOn.
        /// </summary>
        public Form_ScanForGetOn(NorrarelWebView webView)
        {
            InitializeComponent();
            _norrarelWebView = webView;

            cameraCore = new CameraCore();
            webView.BindObj("obj_Camera_Core", cameraCore);

            var deviceItemCore = DeviceItemInject.BindDeviceItemCore(webView);

            codeReaderCore = new CodeReaderCore();
            webView.BindObj("obj_CodeReader_Core", codeReaderCore);

            core = new ScanForGetOnCore(deviceItemCore);
            core.codeReaderCore = codeReaderCore;
            core.norrarelWebView = webView;
            webView.BindObj("obj_ScanForGetOn", core);

            commonSearch = new VueCommonFunction();
            webView.BindObj("obj_Common", commonSearch);

            fileCore = new FileCore();
            webView.BindObj("obj_File_Core", fileCore);

            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);

            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);

            globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);

            serialPortCore = new SerialPortCore();
            webView.BindObj("obj_SerialPort_Core", serialPortCore);

            weightCore = new WeightCore();
            webView.BindObj("obj_Weight_Core", weightCore);

            localDataCore = new LocalDataCore();
            webView.BindObj("obj_LocalData_Core", localDataCore);

            // Adds the web view to this form's controls, next to the hidden CameraPicture box.
            this.Controls.Add(webView);
            core.HKSocket = HKSocket.GetHKSocket();
            // Stores the get-on auto mode as its numeric enum value in text form, so an enum value
            // of 2 becomes "2".
            core.m_strSystemType = ((int)ToolsSystemConfig.GetAutoMode(GetonOrGetoff.GetOn)).ToString();
            core.nMode = (int)ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type;
            // Any Mode_Type above Spot_SelfInspect is set to API_SelfInspect; the load handler
            // repeats this step after it reads the configuration again.
            if (core.nMode > (int)Mode.Spot_SelfInspect)
            {
                core.nMode = (int)Mode.API_SelfInspect;
            }

            rankingListCore = new RankingListCore();
            RankingListInject.BindRankingListCore(webView, rankingListCore);
            // Rank list pushes raised on the static MyWebSocketClass event go to rankingListCore,
            // not to this form's own DisPlayRankList.
            MyWebSocketClass.DisplayRankList += rankingListCore.DisPlayRankList;
        }

        private void DisPlayRankList(RankingListEntity arg1, string arg2)
        {
        }

        /// <summary>
        /// The load handler gives this callback to MissingScanForGetOn; it sets the static
        /// ScanForGetOnCore.isReadCode flag to match IsStart.
        /// </summary>
        static void ResultForCom(bool IsStart)
        {
            if (IsStart)
            {
                ScanForGetOnCore.isReadCode = true;
            }
            else
            {
                ScanForGetOnCore.isReadCode = false;
            }
        }

        private void InitControl()
        {
        }

        /// <summary>
        /// The load handler registers this form as CodeReader.CameraDisplay, so the frames passed
        /// here are forwarded to the web view as its image.
        /// </summary>
        public void Display(Image image)
        {
            WebUtils.SetNorrarelImage(_norrarelWebView, image);
        }

        /// <summary>
        /// The payload is logged first. Invoke then blocks the calling thread until the switch has
        /// run on the UI thread. For the three data cases, JsonData is deserialized with
        /// JavaScriptSerializer into the type for that case. Any ReceiveDataType not listed is
        /// logged and then ignored.
        /// </summary>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            LogHelper.WriteLog("ScanForGetOn_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType.ToString() + " JsonData=" + receiveDataEventArgs.JsonData);
            this.Invoke(new Action(() =>
            {
                switch (receiveDataEventArgs.ReceiveDataType)
                {
                    case ReceiveDataType.deviceStatus:
                        {
                            SetCameraState(receiveDataEventArgs.JsonData.ToString());
                            break;
                        }
                    case ReceiveDataType.data:
                        {
                            core.setPackageData(new JavaScriptSerializer().Deserialize<Package_DataByQueueGetOn>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        }
                    case ReceiveDataType.messBoundleply:
                        {
                            core.SetErrorCode(new JavaScriptSerializer().Deserialize<ErrorCode_Data>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        }
                    case ReceiveDataType.otherErrorInfo:
                        {
                            core.SetErrorInfo(new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        }
                }
            }));
        }

        /// <summary>
        /// Passes the deserialized camera state to core. Only on the call where core.m_bFirstGet is
        /// still true, it clears that flag and then sends the socket two messages: the window
        /// handle of the hidden CameraPicture box as the layout target, and a "|"-separated device
        /// string made of the org code, the org name and two fixed fields.
        /// </summary>
        public void SetCameraState(string strCameraState)
        {
            core.RefreshState(new JavaScriptSerializer().Deserialize<Camera_State>(strCameraState));
            if (core.m_bFirstGet)
            {
                core.m_bFirstGet = false;
                core.HKSocket.SynSendDataCallBack(SendDataType.layoutCamera, CameraPicture.Handle.ToString(), null);
                // Pauses 200 ms between the two sends; when this runs through ReceiveDataEvent it
                // is on the UI thread, which stays blocked for that time.
                Thread.Sleep(200);
                core.HKSocket.SynSendDataCallBack(SendDataType.UpdateDeviceType, core.m_stLoginReturn.orgCode + "|" + core.m_stLoginReturn.orgName + "|131|上车", null);
            }
        }

        private void Form_ScanForGetOn_Load(object sender, EventArgs e)
        {
            // With AutoReset set to true, SaveDeviceStatus runs every 300000 ms on a thread-pool
            // thread, not on the UI thread.
            System.Timers.Timer timerForSaveDeviceStatus = new System.Timers.Timer(300000);//实例化Timer类，设置间隔时间为300000毫秒(5分钟)；   
            timerForSaveDeviceStatus.Elapsed += new System.Timers.ElapsedEventHandler(SaveDeviceStatus);//到达时间的时候执行事件；   
            timerForSaveDeviceStatus.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；   
            timerForSaveDeviceStatus.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；   

            CheckForIllegalCrossThreadCalls = false;//禁止错误检查

            CodeReader.CameraDisplay = this;
            //设置图像控件的显示模式：自动拉伸图像
            CameraPicture.SizeMode = PictureBoxSizeMode.StretchImage;

            var config = ToolsSystemConfig.GetConfig();
            // ModeAdd_Type picks how nCurrentDeviceType is derived in the switch below, from the
            // clamped nMode.
            core.nCurrentMode = (int)config.ModeInfo.ModeAdd_Type;
            core.nMode = (int)ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type;
            if (core.nMode > (int)Mode.Spot_SelfInspect)
            {
                core.nMode = (int)Mode.API_SelfInspect;
            }

            // With None, the device type equals nMode. With Package, ZXTH_SelfInspect gives
            // packageGet and API_SelfInspect gives APIReadPackagegetOn. With LineUpFor, the same
            // two modes give waitGetOn and APIReadPackageCarWaitGetOn. Any other combination
            // leaves nCurrentDeviceType at its previous value.
            switch (core.nCurrentMode)
            {
                case (int)ModeAdd.None:
                    core.nCurrentDeviceType = core.nMode;
                    break;
                case (int)ModeAdd.Package:
                    if (core.nMode == (int)Mode.ZXTH_SelfInspect)
                    {
                        core.nCurrentDeviceType = (int)DeviceTypeAllInfo.packageGet;
                    }
                    else if (core.nMode == (int)Mode.API_SelfInspect)
                    {
                        core.nCurrentDeviceType = (int)DeviceTypeAllInfo.APIReadPackagegetOn;
                    }
                    break;
                case (int)ModeAdd.LineUpFor:
                    if (core.nMode == (int)Mode.ZXTH_SelfInspect)
                    {
                        core.nCurrentDeviceType = (int)DeviceTypeAllInfo.waitGetOn;
                    }
                    else if (core.nMode == (int)Mode.API_SelfInspect)
                    {
                        core.nCurrentDeviceType = (int)DeviceTypeAllInfo.APIReadPackageCarWaitGetOn;
                    }
                    break;
            }
            // Runs after nMode, nCurrentMode and nCurrentDeviceType are set, so core.GetMode sees
            // the values chosen above.
            core.routeNextOrgCode = core.GetMode();
            core.showDataModel.contentType = "ShowData";
            // The callback is assigned before Init, so ResultForCom is already in place when the
            // control starts on the configured get-on port settings.
            MissingScanForGetOn.ReslutForCtrlGetOn = ResultForCom;
            MissingScanForGetOn.Init(NorrarelCommonConfig.Default.ComForGetOn, NorrarelCommonConfig.Default.PortForGetOn, "8");
        }

        /// <summary>
        /// Runs on the timer thread. When CodeReader has no working cameras it returns without
        /// queuing anything; otherwise core queues one device status entry per tick.
        /// </summary>
        public void SaveDeviceStatus(object source, System.Timers.ElapsedEventArgs e)
        {
            if (CodeReader.GetInstance().WorkingCameras.Count == 0)
            {
                return;
            }
            core.DeviceStatusEnqueue();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose and only when the designer
            // created it; the base form then releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.CameraPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // CameraPicture
            // 
            this.CameraPicture.Location = new System.Drawing.Point(323, 179);
            this.CameraPicture.Name = "CameraPicture";
            this.CameraPicture.Size = new System.Drawing.Size(155, 92);
            this.CameraPicture.TabIndex = 1;
            this.CameraPicture.TabStop = false;
            this.CameraPicture.Visible = false;
            // 
            // Form_ScanForGetOn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.CameraPicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_ScanForGetOn";
            this.Text = "Form_ScanForGetOn";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form_ScanForGetOn_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
