/*
 * Hosts a web view in a borderless WinForms window and connects it to a C_ScanForAcceptPacketGetOn
 * model and a set of core objects. The constructor creates the model, binds it and each core
 * object to the web view under fixed names, then adds the web view to the form. Load copies the
 * system mode and the cross-belt weight limit into the model, then raises the static FormLoad
 * action. Camera frames, camera state, device data, login data and sound settings arrive from
 * outside and are passed to the model or to dWSCore.
 */
using System;
using System.Drawing;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using BizEntity;
using Camera;
using HttpTransport;
using MotorDriver;
using MyTcpSocket;
using Global;
using NorrarelControl;
using System.Web.Configuration;
using System.Threading;
using Newtonsoft.Json;
using PostSharp.Aspects;
using common;
using LannoZo;
using AlteFen;
namespace ScanForAcceptPacketGetOn {
    public partial class Form1 : Form, ICameraDisplay {
        [AutoCatch]
        public void Display(Image image) {
            // BeginInvoke queues the update on the UI thread and returns at once, so the camera
            // callback does not wait for drawing.
            BeginInvoke((Action)(() => { SetThisImg(image); }));
        }

        public void SetThisImg(Image image) {
            // Exceptions from the model's image display are logged, not rethrown.
            try {
                C_AcceptPacketGetOnModel.showcaptureimage(image);
            } catch (Exception e) {
                LogHelper.WriteLog("揽发合一：SetThisImg" + e.ToString());
            }
        }


        public C_ScanForAcceptPacketGetOn C_AcceptPacketGetOnModel;
        private LannoZo.RankingListCore rankingListCore;
        public HKSocket HKSocket;
        public LannoZo.FileCore fileCore;
        public LannoZo.HttpRequestCore httpRequestCore;
        public LannoZo.SystemCore systemCore;
        public LannoZo.GlobalDataCore globalDataCore;
        public LannoZo.CameraCore cameraCore;
        public LannoZo.CodeReaderCore codeReaderCore;
        public LannoZo.WeightCore weightCore;
        public LannoZo.DWSCore dWSCore;
        public LannoZo.ZalradorServiceCore zalradorServiceCore;
        public LannoZo.SerialPortCore serialPortCore;

        private LannoZo.DeviceItemsCore _deviceItemsCore;

        /// <summary>
        /// Any exception is logged and swallowed. A failure part-way leaves the later fields null,
        /// and the form is still constructed.
        /// </summary>
        public Form1(LannoZo.NorrarelWebView webView) {
            try {
                InitializeComponent();
                HKSocket = HKSocket.GetHKSocket();
                C_AcceptPacketGetOnModel = new C_ScanForAcceptPacketGetOn(this);
                C_AcceptPacketGetOnModel.norrarelWebView = webView;
                // The same model instance is bound to the web view and is also given the
                // device-item and code-reader cores.
                webView.BindObj("obj_ScanForAcceptPacketGetOn", C_AcceptPacketGetOnModel);

                //绑定平面设备的属性和方法
                _deviceItemsCore = LannoZo.DeviceItemInject.BindDeviceItemCore(webView);
                C_AcceptPacketGetOnModel._deviceItemsCore = _deviceItemsCore;
                codeReaderCore = new CodeReaderCore();
                webView.BindObj("obj_CodeReader_Core", codeReaderCore);
                C_AcceptPacketGetOnModel.codeReaderCore = codeReaderCore;
                weightCore = new WeightCore();
                webView.BindObj("obj_Weight_Core", weightCore);
                cameraCore = new CameraCore();
                webView.BindObj("obj_Camera_Core", cameraCore);

                fileCore = new FileCore();
                webView.BindObj("obj_File_Core", fileCore);

                httpRequestCore = new HttpRequestCore();
                webView.BindObj("obj_HttpRequest_Core", httpRequestCore);

                systemCore = new SystemCore();
                webView.BindObj("obj_System_Core", systemCore);

                globalDataCore = new LannoZo.GlobalDataCore();
                webView.BindObj("obj_GlobalData_Core", globalDataCore);

                dWSCore = new DWSCore();
                webView.BindObj("obj_DWS_Core", dWSCore);

                zalradorServiceCore = new ZalradorServiceCore();
                webView.BindObj("obj_ZalradorService_Core", zalradorServiceCore);

                serialPortCore = new LannoZo.SerialPortCore();
                webView.BindObj("obj_SerialPort_Core", serialPortCore);

                rankingListCore = new LannoZo.RankingListCore();
                RankingListInject.BindRankingListCore(webView, rankingListCore);
                // The static event holds a reference to rankingListCore, so the core stays
                // reachable while the subscription exists.
                MyWebSocket.MyWebSocketClass.DisplayRankList += rankingListCore.DisPlayRankList;

                // The web view is added only after all objects are bound to it.
                this.Controls.Add(webView);
            } catch (Exception e) {
                LogHelper.WriteLog("揽发合一初始化异常：ScanForAcceptPacketGetOn" + e.ToString());
            }
        }

        private void Form1_Load(object sender, EventArgs e) {
            // This line is outside the try. If the constructor failed before creating the model,
            // Load throws here instead of logging.
            CameraPicture.Paint += C_AcceptPacketGetOnModel.ShowCapturePicture;
            try {
                Drivers.Log = (f, o) => LogHelper.WriteLog(f, o);
                var _config = ToolsSystemConfig.GetConfig();
                // Drivers are initialised for every mode except 其它模式.
                if(_config.ModeInfo.Mode_Type != ModeType.其它模式) {
                    AlteFen.DriverService.Init();
                }

                //摄像头接收回调
                CodeReader.CameraDisplay = this;
                //禁用检查
                CheckForIllegalCrossThreadCalls = false;
                C_AcceptPacketGetOnModel.nCurrentMode = (int)_config.ModeInfo.ModeAdd_Type;
                C_AcceptPacketGetOnModel.nMode = (int)ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type;
                // nMode is clamped: any Mode_Type value above 4, for example 5, becomes 2.
                if (C_AcceptPacketGetOnModel.nMode > 4)C_AcceptPacketGetOnModel.nMode = 2;

                if (GlobalConfig.ClientConfigData != null) {
                    // Only the first maxWeightForCrossBelt entry is used. Double.Parse throws on
                    // non-numeric text, and the outer catch then skips setting ModeType and
                    // raising FormLoad.
                    foreach (var item in GlobalConfig.ClientConfigData) {
                        if (item.Key == "maxWeightForCrossBelt") {
                            C_AcceptPacketGetOnModel.maxWeightForCrossBelt = Double.Parse(item.Value);
                            LogHelper.WriteLog("【揽发合一】三段码网关配置允许交叉带最大重量为：" + C_AcceptPacketGetOnModel.maxWeightForCrossBelt);
                            break;
                        }
                    }
                } else {
                    LogHelper.WriteLog("Global.GlobalConfig.***获取重量结束 为null");
                }

                CheckForIllegalCrossThreadCalls = false;
                C_AcceptPacketGetOnModel.ModeType = ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type;
                // Raised last, after the mode fields are set on the model.
                OnFormLoad();
            } catch (Exception ex) {
                LogHelper.WriteLog("揽发合一 Form1_Load" + ex.ToString());
            }

        }



        /// <summary>
        /// Gates the one-time socket setup in SetCameraState.
        /// </summary>
        public bool m_bFirstGet = true;

        private LoginData_Return m_stLoginReturn;

        [AutoCatch]
        private void OnFormLoad() {
            if (FormLoad != null)
                FormLoad();
        }

        [AutoCatch]
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs) {
            try {
                // The whole event-args object is serialized to JSON and handed to dWSCore as a
                // string.
                dWSCore.ReceiveDataSetPackageDataFunc(JsonConvert.SerializeObject(receiveDataEventArgs));
            } catch (Exception e) {
                LogHelper.WriteLog("揽发合一异常" + e.ToString());
            }
        }

        public void SetCameraState(string strCameraState) {
            C_AcceptPacketGetOnModel.RefreshState(new JavaScriptSerializer().Deserialize<Camera_State>(strCameraState));
            // The flag is cleared before sending, so the setup is not retried if a send throws.
            // m_stLoginReturn is filled by setParam, which should have run first. Thread.Sleep
            // blocks the calling thread for 200 ms between the two sends.
            if (m_bFirstGet) {
                m_bFirstGet = false;
                HKSocket.SynSendDataCallBack(SendDataType.设置密码, CameraPicture.Handle.ToString());
                Thread.Sleep(200);
                HKSocket.SynSendDataCallBack(SendDataType.通知底层显示或不显示NEW2000, m_stLoginReturn.orgCode + "|" + m_stLoginReturn.orgName + "|310131" + "|揽发合一");
            }

        }

        /// <summary>
        /// Stores the login data for SetCameraState and forwards it to the model. Returns false,
        /// after logging, when the model throws.
        /// </summary>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp) {
            try {
                m_stLoginReturn = stLoginReturn;
                C_AcceptPacketGetOnModel.setParam(stLoginReturn, strMacAndIp, strMac, strIp);

                return true;
            } catch (Exception e) {
                LogHelper.WriteLog("揽发合一异常" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Forwards the sound and system settings to the model. Returns false, after logging, when
        /// it throws.
        /// </summary>
        public bool SetConfigData(HttpTransport.SoundPath stSoundPath, int iSysType,string strSystemType) {
            try {
                C_AcceptPacketGetOnModel.SetConfigData(stSoundPath, iSysType, strSystemType);
                return true;
            } catch (Exception e) {
                LogHelper.WriteLog("揽发合一异常" + e.ToString());
                return false;
            }
        }

      

        /// <summary>
        /// Static, so every Form1 instance shares the same handlers. OnFormLoad does nothing when
        /// no handler is attached.
        /// </summary>
        public static System.Action FormLoad;

      

        [AutoCatch]
        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
        }
    }
}
