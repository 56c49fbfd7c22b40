/*
 * Hosts a web view in a borderless, maximized form and binds a set of helper objects into it by
 * name so the page's script can call them. ScanForRepairAndSupplyCore links that page to the
 * shared camera code reader. When the page first loads, it builds a camera status list, subscribes
 * to barcode and camera-state events, and pushes the statuses to the device-items helper. Each
 * decoded barcode is serialized to JSON and handed to CodeReaderCore. Captured images come in
 * through ICameraDisplay.Display and are marshalled onto the form's thread before being drawn into
 * the web view. LoadDelegate detaches and reattaches the event handlers around loading periods.
 */
namespace ScanForRepairAndSupply
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Camera;
    using HttpTransport;
    using MyTcpSocket;
    using LannoZo;
    using NORRAREL.Automation.Model.HttpModel;
    using BizEntity;
    using common;
    using Global;
    using Newtonsoft.Json;

    /// <summary>
    /// 维修发放
    /// </summary>
    public partial class Form_ScanForRepairAndSupply : Form, ICameraDisplay
    {
        /// <summary>
        /// 维修发放核心
        /// </summary>
        public ScanForRepairAndSupplyCore Core;

        //Vue公共部分
        public VueCommonFunction VueCommonCore;
        public FileCore fileCore;
        public HttpRequestCore httpRequestCore;
        public SystemCore systemCore;
        public GlobalDataCore globalDataCore;
        public LocalDataCore localDataCore;
        public CodeReaderCore codeReaderCore;

        /// <summary>
        /// Built from the web view in the constructor and shared with Core, which uses it to
        /// publish camera status.
        /// </summary>
        private readonly DeviceItemsCore _deviceItemsCore;
        public DWSCore dWSCore;
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";
        private HttpTransport.LoginData_Return m_stLoginReturn;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="webView"></param>
        public Form_ScanForRepairAndSupply(NorrarelWebView webView)
        {
            this.InitializeComponent();

            this.InitializeComponent();

            // This must be created before Core, because Core's constructor takes it and keeps it
            // in a readonly field.
            this._deviceItemsCore = DeviceItemInject.BindDeviceItemCore(webView);

            // This is created ahead of Core so the same instance can be bound to the page and
            // assigned to Core.codeReaderCore; Core forwards barcodes to it.
            this.codeReaderCore = new CodeReaderCore();
            webView.BindObj("obj_CodeReader_Core", this.codeReaderCore);

            this.Core = new ScanForRepairAndSupplyCore(webView, this, _deviceItemsCore);
            // Core's constructor does not set codeReaderCore, so barcodes can only be forwarded
            // once this assignment has run.
            this.Core.codeReaderCore = this.codeReaderCore;
            webView.BindObj("obj_ScanForRepairAndSupply", this.Core);

            this.VueCommonCore = new VueCommonFunction();
            webView.BindObj("obj_Common", this.VueCommonCore);

            this.fileCore = new FileCore();
            webView.BindObj("obj_File_Core", this.fileCore);

            this.dWSCore = new DWSCore();
            webView.BindObj("obj_DWS_Core", this.dWSCore);

            this.httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", this.httpRequestCore);

            this.systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", this.systemCore);

            this.globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", this.globalDataCore);

            this.localDataCore = new LocalDataCore();
            webView.BindObj("obj_LocalData_Core", this.localDataCore);

            // The view is attached only after every object has been bound to it.
            this.Controls.Add(webView);
        }
        public void SetThisImg(Image image)
        {
            this.Core.showcaptureimage(image);
        }
        /// <summary>
        /// The image may arrive from outside the form's thread. BeginInvoke queues the drawing onto
        /// the thread that owns the form and returns without waiting for it. It needs the form's
        /// window handle to exist.
        /// </summary>
        public void Display(Image image)  // 显示指定图像
        {
            Action action = () =>
            {
                this.SetThisImg(image);
            };

            this.BeginInvoke(action);//委托排队
        }
        /// <summary>
        /// Passes the loading flag to Core.LoadDelegate, which unsubscribes from the camera events
        /// while loading is true and resubscribes when it is false.
        /// </summary>
        public void LoadCameraEvent(bool loading)
        {
            this.Core.LoadDelegate(loading);
        }

        /// <summary>
        /// The values go to Core first, and the form then keeps its own copy of the MAC/IP strings
        /// and of four login fields: orgCode, orgName, userCode and employeeName.
        /// </summary>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            Core.setParam(stLoginReturn, strMacAndIp, strMac, strIp);
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            this.m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            this.m_stLoginReturn.orgName = stLoginReturn.orgName;
            this.m_stLoginReturn.userCode = stLoginReturn.userCode;
            this.m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;
        }
    }

    /// <summary>
    /// 维修发放核心逻辑
    /// </summary>
    public class ScanForRepairAndSupplyCore
    {

        /// <summary>
        /// 扫描核心
        /// </summary>
        public CodeReaderCore codeReaderCore;

        /// <summary>
        /// 设备相关（发送摄像头状态）
        /// </summary>
        private readonly DeviceItemsCore _deviceItemsCore;

        /// <summary>
        /// 窗体对象
        /// </summary>
        private readonly Form_ScanForRepairAndSupply form_ScanForRepairAndSupply;

        /// <summary>
        /// web对象
        /// </summary>
        private readonly NorrarelWebView norrarelWebView;

        /// <summary>
        /// 相机
        /// </summary>
        private HKSocket HKSocket;
        /// <summary>
        /// These are set only through setParam and are not read anywhere else in this class.
        /// </summary>
        public string m_strMacAndIp = "";    //本地机器的ip_mac
        public string m_strMac = "";    //本地机器的mac
        public string m_strIp = "";    //本地机器的ip
        private LoginData_Return m_stLoginReturn;

        /// <summary>
        /// This stays true until the first VueLoaded call, so the camera setup and event
        /// subscription run just once per Core instance even if the page loads again.
        /// </summary>
        private bool firstLoadingFlag = true;
        /// <summary>
        /// This records whether the barcode and camera-state handlers are attached. It starts as
        /// true, so LoadDelegate(false) does nothing until a LoadDelegate(true) call has detached
        /// the handlers.
        /// </summary>
        private bool isLoadCameraReceiveEnent = true;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_norrarelWebView"></param>
        /// <param name="form_ScanForRepairAndSupply"></param>
        /// <param name="deviceItemsCore"></param>
        public ScanForRepairAndSupplyCore(NorrarelWebView _norrarelWebView, Form_ScanForRepairAndSupply form_ScanForRepairAndSupply, DeviceItemsCore deviceItemsCore)
        {
            this.norrarelWebView = _norrarelWebView;
            this.form_ScanForRepairAndSupply = form_ScanForRepairAndSupply;
            this._deviceItemsCore = deviceItemsCore;
            // Gets the camera socket through the static GetHKSocket factory.
            this.HKSocket = HKSocket.GetHKSocket();
        }
        #region 公共接口
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="stLoginReturn"></param>
        /// <param name="strMacAndIp"></param>
        /// <param name="strMac"></param>
        /// <param name="strIp"></param>
        /// <returns></returns>
        internal bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // Only these four login fields are copied; other members of the passed login data are
            // not kept.
            this.m_strMacAndIp = strMacAndIp;
            this.m_strMac = strMac;
            this.m_strIp = strIp;
            this.m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            this.m_stLoginReturn.orgName = stLoginReturn.orgName;
            this.m_stLoginReturn.userCode = stLoginReturn.userCode;
            this.m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;
        }

        /// <summary>
        /// 页面加载初始化
        /// </summary>
        public void VueLoaded()
        {
                 
            try
            {
                // The flag is cleared before any work is done. If an exception is thrown partway
                // through, the catch logs it and the setup is not attempted again.
                if (firstLoadingFlag)
                {
                    firstLoadingFlag = false;
                    Camera_State camera_State = new Camera_State();
                    camera_State.cameraState = new Camera_State_Out();
                    camera_State.cameraState.camList = new System.Collections.Generic.List<Camera_State_Body>();
                    var camList = new System.Collections.Generic.List<CamInfo>();
                    // In each branch, CamInfo reads i before the Camera_State_Body increments it,
                    // so both entries for a camera share a number. For example, the first camera
                    // gets "0" in both lists and i becomes 1.
                    int i = 0;
                    foreach (CameraState cs in Camera.CodeReader.GetInstance().WorkingCameras)
                    {
                        //设备发送摄像头状态
                        if (Global.GlobalConfig.MonitorType == 0)
                        {
                            // When MonitorType is 0, the MAC is made by joining the high and low
                            // parts, each written as uppercase hex with no fixed width. For
                            // example, high 0x1A and low 0x2B3C would give "1A2B3C". The model and
                            // name are looked up from the camera pointer.
                            camList.Add(new CamInfo()
                            {
                                camMac = cs.MacHigh.ToString("X") + cs.MacLow.ToString("X"),
                                camMode = CodeReader.GetTheCamera(cs.CameraPtr).chModelName,
                                camName = CodeReader.GetTheCamera(cs.CameraPtr).chUserDefinedName,
                                camNo = i.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0"
                            });
                            camera_State.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = cs.MacHigh.ToString("X") + cs.MacLow.ToString("X"),
                                camNo = (i++).ToString(),
                                camModel = CodeReader.GetTheCamera(cs.CameraPtr).chModelName,
                                camStatus = cs.OK ? "1" : "0"
                            });
                        }
                        else
                        {
                            // In the other branch, only the last 15 characters of CameraKey are
                            // kept. For example, a 20-character key keeps characters 5 through 19,
                            // and a key of 15 characters or fewer is used as it is.
                            camList.Add(new CamInfo()
                            {
                                camMac = cs.CameraKey.Length > 15 ? cs.CameraKey.Substring(cs.CameraKey.Length - 15) : cs.CameraKey,
                                camMode = "",
                                camName = "",
                                camNo = i.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0"
                            });
                            camera_State.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = cs.CameraKey.Length > 15 ? cs.CameraKey.Substring(cs.CameraKey.Length - 15) : cs.CameraKey,
                                camNo = (i++).ToString(),
                                camModel = "",
                                camStatus = cs.OK ? "1" : "0"
                            });
                        }

                    }
                    //接收二维码信息                  
                    Camera.CodeReader.GetInstance().SetOperationType("维修发放").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new CodeReader.ReceiveDataDelegate(InBoundCompareCore_ReceiveDataEvent);
                    // The handlers are attached only here and in LoadDelegate, and both places set
                    // isLoadCameraReceiveEnent, so the handlers are not attached twice.
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent += new CodeReader.CameraStateChangedHandler(this.Form_ScanForRepairAndSupply_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = true;
                    LogHelper.WriteLog("维修发放", "");

                    // The status is pushed only when at least one working camera was listed. With
                    // no cameras, nothing is sent at load, and later updates come only from
                    // CameraStateChangedEvent.
                    if (camera_State.cameraState.camList.Count != 0)
                    {
                        LogHelper.WriteLog("维修发放2", "");
                        this.RefreshState(camera_State);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString(), "");
            }

        }

        /// <summary>
        /// 摄像头拍到条码触发的事件
        /// </summary>
        /// <param name="data"></param>
        private void InBoundCompareCore_ReceiveDataEvent(Camera.Data data)
        {
            LogHelper.WriteLog("收到条码：" + data.CodeInfo, "");
            // The whole Data object is serialized with Newtonsoft.Json, not just CodeInfo. This
            // throws if codeReaderCore has not been assigned.
            this.codeReaderCore.CodeReaderSetPackageDataFunc(JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// 发送摄像头状态到Vue
        /// </summary>
        /// <param name="camera_State"></param>
        /// <returns></returns>
        public bool RefreshState(Camera_State camera_State)
        {
            LogHelper.WriteLog("ScanForDisCard*****receive camerastate", "");
            this.RefreshStateAction(camera_State);
            return true;
        }

        /// <summary>
        /// 获取设备状态
        /// </summary>
        /// <param name="camera_State"></param>
        private void RefreshStateAction(Camera_State camera_State)
        {
            // The device helper turns the camera state into a collection, and the array made from
            // it replaces the device items.
            var aaa = this._deviceItemsCore.RefreshState(camera_State);
            this._deviceItemsCore.SetDeviceItems(aaa.ToArray());
        }

        /// <summary>
        /// 相机状态事件
        /// </summary>
        /// <param name="states"></param>
        private void Form_ScanForRepairAndSupply_CameraStateChangedEvent(System.Collections.Generic.List<CameraState> states)
        {
            // This rebuilds the status list from the states passed in, not from WorkingCameras. It
            // uses the same MAC/CameraKey rules and numbering as VueLoaded but creates no CamInfo
            // entries.
            Camera_State camera_State = new Camera_State();
            camera_State.cameraState = new Camera_State_Out();
            camera_State.cameraState.camList = new System.Collections.Generic.List<Camera_State_Body>();
            int i = 0;
            foreach (CameraState cs in states)
            {
                //设备发送摄像头状态
                if (Global.GlobalConfig.MonitorType == 0)
                {
                    camera_State.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = cs.MacHigh.ToString("X") + cs.MacLow.ToString("X"),
                        camNo = (i++).ToString(),
                        camModel = CodeReader.GetTheCamera(cs.CameraPtr).chModelName,
                        camStatus = cs.OK ? "1" : "0"
                    });
                }
                else
                {
                    camera_State.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = cs.CameraKey.Length > 15 ? cs.CameraKey.Substring(cs.CameraKey.Length - 15) : cs.CameraKey,
                        camNo = (i++).ToString(),
                        camModel = "",
                        camStatus = cs.OK ? "1" : "0"
                    });
                }

            }
            this.RefreshState(camera_State);
        }


        /// <summary>
        /// 发送图片
        /// </summary>
        /// <param name="image"></param>
        public void showcaptureimage(Image image)
        {
            // A failure is logged and then swallowed, so one bad frame does not throw out of the
            // action that Display queued on the form's thread.
            try
            {
                WebUtils.SetNorrarelImage(this.norrarelWebView, image);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("摄像头图片替换到Vue异常:" + ex.ToString(), "");
            }
        }
        /// <summary>
        /// Calls with the same flag repeated do nothing, because of the isLoadCameraReceiveEnent
        /// guard. Removing a new delegate built from the same instance method detaches the handler
        /// that was added earlier. SetOperationType and SetOrg are called again on both the
        /// subscribe and the unsubscribe paths.
        /// </summary>
        public void LoadDelegate(bool loading)
        {
            if (!loading)
            {
                if (!isLoadCameraReceiveEnent)
                {
                    Camera.CodeReader.GetInstance().SetOperationType("维修发放").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new CodeReader.ReceiveDataDelegate(InBoundCompareCore_ReceiveDataEvent);
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent += new CodeReader.CameraStateChangedHandler(this.Form_ScanForRepairAndSupply_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = true;
                }
            }
            else
            {
                if (isLoadCameraReceiveEnent)
                {
                    Camera.CodeReader.GetInstance().SetOperationType("维修发放").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent -= new CodeReader.ReceiveDataDelegate(InBoundCompareCore_ReceiveDataEvent);
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent -= new CodeReader.CameraStateChangedHandler(this.Form_ScanForRepairAndSupply_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = false;
                }
            }
        }
        #endregion
    }
}
