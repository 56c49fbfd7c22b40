/*
 * Hosts a web view and binds a set of bridge objects onto it under fixed names, so the page's
 * script can call into camera, weight, file, HTTP, serial and other services. Nearly all scanning
 * logic lives in ScanForAcceptPacketCore: the form's public methods receive device, socket and
 * camera callbacks and forward them to that core, sometimes after routing by message type. Camera
 * frames arrive on other threads and are posted to the UI thread before reaching the core.
 * SetCameraState reads the login fields that setParam copies into m_stLoginReturn, so setParam is
 * meant to run before the first camera state arrives.
 */
using System.Windows.Forms;
using MyTcpSocket;
using System;
using HttpTransport;
using System.Media;
using System.Threading;
using BizEntity;
using Camera;
using System.Collections.Concurrent;
using System.Collections.Generic;
using log4net;
using common;
using Global;
using System.Drawing;
using MyWebSocket;
using LannoZo;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ScanForAcceptPacket
{
    /// <summary>
    /// As an ICameraDisplay, the form is the target that Camera.CodeReader sends frames to once the
    /// Load handler registers it.
    /// </summary>
    public class Form_ScanForAcceptPacket : Form, ICameraDisplay
    {
        private static readonly ILog _output = LogManager.GetLogger("output");

        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";
        private int nTotalScanNum = 0;
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = "";

        private int nCurrentMode = -1;
        private int nMode = 0;
        private double maxWeightForCrossBelt = -1.0;
        /// <summary>
        /// Makes the camera handle and site name go out on the first SetCameraState call only; it
        /// is cleared before those sends run.
        /// </summary>
        private bool m_bFirstGet = true;
        public static int MAX_LIST_NUM = 50;
        public double m_IntVolumnWeightDenominator = -1.0;
        private object ObjLockForAcceptPacket = new object();
        private int PackageNumInCar = 0;
        private double dWholeWeight = 0.0;
        private string m_strSystemType = "";
        private int m_iScanSystem = -1;
        private string m_strValidState = "";
        private bool m_bNoNesseryMsg = false;
        private bool m_bNeedSuppleCode = false;
        private int m_nTemp = 0;
        private ModeType ModeType;
        MyHttpTransport myHttpTransport = new MyHttpTransport();
        private int nCollectOnlyFailCount = 0;
        private string Apppath = System.Windows.Forms.Application.StartupPath + "\\Module\\";
        HttpTransport.LoginData_Return m_stLoginReturn;
        /// <summary>
        /// Stays null until the first SetCameraState call fetches it; later calls reuse it.
        /// </summary>
        MyTcpSocket.HKSocket HKSocket = null;
        DateTime TimeNow;
        SoundPlayer soundPlayer = new SoundPlayer();
        private string exceptionCode = "-1,-3,-4,-5,-6,-7,-8,-101,-102,-103,-104";
        private string currentGeKou = string.Empty;
        private string currentDaTouBi = string.Empty;
        /// <summary>
        /// OutboundGetoffCallBack searches this queue by waybill number and updates the matching
        /// entry in place.
        /// </summary>
        private ConcurrentQueue<CODE_DATA_Accept_Packet> m_OutBound_GetOff_DataList = new ConcurrentQueue<CODE_DATA_Accept_Packet>();
        private string beforeDestOrgCode = string.Empty;
        private Dictionary<string, string> timeType = new Dictionary<string, string>();
        private Dictionary<string, string> opFrequency = new Dictionary<string, string>();

        public Checek_AcceptPacket_ReturnData stAcceptPacketReturnData = default(Checek_AcceptPacket_ReturnData);
        public Checek_AcceptPacket_ReturnData stNowAcceptPacketData = default(Checek_AcceptPacket_ReturnData);


        private ToolTip tslb = new ToolTip();
        /// <summary>
        /// Static, so every instance of the form shares one queue.
        /// </summary>
        private static ConcurrentQueue<BizEntity.Package_DataByQueueAcceptPacket> DatasForAcceptPacketDeque = new ConcurrentQueue<Package_DataByQueueAcceptPacket>();
        private ToolTip tip_CamMac = new ToolTip();
        public static Action FormLoad;
        public ScanForAcceptPacketCore core;
        public VueCommonFunction commonSearch;
        
        private static readonly int[] TcpAsyncModeDevieTypes = { 7, 19 };

        public RankingListCore rankingListCore;
        public WebSocketDataSendCore webSocketDataSendCore;
        private readonly DeviceItemsCore _deviceItemsCore;
        public LannoZo.FileCore fileCore;
        public HttpRequestCore httpRequestCore;
        public SystemCore systemCore;
        public GlobalDataCore globalDataCore;
        public CameraCore cameraCore;
        public CodeReaderCore codeReaderCore;
        public WeightCore weightCore;
        public DWSCore dWSCore;
        public ZalradorServiceCore zalradorServiceCore;
        public GaldaLorCore galdaLorCore;
        public SerialPortCore serialPortCore;
        public LocalDataCore localDataCore;

        /// <summary>
        /// Each service object is created and then bound to the web view under its own name, so
        /// script sees exactly these names. The core gets codeReaderCore and dWSCore by field
        /// assignment after its constructor has run, so neither is set inside the core's
        /// constructor.
        /// </summary>
        public Form_ScanForAcceptPacket(NorrarelWebView webView)
        {
            InitializeComponent();
            codeReaderCore = new CodeReaderCore();
            webView.BindObj("obj_CodeReader_Core", codeReaderCore);

            // The same device-items object goes to the core and is used directly by
            // SetCameraState, so both see one shared device state.
            _deviceItemsCore = LannoZo.DeviceItemInject.BindDeviceItemCore(webView);

            core = new ScanForAcceptPacketCore(webView, this, _deviceItemsCore);
            core.codeReaderCore = this.codeReaderCore;
            webView.BindObj("obj_ScanForAcceptPacket", core);

            //以下为Winform模式下webbrower时注入的方法
            rankingListCore = new RankingListCore();
            RankingListInject.BindRankingListCore(webView, rankingListCore);

            // Both this subscription and the one below attach to static events, so messages raised
            // anywhere through MyWebSocketClass reach this instance's bridge objects.
            MyWebSocketClass.DisplayRankList += rankingListCore.DisPlayRankList;

            webSocketDataSendCore = new WebSocketDataSendCore();
            WebSocketDataSendInject.BindWebSocketDataSendCore(webView, webSocketDataSendCore);
            MyWebSocketClass.WebSocketDataSend += webSocketDataSendCore.WebSocketDataSendFunc;

            commonSearch = new VueCommonFunction();
            webView.BindObj("obj_Common", commonSearch);
            weightCore = new LannoZo.WeightCore();
            webView.BindObj("obj_Weight_Core", weightCore);

            cameraCore = new CameraCore();
            webView.BindObj("obj_Camera_Core", cameraCore);

            fileCore = new LannoZo.FileCore();
            webView.BindObj("obj_File_Core", fileCore);

            httpRequestCore = new LannoZo.HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            // The same instance is bound a second time with the extra flag set, so both script
            // names share one object and its state.
            webView.BindObj("obj_HttpRequest_CoreAsync", httpRequestCore, true);

            systemCore = new LannoZo.SystemCore();
            webView.BindObj("obj_System_Core", systemCore);

            globalDataCore = new LannoZo.GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);

            dWSCore = new LannoZo.DWSCore();
            core.dWSCore = dWSCore;
            webView.BindObj("obj_DWS_Core", dWSCore);

            zalradorServiceCore = new LannoZo.ZalradorServiceCore();
            webView.BindObj("obj_ZalradorService_Core", zalradorServiceCore);

            galdaLorCore = new GaldaLorCore();
            webView.BindObj("obj_GaldaLor_Core", galdaLorCore);

            serialPortCore = new LannoZo.SerialPortCore();
            webView.BindObj("obj_SerialPort_Core", serialPortCore);

            localDataCore = new LannoZo.LocalDataCore();
            webView.BindObj("obj_LocalData_Core", localDataCore);

            // The web view is added only after every bridge is bound, so script starts with all
            // names available.
            this.Controls.Add(webView);
            // TsMode is on whenever a non-empty elrolin/mastermac2 setting exists. It is set
            // last in the constructor, after all bridges are bound.
            GlobalConfig.TsMode = !string.IsNullOrEmpty(NorrarelSetting.Instance.Get("elrolin", "mastermac2", ""));
        }

        /// <summary>
        /// Raised from the Load handler with this instance, so subscribers get the form once it is
        /// loaded.
        /// </summary>
        public static event Action<Form_ScanForAcceptPacket> ScanForAcceptPacketFormLoad;

        private void Form_ScanForAcceptPacket_Load(object sender, EventArgs e)
        {
            // Registers this form as the frame target; before Load runs, frames are not sent to
            // Display.
            Camera.CodeReader.CameraDisplay = this;
            // With the check off, controls touched from worker threads do not throw the
            // cross-thread exception.
            Control.CheckForIllegalCrossThreadCalls = false;
            Control.CheckForIllegalCrossThreadCalls = false;
            ScanForAcceptPacketFormLoad?.Invoke(this);
        }

        private void OnFormLoad()
        {
            FormLoad?.Invoke();
        }

        /// <summary>
        /// BeginInvoke queues the delegate on the UI thread and returns at once, so the capture
        /// thread never waits for the core to draw the image.
        /// </summary>
        public void Display(Image image)
        {
            Action act = delegate
                         {
                             SetThisImg(image);
                         };
            this.BeginInvoke(act);         
        }

        public void SetThisImg(Image image)
        {
            core.showcaptureimage(image);
        }

        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            return core.SetConfigData(stSoundPath, iSysType, strSystemType);
        }
        /// <summary>
        /// Only four login fields are kept locally, and userName takes the value of employeeName;
        /// the full struct still goes to the core.
        /// </summary>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.userName = stLoginReturn.employeeName;
            return core.setParam(stLoginReturn, strMacAndIp, strMac, strIp);
        }

        /// <summary>
        /// Returns true without touching any view, so OutboundGetoffCallBack only changes the
        /// queued item's state.
        /// </summary>
        private bool UpdateMyDataView(CODE_DATA_Accept_Packet stSubData)
        {
            return true;
        }

        /// <summary>
        /// Branch order matters. A 收件 message in TsMode on device type 8 first passes through the
        /// abnormal manager at the first check, with no return there, then matches the later 收件
        /// branch and goes to SetPackageData2. A 收件 message outside that mode skips those later
        /// branches and ends at the generic DWS call at the bottom with the whole event serialized.
        /// </summary>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            if (receiveDataEventArgs.ReceiveDataType == BizEntity.ReceiveDataType.收件)
            {
                // Expects JsonObj to carry a code property, which becomes the key for the stored
                // package data.
                common.Managers.AbnormalManager.SetNorrarelPackageInfo(receiveDataEventArgs.JsonObj["code"].ToString(), receiveDataEventArgs.JsonObj.ToObject<common.Models.PackageData>());
            }
            if (receiveDataEventArgs.ReceiveDataType == BizEntity.ReceiveDataType.条码校验结果 && GlobalConfig.TsMode && GlobalConfig.CurrentDeviceType == 8)
            {
                LogHelper.WriteLog("收到底层数据:" + receiveDataEventArgs.JsonData);
				// The barcode check result is only applied when this core check passes; otherwise
				// it is logged and dropped without reaching the DWS path.
				if(core.CheckMainData(null))
				{
					core.SetCodeCheckNew(new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<CodeCheck_Data>(receiveDataEventArgs.JsonData.ToString()));
				}
                return;
            }
            if (receiveDataEventArgs.ReceiveDataType == BizEntity.ReceiveDataType.收件 && GlobalConfig.TsMode && GlobalConfig.CurrentDeviceType == 8)
            {
                LogHelper.WriteLog("收到底层数据:" + receiveDataEventArgs.JsonData);
                Package_Data package_Data = receiveDataEventArgs.JsonObj.ToObject<Package_Data>();
                core.SetPackageData2(package_Data);
                return;
            }
            // Chute data is always stored in the core, and it is uploaded only in TsMode on device
            // type 8; it never falls through to the DWS call.
            if (receiveDataEventArgs.ReceiveDataType == BizEntity.ReceiveDataType.溜槽信息)
            {
                LogHelper.WriteLog("收到底层数据:" + receiveDataEventArgs.JsonData);
                core.SetDropLatticeData(receiveDataEventArgs);
                if (GlobalConfig.TsMode && GlobalConfig.CurrentDeviceType == 8)
                {
                    core.UploadDropLattice(receiveDataEventArgs.JsonObj);
                }
                return;
            }
            // Every type not handled above arrives here, serialized as the full event-args object
            // rather than only its JSON payload.
            core.Form_ScanForAcceptPacket_ReceiveDataForDws(JsonConvert.SerializeObject(receiveDataEventArgs));
        }

    
        /// <summary>
        /// The device state is updated on every call. Only the first call sends the hidden picture
        /// box's window handle and then the site string built as orgCode|orgName|310|揽收 from the
        /// values copied by setParam. The flag is cleared before either send, so a failed send is
        /// not retried on later calls.
        /// </summary>
        public void SetCameraState(string strCameraState)
        {
            _deviceItemsCore.SetCameraState(strCameraState);
            if (m_bFirstGet)
            {
                if (null == HKSocket)
                {
                    HKSocket = HKSocket.GetHKSocket();
                }
                m_bFirstGet = false;
                HKSocket.SynSendDataCallBack(BizEntity.SendDataType.网络摄像机句柄, CameraPicture.Handle.ToString());
                // 网络摄像机句柄只有在摄像头启动之后才设置
                Thread.Sleep(200);
                HKSocket.SynSendDataCallBack(BizEntity.SendDataType.UpdateSiteName,m_stLoginReturn.orgCode + "|" + m_stLoginReturn.orgName + "|310|揽收");
            }
        }

        public void SetRank(RankInfo rankInfo)
        {
        }

        public void OutboundGetoffCallBack(MyWebSocket.Return_Data_Websocket stReturnData)
        {
            // Linear scan of the queue by strCode; only the first match is updated, and a waybill
            // with no match is ignored.
            var subdata = m_OutBound_GetOff_DataList.Where(t => t.strCode == stReturnData.wayBillNo).FirstOrDefault();
            if (subdata != null)
            {
                subdata.strState = stReturnData.message;
                UpdateMyDataView(subdata);
            }
        }

        //落格数据推送
        public void OutboundGetoffPortCallBack(MyWebSocket.Return_Port_Websocket stReturnData)
        {
            core.OutboundGetoffPortCallBack(stReturnData);
        }


        public void VoiceLayerCallBack(BizEntity.VoiceLayerInfo stVoiceLayerInfo)
        {
            core.VoiceLayerCallBack(stVoiceLayerInfo);
        }

        public void RecvWcsTcpMessage(JObject data)
        {
            core.RecvWcsTcpMessageAction(data);
        }


        /// <summary>
        /// The button is made invisible in InitializeComponent. Its handler pushes a fixed code
        /// through the same core entry point a camera read uses.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            core.Form_ScanForAcceptPacket_ReceiveDataEvent(new Camera.Data() { CodeInfo = "YT1200000158077" });
        }

        /// <summary>
        /// This method and those below it only pass their argument to the core.
        /// RegeditGetActionForTcp goes through the private GetThreeCodeTcpMessageAction helper on
        /// its way.
        /// </summary>
        public void SetWcsTcpMessageAction(Action<object> action)
        {
            core.SetSendWcsTcpMessageAction(action);
        }

        public void WcsTcpMessageTip(JObject data)
        {
            core.SetWcsTcpMessageTipAction(data);
        }

        public void RegeditSendActionForTcp(Action<object> action)
        {
            core.RegeditSendActionForTcp(action);
        }


        public void RegeditGetActionForTcp(JObject data)
        {
            GetThreeCodeTcpMessageAction(data);
        }

        private void GetThreeCodeTcpMessageAction(JObject data)
        {
            core.GetThreeCodeTcpMessageAction(data);
        }


        /// <summary>
        /// components is never assigned in this class, so in practice only base.Dispose runs, and
        /// it releases the child controls including the web view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox CameraPicture;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// Both designer controls start invisible; the picture box exists for its window handle.
        /// The form is borderless and maximized, and the Load handler is wired here, so
        /// registration as camera display happens on first show.
        /// </summary>
        private void InitializeComponent()
        {
            this.CameraPicture = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // CameraPicture
            // 
            this.CameraPicture.Location = new System.Drawing.Point(360, 88);
            this.CameraPicture.Name = "CameraPicture";
            this.CameraPicture.Size = new System.Drawing.Size(155, 92);
            this.CameraPicture.TabIndex = 0;
            this.CameraPicture.TabStop = false;
            this.CameraPicture.Visible = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(603, 65);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form_ScanForAcceptPacket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);

            this.Controls.Add(this.button1);
            this.Controls.Add(this.CameraPicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_ScanForAcceptPacket";
            this.Text = "Form_ScanForAcceptPacket";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form_ScanForAcceptPacket_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
