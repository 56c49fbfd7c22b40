/*
 * Runs the back end of the unloading scan screen. When the web page reports that it has loaded,
 * VueLoaded calls Load and then Init. Together they read system and client settings, open a
 * belt-scale serial port when that add-on is configured, fetch package I/O types from the gateway
 * and attach the camera reader's barcode and state handlers while isLoad is still false. Each
 * barcode goes to ReceiveDataEvent, which can weigh the item through GetWeight, check the reading
 * with JudgeWeightLegal and pass a Package_Data record to setPackageData. Camera state changes and
 * a five-minute timer both lead to DeviceStatusEnqueue.
 */
using BizEntity;
using CefSharp;
using common;
using Global;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScanForOutbound_GetOff.Vo;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Timers;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// Only stores its arguments: the shared device item list, the picHandlerNumber delegate
        /// and the web view. Camera and configuration setup waits for VueLoaded.
        /// </summary>
        public ScanForOutboundGetOffCore(DeviceItemsCore deviceItemsCore, Func<string> picHandlerNumber, NorrarelWebView norrarelWebView)
        {
            //界面传过来的集合对象
            _deviceItemsCore = deviceItemsCore;

            _picHandlerNumber = picHandlerNumber;
            _norrarelWebView = norrarelWebView;
        }

        /// <summary>
        /// Static alias for StaticTextAction, so assigning it replaces the action for every
        /// instance, not just this one.
        /// </summary>
        public static Action<string> DisplayCarSign { get => StaticTextAction; set => StaticTextAction = value; }
        /// <summary>
        /// Key of the receive type whose value is 正常, set by InitIoTypes. It stays empty if the
        /// gateway call fails or no such type is returned.
        /// </summary>
        public string NoramlRecvType { get; set; } = "";

        #region WEB界面接收到的事件

        public CallbackDictionary callbackdic = new CallbackDictionary();

        public void VueLoaded()
        {
            // Load must run before Init, and isLoad is set only after both, so the first Load
            // still sees isLoad false and attaches the camera handlers.
            LogHelper.WriteLog("VUE加载完成", "");
            if (!GlobalConfig.DeviceStatusValid)
            {
                SetErrorMsg("非圆通有效相机");
            }
            ////还原绿色锁定状态
            GetIsCarcodeLocked?.ExecuteAsync().ContinueWith((fx) =>
            {
                // The continuation only writes the result to the console. The call is not awaited,
                // so the rest of this method goes on at once.
                Console.WriteLine(fx.Result);
            });
            Load();
            Init();
            // Guarded because DataHistory may not exist yet; clearing it makes a reload start with
            // an empty history.
            if (DataHistory != null)
                DataHistory.Clear();

            if (GlobalConfig.IsBackLine == "1" && GlobalConfig.RequiredWeight == 0)
            {
                //回包线+不需要重量情况下，vue界面不需要称重勾选框
                SetIsNeedWeight?.ExecuteAsync(false);
                LogHelper.WriteLog("回包线+不需要重量情况下，vue界面不需要称重勾选框", "");
            }
            else
            {
                // Outside the back-line case, device type 3 also hides the weight checkbox and
                // every other type shows it. For example, IsBackLine "0" with type 2 shows it.
                if (GlobalConfig.CurrentDeviceType == 3)
                {
                    SetIsNeedWeight?.ExecuteAsync(false);
                }
                else
                {
                    SetIsNeedWeight?.ExecuteAsync(true);
                }
            }
            SetTaskDwsWsPort?.ExecuteAsync();

            // From here on, later Load calls skip attaching the camera handlers again.
            isLoad = true;
            // The flag passed is true only for device types 1 and 6.
            SetCkOverWeightPromotDisable?.ExecuteAsync(GlobalConfig.CurrentDeviceType == 1 || GlobalConfig.CurrentDeviceType == 6);
            // OwnerAction receives this instance and runs on the UI thread.
            this.InvokeByUI(() => OwnerAction?.Invoke(this));

            if (GlobalConfig.MonitorLoginStatus)
                ShowSuccessMsg?.ExecuteAsync("OSD连接成功");
            else
                ShowErrorMsg?.ExecuteAsync("OSD连接失败");
        }
        #endregion

        #region 窗体加载事件

        internal void Init()
        {
            // Fetches the HKSocket instance first, then sets up the voice layer and loads I/O
            // types from the gateway.
            HKSocket = HKSocket.GetHKSocket();
            InitIsNeedVoiceLayer();
            InitIoTypes();
        }
        #endregion

        #region 注册相机回调方法
        private void Form1_CameraStateChangedEvent(List<Camera.CameraState> states)
        {
            // Attached in Load to the reader's state event and also called once directly after
            // attaching. It rebuilds the status list, numbering cameras 0, 1, 2 in list order,
            // updates the device items and then sends a heartbeat.
            LogHelper.CameraWriteLog("CameraStateChangedEvent:" + JsonConvert.SerializeObject(states));
            #region 注册相机
            Camera_State cameraStatus = new Camera_State();
            cameraStatus.cameraState = new Camera_State_Out();
            cameraStatus.cameraState.camList = new List<Camera_State_Body>();
            int i = 0;
            foreach (Camera.CameraState state in states)
            {
                // The MAC text joins the hex of MacHigh and MacLow without padding. For example,
                // 0x1A and 0x2B3C give "1A2B3C".
                cameraStatus.cameraState.camList.Add(new Camera_State_Body()
                {
                    camMac = state.MacHigh.ToString("X") + state.MacLow.ToString("X"),
                    camNo = (i++).ToString(),
                    camModel = Camera.CodeReader.GetTheCamera(state.CameraPtr).chModelName,
                    camStatus = (state.OK) ? "1" : "0",
                });
            }

            var items = _deviceItemsCore.RefreshState(cameraStatus);
            _deviceItemsCore.SetDeviceItems(items.ToArray());
            DeviceStatusEnqueue();
            #endregion

        }

        /// <summary>
        /// 系统配置获取类
        /// </summary>
        private static JObject WeightConfig
        {
            get
            {
                // Reads and parses the file on every access. A missing file gives an empty
                // JObject, while invalid JSON makes JObject.Parse throw.
                if (File.Exists(configPath))
                {
                    return JObject.Parse(File.ReadAllText(configPath));
                }
                else
                {
                    return new JObject();
                }
            }
        }

        #region 称重

        /// <summary>
        /// 称重
        /// </summary>
        /// <returns></returns>
        private double GetWeight(string code, bool isPromotErr = true)
        {
            try
            {
                // Positive readings are cached in itemWeights by code, updating an existing entry
                // or adding a new one. Zero or negative readings are returned but not cached. Any
                // exception returns -2, and the message is shown only when isPromotErr is true.
                var item = itemWeights.FirstOrDefault(f => f.Key == code);
                double weight = SerialPortHelper.Weigh.GetStableWeight(code);
                if (weight > 0)
                {
                    if (item != null)
                    {
                        item.Weight = weight;
                    }
                    else
                    {
                        itemWeights.Add(new ItemWeight { Key = code, Weight = weight });
                    }
                }
                return weight;
            }
            catch (Exception ex)
            {
                if (isPromotErr)
                {
                    SetErrorMsg(ex.Message);
                }

                LogHelper.Error("GetWeight error:" + code, ex);
                return -2;
            }
        }

        /// <summary>
        /// 判断重量合法性
        /// </summary>
        /// <param name="dWeight">重量值</param>
        /// <returns>true:重量合法；false:重量非法</returns>
        private bool JudgeWeightLegal(double dWeight)
        {
            // The scan area is reselected before any check. -2 and -3 fail without a message, -1
            // reports a stability timeout and 0 reports a zero weight. Every other value passes,
            // including other negative numbers.
            SelectScanArea?.ExecuteAsync();

            if (dWeight == -2 || dWeight == -3)
            {
                return false;
            }
            else if (dWeight == -1)
            {
                SetErrorMsg("重量不稳定，读取重量超时");
                return false;
            }
            else if (dWeight == 0)
            {
                SetErrorMsg("当前重量为0");
                return false;
            }
            return true;
        }
        #endregion
        #endregion
        #region 扫描条码后接收通知
        public void ReceiveDataEvent(Camera.Data data)
        {
            // Stored before the background work starts, so it always holds the latest scanned
            // code.
            common.GlobalCommonConfig.currentCode = data.CodeInfo;
            common.LogHelper.WriteLog("收到条码数据：" + common.GlobalCommonConfig.currentCode);
            #region 监听相机扫描后返回
            (new Action(() =>
            {
                // The work runs through Action.BeginInvoke on a pool thread, so the camera
                // callback returns at once. weight stays 0 whenever weighing is skipped.
                double weight = 0;
                // A type 6 device without DwsSendWeight falls through to the normal
                // weigh-if-needed check.
                if (GlobalConfig.CurrentDeviceType == 6 && GlobalConfig.DwsSendWeight)//四段式设备特殊处理，默认为0，不称重
                {
                    LogHelper.WriteLog("取重完成：" + data.CodeInfo + "四段式设备，重量默认为0");
                }
                else
                {
                    if (GetIsNeedWeightValue())
                    {
                        weight = GetWeight(data.CodeInfo);
                        // An illegal weight ends the task here, so no package data is sent for
                        // this scan.
                        if (!JudgeWeightLegal(weight))
                        {
                            return;
                        }
                        SetWeight?.ExecuteAsync(weight);
                    }

                }


                LogHelper.WriteLog("收到条码：" + data.CodeInfo + "重量:" + weight);

                // Dimensions are fixed at "0.00". The weight uses the default double-to-string
                // conversion, so 1.25 becomes "1.25".
                setPackageData(new Package_Data
                {
                    DataType = "2",
                    code = data.CodeInfo,
                    height = "0.00",
                    width = "0.00",
                    length = "0.00",
                    weight = weight + string.Empty,
                    mac = GlobalConfig.LocalMac
                });
            })).BeginInvoke(null, null);
            #endregion
        }
        #endregion


        #region 加载相机列表
        /// <summary>
        /// 加载相机列表
        /// </summary>
        public void Load()
        {
            try
            {
                LogHelper.WriteLog("下车 load");
                // stConfig supplies the add-on mode and the belt-scale port settings used further
                // down.
                SystemConfig stConfig = ToolsSystemConfig.GetConfig(null);

                #region 已知问题 #BUG02 双扫时，显示滚动条造成焦点丢失
                // Device types 2, 5, 6, 7 and 8 turn off automatic next-org lookup and disable the
                // web point field. All other types turn both on.
                if (GlobalConfig.CurrentDeviceType == 2 || GlobalConfig.CurrentDeviceType == 5 || GlobalConfig.CurrentDeviceType == 6 || GlobalConfig.CurrentDeviceType == 7 || GlobalConfig.CurrentDeviceType == 8)//双扫下车逻辑
                {
                    SetIsAutoGetNextOrgCodeValue(false);
                    SetNextWebPointEnable?.ExecuteAsync(false);
                }
                else
                {
                    SetIsAutoGetNextOrgCodeValue(true);
                    SetNextWebPointEnable?.ExecuteAsync(true);
                }
                #endregion

                //页面定时器器
                System.Timers.Timer t = new System.Timers.Timer(300000);//实例化Timer类，设置间隔时间为毫秒(例：5000毫秒=5秒)；   
                // SaveDeviceStatus runs every 300000 ms, that is five minutes, on a timer thread,
                // repeating until the timer is disabled.
                t.Elapsed += new System.Timers.ElapsedEventHandler(SaveDeviceStatus);//到达时间的时候执行事件；   
                t.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；   
                t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；  

                #region 注册相机
                Camera_State cameraStatus = new Camera_State();
                cameraStatus.cameraState = new Camera_State_Out();
                cameraStatus.cameraState.camList = new List<Camera_State_Body>();
                List<NORRAREL.Automation.Model.HttpModel.CamInfo> CamInfoList = new List<CamInfo>();
                int camNo = 0;
                // MAC, model and user-defined name come from the reader's camera object for each
                // working camera.
                foreach (var state in Camera.CodeReader.GetInstance().WorkingCameras)
                {
                    CamInfoList.Add(new CamInfo
                    {
                        camMac = state.MacHigh.ToString("X") + state.MacLow.ToString("X"),
                        camMode = Camera.CodeReader.GetTheCamera(state.CameraPtr).chModelName,
                        camName = Camera.CodeReader.GetTheCamera(state.CameraPtr).chUserDefinedName,
                        camNo = (camNo++).ToString(),
                        camExposure = "",
                        camGain = "0",
                        camFrame = "0",
                        camGamma = "0",
                    });

                    cameraStatus.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = state.MacHigh.ToString("X") + state.MacLow.ToString("X"),
                        camNo = (camNo++).ToString(),
                        camModel = Camera.CodeReader.GetTheCamera(state.CameraPtr).chModelName,
                        camStatus = (state.OK) ? "1" : "0",
                    });
                }

                LogHelper.WriteLog(string.Format("下车注册摄像头个数：{0}", cameraStatus.cameraState.camList.Count));
                // With no working cameras, device items are not refreshed and no camera handlers
                // are attached.
                if (cameraStatus.cameraState.camList.Count != 0)
                {
                    var items = _deviceItemsCore.RefreshState(cameraStatus);
                    _deviceItemsCore.SetDeviceItems(items.ToArray());

                    if (!isLoad)
                    {
                        // The chained calls set the operation type and org name on the reader
                        // before ReceiveDataEvent is subscribed.
                        Camera.CodeReader.GetInstance().SetOperationType("下车").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new Camera.CodeReader.ReceiveDataDelegate(ReceiveDataEvent);
                        LogHelper.WriteLog("下车注册摄像头事件");

                        Camera.CodeReader.GetInstance().CameraStateChangedEvent += new Camera.CodeReader.CameraStateChangedHandler(Form1_CameraStateChangedEvent);
                        isLoadCameraReceiveEnent = true;
                        // Calling the handler directly pushes the current camera status without
                        // waiting for a change event.
                        Form1_CameraStateChangedEvent(Camera.CodeReader.GetInstance().GetCameraStatus().ToList());
                    }
                }
                #endregion

                #region 加载系统配置文件
                nCurrentMode = (int)stConfig.ModeInfo.ModeAdd_Type;//判断当前附加项
                // Read through a second GetConfig call rather than from stConfig.
                nMode = (int)ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type;
                LogHelper.WriteLog(string.Format("nMode：{0}", nMode));
                // This is a static switch, so it turns off the cross-thread check for every
                // control in the process. Background threads can then touch controls without that
                // exception being raised.
                Control.CheckForIllegalCrossThreadCalls = false;
                #endregion
                //焦点设置扫描区域
                SetScanAreaFocus?.ExecuteAsync();
                if (cameraStatus.cameraState.camList.Count != 0)
                {
                    DeviceStatusEnqueue();
                }

                #region 【附加项】
                LogHelper.WriteLog(string.Concat("当前附加项为：", nCurrentMode.ToString()));
                // Only the ControlWeight add-on opens the port, using the configured baud rate, 8
                // data bits, one stop bit and no parity. A non-numeric baud rate or an open
                // failure is only logged, and bIsRollInit is left unchanged.
                if (nCurrentMode == (int)ModeAddType.ControlWeight)//附加项启用皮带秤
                {

                    try
                    {
                        spRoll.PortName = stConfig.ModeInfo.RollWeightCom;
                        string baudRate = stConfig.ModeInfo.RollWeightBaudrate;
                        string dataBits = "8";
                        int m_nBaudRate = Convert.ToInt32(baudRate);
                        int m_nDataBits = Convert.ToInt32(dataBits);
                        spRoll.BaudRate = m_nBaudRate;
                        spRoll.DataBits = m_nDataBits;
                        spRoll.StopBits = StopBits.One;
                        spRoll.Parity = Parity.None;
                        spRoll.Open();
                        if (spRoll.IsOpen)
                        {
                            LogHelper.WriteLog("初始化皮带秤成功！");
                            bIsRollInit = true;
                        }
                        else
                        {
                            LogHelper.WriteLog("初始化皮带秤失败！");
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog("初始化皮带秤失败！" + e);
                    }
                }
                #endregion

                #region 三段码获取系统配置过机模式，最大称重

                // maxWeightForDws is raised to at least 50: "30" becomes "50", an empty value
                // becomes "50.00" and "60" stays. The break after maxWeightForCrossBelt means
                // later keys are not read. A non-numeric value makes double.Parse throw into the
                // outer catch.
                if (GlobalConfig.ClientConfigData.Count > 0)
                {
                    foreach (var v in GlobalConfig.ClientConfigData)
                    {
                        if (v.Key == "through")
                        {
                            isThroughMode = (v.Value == "1" ? true : false);
                        }
                        if (v.Key == "maxWeightForDws")
                        {
                            dwsMaxWeight = string.IsNullOrEmpty(v.Value) ? "50.00" : v.Value;
                            if (double.Parse(dwsMaxWeight) < 50)
                            {
                                dwsMaxWeight = "50";
                            }
                        }
                        if (v.Key == "maxLengthForDws")
                        {
                            dwsMaxLength = string.IsNullOrEmpty(v.Value) ? "170" : v.Value;
                        }
                        if (v.Key == "maxWeightForCrossBelt")
                        {
                            crossMaxWeight = double.Parse(v.Value);
                            LogHelper.WriteLog("三段码网关配置允许交叉带最大重量为：" + crossMaxWeight);
                            break;
                        }
                    }
                }
                else
                {
                    // With no client config, only the two DWS limits get defaults. isThroughMode
                    // and crossMaxWeight keep their previous values.
                    dwsMaxWeight = "50";
                    dwsMaxLength = "170";
                }

                #endregion
            }
            catch (Exception e)
            {
                // The full exception text, including the stack trace, is shown to the user.
                LogHelper.Error("ScanForOutbound_GetOff error", e);
                SetErrorMsg(e.ToString());
            }
        }

        #endregion

        #region 设备状态心跳数据队列，每5分钟插入一次
        /// <summary>
        /// Called from Load, the camera state handler and the timer. It sends the HKSocket
        /// heartbeat first, then reports camera status.
        /// </summary>
        [PerformOriginalImplementation]
        public void DeviceStatusEnqueue()
        {
            HKSocket.DeviceHeartbeat();
            ReportCameraStatus();
        }

        /// <summary>
        /// 定时扫描
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void SaveDeviceStatus(object source, ElapsedEventArgs e)
        {
            //相机不可用时不进行调用
            if (Camera.CodeReader.GetInstance().WorkingCameras.Count == 0)
                return;

            // Runs on the timer thread, not the UI thread.
            DeviceStatusEnqueue();
        }

        #endregion

        #region 设备管棒（加载网关IO接口）
        private void InitIoTypes()
        {
            // Queries the gateway with queryType "7". Any result other than "OK" is only logged,
            // leaving ioTypes, dicIoType and NoramlRecvType unchanged.
            Code_Check_Input codeCheckInput = new Code_Check_Input();
            ioTypes_Return_Data ioTypesFeadBack = new ioTypes_Return_Data();
            string strResult;//请求返回结果
            codeCheckInput.devMac = m_strMac;
            codeCheckInput.devType = "0";
            codeCheckInput.body.queryValue = "";
            codeCheckInput.body.queryType = "7";
            codeCheckInput.body.viewType = "1";
            codeCheckInput.body.extend1 = "";
            codeCheckInput.body.extend2 = "";
            codeCheckInput.body.extend3 = "";
            strResult = myHttpTransport.CheckioTypes(codeCheckInput, ref ioTypesFeadBack);
            if (strResult != "OK")
            {
                //初始化接口
                LogHelper.WriteLog("ScanForOutbound_Getoff " + strResult);
            }
            else
            {
                try
                {
                    // queryNo becomes the volume-weight denominator. Text that is not a number
                    // makes the int.Parse fallback throw, and the catch below logs it.
                    if (!double.TryParse(ioTypesFeadBack.data.queryNo, out m_IntVolumnWeightDenominator))
                        m_IntVolumnWeightDenominator = Convert.ToDouble(int.Parse(ioTypesFeadBack.data.queryNo));


                    if (ioTypesFeadBack.data.busiDataArray != null)
                    {
                        // Types are appended, so repeated calls accumulate entries. A key already
                        // in dicIoType makes Add throw into the catch, and the remaining entries
                        // are not added.
                        ioTypes.AddRange(ioTypesFeadBack.data.busiDataArray);


                        //存储所有的包裹类型
                        var recvTypes = ioTypesFeadBack.data.busiDataArray;
                        // If no type has the value 正常, recvtype is null and reading key throws
                        // into the catch. NoramlRecvType then stays empty and the UI types are not
                        // set.
                        var recvtype = recvTypes.FirstOrDefault(f => f.value == "正常");
                        NoramlRecvType = recvtype.key;
                        SetRecvTypesValue(ioTypesFeadBack.data.busiDataArray, NoramlRecvType);
                        for (int i = 0; i < ioTypesFeadBack.data.busiDataArray.Count; i++)
                        {
                            dicIoType.Add(ioTypesFeadBack.data.busiDataArray[i].key, ioTypesFeadBack.data.busiDataArray[i].value);
                        }
                    }


                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("ScanForOutbound_Getoff double.TryParse crash! " + e);
                }
            }
        }
        #endregion

        #region 获取车签对应待处理件数

        private string GetUnLoadNumber(string strCarCode)
        {
            // Asks the gateway for the pending count of a car code using queryType "15", with the
            // login org code in extend1. It returns "0" whenever the call does not return "OK";
            // otherwise it returns the number text as given.
            string strUnLoadNum = "0";
            GetUnLoadNum_Input _GetUnLoadNum_Input = new GetUnLoadNum_Input();
            _GetUnLoadNum_Input.devMac = m_strMac;
            _GetUnLoadNum_Input.devType = "0";
            _GetUnLoadNum_Input.body = new GetUnLoadNumBody();
            _GetUnLoadNum_Input.body.queryType = "15";
            _GetUnLoadNum_Input.body.queryValue = strCarCode;
            _GetUnLoadNum_Input.body.viewType = "1";
            _GetUnLoadNum_Input.body.extend1 = m_stLoginReturn.orgCode;
            _GetUnLoadNum_Input.body.extend2 = "";
            _GetUnLoadNum_Input.body.extend3 = "";

            GetUnLoadNum_ReturnData _GetUnLoadNum_ReturnData = new GetUnLoadNum_ReturnData();
            string result = myHttpTransport.GetUnLoadNum(_GetUnLoadNum_Input, ref _GetUnLoadNum_ReturnData);
            if (result != "OK")
            {
                LogHelper.WriteLog("调用获取车签件数接口失败" + result);
                return strUnLoadNum;
            }
            else
                strUnLoadNum = _GetUnLoadNum_ReturnData.data.number;

            return strUnLoadNum;
        }
        #endregion
    }
}
