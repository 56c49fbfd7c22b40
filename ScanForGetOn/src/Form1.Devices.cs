/*
 * Drives the device side of Form1. On load it reads a mode file to pick a command string and shows
 * or hides the weight and car-code controls according to configuration. It then builds camera
 * state lists from the code reader's working cameras, subscribes to reader events, works out the
 * reported device type from the configured mode pair, and starts two repeating timers. Scanned
 * codes and socket messages are moved onto the UI thread and passed to setPackageData, while error
 * codes, port results and upload states update the status label, a history entry or a sound.
 * Camera status reports are queued for websocket upload, and small setters copy login details,
 * sound paths and the system type into fields the rest of the form reads.
 */
using Camera;
using System;
using System.Data;
using BizEntity;
using System.Linq;
using System.Threading;
using System.Media;
using System.Collections.Generic;
using System.ComponentModel;
using HttpTransport;
using NorrarelControl;
using System.Web.Script.Serialization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Business;
using common;

namespace ScanForGetOn
{
    public partial class Form1 : System.Windows.Forms.Form, ICameraDisplay
    {
        #region 变量
        /// <summary>
        /// Bound list of queue entries, read and replaced through GetQueueEntities and
        /// SetQueueEntities; the setter swaps the whole list reference rather than its items.
        /// </summary>
        BindingList<QueueGetOnEntity> getOnQueue;

        /// <summary>
        /// Cap of 50. It is static and not readonly, so a change made through one instance is seen
        /// by every instance.
        /// </summary>
        private static int MAX_LIST_NUM = 50;

        //上车设备编号
        private string strDeviceID;

        //UDP相关
        private string strOperSuccessVoice;
        /// <summary>
        /// These voice paths, like strOperSuccessVoice above, are filled in by SetSoundPaths and
        /// stay null until it runs.
        /// </summary>
        private string strOperFailVoice;
        private string strRouteFailVoice;
        private string strWarnVoice;
        private string strPackFillVoice;
        private string strWantedPackVoice;
        private string strPauseVoice;
        private string strStartByDVoice;
        private int nHeight;
        private int nWidth;
        private int nLength;
        private double dRealWeight = 0;
        /// <summary>
        /// Defaults of 0 and "1" hold until SetSoundPaths overwrites both.
        /// </summary>
        private int m_iScanSystem = 0;
        private string m_strSystemType = "1";

        private bool m_hasScanScanner = false;
        private bool m_hasScanCodeReader = false;
        private bool m_bALEnabled = false;
        private bool m_bManFeedEnabled = true;
        private string m_strTransType = "200";//运输类型
        private bool m_bNeedCheckTimeOut = false;
        private bool m_bWeightAutoFlag = false;

        private bool m_bWeightAutoFlagHead = false;
        private bool m_bWeightAutoFlagTail = true;
        private int m_iWeightAutoFlagCout = 0;

        private bool m_bScanByKeyBoardFlag = false;

        private bool m_bCheckBagWeight = false;

        /// <summary>
        /// Fixed table of eleven three-letter codes shared by all instances.
        /// </summary>
        private static string[] linePrefixRuleIds = new string[] { "ENT", "LTL", "FLT", "MOT", "OTH", "WAC", "RAL", "TPL", "RAL", "BUS", "TFS" };
        private string strManCode = "00000000000";

        /// <summary>
        /// Static flag written by SetReadingState. While it is true, each code reaching
        /// OnCodeScanned first sends modeCmd through NoticePlcMsg. Because it is static, every
        /// Form1 instance shares it.
        /// </summary>
        private static bool isReadCode = false;
        #endregion


        //重量输入完成后回车响应
        private void txbTempWeight_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        //获取当前是否为自动获取编码
        private static int MissMode = 0;
        /// <summary>
        /// Matches nextOrgCode against five configured org codes in order, and the first match
        /// wins. Four branches build "C108" + the org's configured name + its code + "150000". For
        /// example, name "AB" and code "123" give "C108AB123150000". The Qr branch uses only the
        /// code followed by "031090000000".
        /// </summary>
        public string GetAutoCarCode(string nextOrgCode)
        {
            // Sixteen zeros are returned when nextOrgCode equals none of the five configured
            // codes, including when it is null.
            string carCode = "0000000000000000";
            if (nextOrgCode == Global.GlobalConfig.NextOrgCodeForfh)
            {
                carCode = "C108" + Global.GlobalConfig.nextOrgNameFH + Global.GlobalConfig.nextOrgCodeFH + "150000";
            }
            else if (nextOrgCode == Global.GlobalConfig.NextOrgCodeForsx)
            {
                carCode = "C108" + Global.GlobalConfig.nextOrgNameSX + Global.GlobalConfig.nextOrgCodeSX + "150000";
            }
            else if (nextOrgCode == Global.GlobalConfig.NextOrgCodeForgy)
            {
                carCode = "C108" + Global.GlobalConfig.nextOrgNameGY + Global.GlobalConfig.nextOrgCodeGY + "150000";
            }
            else if (nextOrgCode == Global.GlobalConfig.NextOrgCodeForsh)
            {
                carCode = "C108" + Global.GlobalConfig.nextOrgNameSH + Global.GlobalConfig.nextOrgCodeSH + "150000";
            }

            else if (nextOrgCode == Global.GlobalConfig.NextOrgCodeForQr)
            {

                carCode = "C108" + Global.GlobalConfig.nextOrgCodeQr + "031090000000";
            }
            return carCode;
        }

        //自动编码开启或关闭
        private void cbx_AutoCreateCarCode_CheckedChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Disposes the designer component container only when disposing is true, that is, when
        /// called through Dispose() rather than a finalizer. The base call always runs so the
        /// Form's own cleanup happens.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        /// <summary>
        /// Plain accessor pair over getOnQueue with no checks, so null can be stored.
        /// </summary>
        private void SetQueueEntities(BindingList<QueueGetOnEntity> value)
        {
            getOnQueue = value;
        }

        private BindingList<QueueGetOnEntity> GetQueueEntities()
        {
            return getOnQueue;
        }

        /// <summary>
        /// Has the same effect as isReadCode = IsStart. The early return keeps the two assignments
        /// exclusive.
        /// </summary>
        private static void SetReadingState(bool IsStart)
        {
            if (IsStart)
            {
                isReadCode = true;
                return;
            }
            isReadCode = false;
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // Reads the Mode key of section type from Config\MissMode.ini under the startup
            // folder. An empty or missing value leaves MissMode at 0 and modeCmd untouched. A
            // non-numeric value makes int.Parse throw inside the load handler.
            string strMissMode = new Ini(Application.StartupPath + "\\Config\\MissMode.ini").GetValue("type", "Mode", null);
            if (!string.IsNullOrEmpty(strMissMode))
            {
                MissMode = int.Parse(strMissMode);
                // Only modes 1, 2 and 3 pick a command, and their strings differ only in the third
                // group (00, 01, 02). Any other number keeps whatever modeCmd already held.
                switch (MissMode)
                {
                    case 1:
                        modeCmd = "88 82 00 00 16";
                        break;
                    case 2:
                        modeCmd = "88 82 01 00 16";
                        break;
                    case 3:
                        modeCmd = "88 82 02 00 16";
                        break;
                }
            }

            label10.Hide();
            // InOutFlag "2" shows the weight controls and turns on summing. Any other value hides
            // them and unchecks cbx_IsSumWeight, which makes OnSumWeightTimer return before
            // querying.
            if (Global.GlobalConfig.InOutFlag == "2")
            {
                label29.Show();
                label5.Show();
                txbWeight.Show();
                cbIsCheckBagWeight.Show();
                cbx_IsSumWeight.Checked = true;
            }
            else
            {
                label29.Hide();
                label5.Hide();
                txbWeight.Hide();
                cbIsCheckBagWeight.Hide();
                cbx_IsSumWeight.Checked = false;
            }
            labelPromot.Hide();
            labelPromot2.Hide();
            txbTempWeight.Hide();
            // The box is hidden but still holds "1", so code that reads its text gets 1 rather
            // than an empty string.
            txbTempWeight.Text = "1";
            // The auto car code checkbox is visible only for TRANSFER_CENTER. OnSumWeightTimer
            // repeats this org-type test before regenerating carCode.
            if (Global.GlobalConfig.CurrentOrgType == "TRANSFER_CENTER")
            {
                cbx_AutoCreateCarCode.Show();
            }
            else
            {
                cbx_AutoCreateCarCode.Hide();
            }
            label30.Hide();
            ckNeedWeight.Checked = true;

            // 300000 ms gives a five-minute repeating timer. System.Timers raises Elapsed on a
            // thread-pool thread, not the UI thread.
            System.Timers.Timer deviceStatusTimer = new System.Timers.Timer(300000);
            deviceStatusTimer.Elapsed += new System.Timers.ElapsedEventHandler(SaveDeviceStatus);
            deviceStatusTimer.AutoReset = true;
            deviceStatusTimer.Enabled = true;

            // Disables WinForms cross-thread checks for every control. This is what lets the timer
            // and reader callbacks read and set controls from worker threads without an
            // InvalidOperationException.
            Control.CheckForIllegalCrossThreadCalls = false;
            ckNeedWeight.Checked = true;
            tbx_scanArea.Focus();

            List<CamInfo> lstCamInfo = new List<CamInfo>();
            CodeReader.CameraDisplay = this;
            CameraPicture.SizeMode = PictureBoxSizeMode.StretchImage;
            Camera_State cameraStates = new Camera_State()
            {
                cameraState = new Camera_State_Out()
                {
                    camList = new List<Camera_State_Body>()
                }
            };
            int index = 0;
            // The MAC text is the high and low parts as uppercase hex without padding, so leading
            // zeros of the low part vanish. For example, high 0x1A and low 0x0B2C give "1AB2C".
            foreach (CameraState cameraState in CodeReader.GetInstance().WorkingCameras)
            {
                lstCamInfo.Add(new CamInfo()
                {
                    camMac = $"{cameraState.MacHigh.ToString("X")}{cameraState.MacLow.ToString("X")}",
                    camMode = CodeReader.GetTheCamera(cameraState.CameraPtr).chModelName,
                    camName = CodeReader.GetTheCamera(cameraState.CameraPtr).chUserDefinedName,
                    camNo = index++.ToString(),
                    camExposure = "",
                    camGain = "0",
                    camFrame = "0",
                    camGamma = "0"
                });
                cameraStates.cameraState.camList.Add(new Camera_State_Body()
                {
                    camMac = $"{cameraState.MacHigh.ToString("X")}{cameraState.MacLow.ToString("X")}",
                    camNo = index++.ToString(),
                    camModel = CodeReader.GetTheCamera(cameraState.CameraPtr).chModelName,
                    camStatus = cameraState.OK ? "1" : "0"
                });
            }

            // Reader event subscriptions happen only when at least one working camera was found.
            // With none, this handler wires no reader events and queues no status report.
            if (cameraStates.cameraState.camList.Count != 0)
            {
                deviceStateControl1.RefreshState(cameraStates);
                // SetOperationType and SetOrg are chained, and ReceiveDataEvent is subscribed on
                // the object the chain returns.
                CodeReader.GetInstance().SetOperationType("上车").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += Form1_ReceiveDataEvent;
                CodeReader.GetInstance().CameraStateChangedEvent += Form1_CameraStateChangedEvent;
            }

            // ModeAdd_Type becomes nCurrentMode and Mode_Type becomes nMode. GetConfig is called a
            // second time for the latter.
            SystemConfig systemConfig = ToolsSystemConfig.GetConfig(null);
            nCurrentMode = (int)systemConfig.ModeInfo.ModeAdd_Type;
            nMode = (int)ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type;
            // Any Mode_Type above 4 is clamped to 2.
            if (nMode > 4)
            {
                nMode = 2;
            }
            // Add type 0 copies nMode. Type 1 maps nMode 1 to 6 and 2 to 8. Type 2 maps 1 to 5 and
            // 2 to 7. Every other pair leaves nCurrentDeviceType as it was. For example,
            // ModeAdd_Type 1 with Mode_Type 7 clamps nMode to 2 and yields 8.
            switch (nCurrentMode)
            {
                case 0:
                    nCurrentDeviceType = nMode;
                    break;
                case 1:
                    if (nMode == 1)
                    {
                        nCurrentDeviceType = 6;
                    }
                    else if (nMode == 2)
                    {
                        nCurrentDeviceType = 8;
                    }
                    break;
                case 2:
                    if (nMode == 1)
                    {
                        nCurrentDeviceType = 5;
                    }
                    else if (nMode == 2)
                    {
                        nCurrentDeviceType = 7;
                    }
                    break;
            }

            if (cameraStates.cameraState.camList.Count != 0)
            {
                DeviceStatusEnqueue();
            }
            routeNextOrgCode = GetMode();
            showDataModel.contentType = "ShowData";
            // Sets up the missing-scan controller on the configured COM name and port;
            // OnCodeScanned later sends modeCmd through it.
            CtrlMissingScanForGetOn.MissingScanForGetOn.Init(NorrarelCommonConfig.Default.ComForGetOn, NorrarelCommonConfig.Default.PortForGetOn, "8");
            // 20000 ms repeating timer for the summed weight. Like the status timer, its handler
            // runs off the UI thread.
            timerForSumWeightForCarCode = new System.Timers.Timer(20000);
            timerForSumWeightForCarCode.Elapsed += new System.Timers.ElapsedEventHandler(UpdataSumWeight);
            timerForSumWeightForCarCode.AutoReset = true;
            timerForSumWeightForCarCode.Enabled = true;
        }
        /// <summary>
        /// When a login date is known, differs from today's yyMMdd string, auto car code is checked
        /// and the org is a transfer center, carCode is first rebuilt from the next-web-point text.
        /// It then stops if there is still no car code or summing is off. Otherwise it asks
        /// CheckAgainForPackage with "130" and carCode, and shows any non-empty answer.
        /// </summary>
        private void OnSumWeightTimer(object source, System.Timers.ElapsedEventArgs e)
        {
            if (!string.IsNullOrEmpty(loginDate))
            {
                // Reading cbx_AutoCreateCarCode and tbx_nextWebPoint here happens on a pool
                // thread, which works only because cross-thread checks were turned off on load.
                if (loginDate != DateTime.Now.ToString("yyMMdd") && cbx_AutoCreateCarCode.Checked && Global.GlobalConfig.CurrentOrgType == "TRANSFER_CENTER")
                {
                    carCode = GetAutoCarCode(tbx_nextWebPoint.Text);
                }
            }
            if (string.IsNullOrEmpty(carCode) || !cbx_IsSumWeight.Checked)
            {
                return;
            }
            string sumWeight = CheckAgainForPackage("130", carCode);
            if (!string.IsNullOrEmpty(sumWeight))
            {
                // BeginInvoke posts the label update to the UI thread without making the timer
                // thread wait for it.
                this.BeginInvoke(new Action(() =>
                {
                    label_SumWeight.Text = sumWeight;
                }));
            }
        }
        /// <summary>
        /// Asks the switch service for the routeNextOrgCode value and returns it when respcode is
        /// "000". Any other code, or any exception, is logged and mapped to "0", so the result is
        /// "0" both on failure and when the switch itself holds "0".
        /// </summary>
        private string QueryRouteNextOrgCode()
        {
            try
            {
                BaseRequest<QuerySwitchRequest> request = new BaseRequest<QuerySwitchRequest>();
                request.devMac = m_strMac.Replace(":", "-");//MAC地址
                request.devType = "";

                request.body = new QuerySwitchRequest()
                {
                    queryType = "routeNextOrgCode",
                    queryValue = "",
                    viewType = "",
                    extend1 = "",
                    extend2 = "",
                    extend3 = ""
                };


                HttpFacade httpFacade = new HttpFacade();
                BaseResponse<QuerySwitchResponse> response = httpFacade.QuerySwitch("routeNextOrgCode", m_strMac, "");
                // A null response throws inside the try, so it also ends in the catch and returns
                // "0".
                if (response.respcode != "000")
                {
                    LogHelper.WriteLog($"上车界面:查询黄埔仓模式出现异常,异常code:{response.respcode},异常原因:{response.respMessage}");
                    return "0";
                }
                else
                {
                    //开关已打开
                    return response.data.queryValue;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("上车界面:查询黄埔仓模式出现异常,异常原因:{0}", ex));
                return "0";
            }
        }



        //发送状态的方法。
        private void OnDeviceStatusTimer(object source, System.Timers.ElapsedEventArgs e)
        {
            // With no working cameras nothing is queued, so no empty camera list is reported from
            // this path.
            if (Camera.CodeReader.GetInstance().WorkingCameras.Count == 0)
            { return; }
            DeviceStatusEnqueue();
        }


        /// <summary>
        /// Builds one camera status message and hands it to DeviceStatusInfoEnqueue for later
        /// websocket upload. type is fixed at "1", while devType carries the nCurrentDeviceType
        /// worked out in OnFormLoad.
        /// </summary>
        private void ReportDeviceStatus()
        {
            MyWebSocket.CameraInfoRequest DevStatus = new MyWebSocket.CameraInfoRequest();//发送webscoket消息
            DevStatus.mac = Global.GlobalConfig.LocalMac;
            DevStatus.type = "1";  //(0：分拣、1：上车、2：下车、3：滚筒分拣、4:滚筒上车、 5：半自动分拣、6:半自动上车、 7:半自动下车、8：半自动上车(无ipad)
            List<MyWebSocket.CameraDetailInfo> lstCameraDetailInfo = new List<MyWebSocket.CameraDetailInfo>();
            foreach (Camera.CameraState cameraState in Camera.CodeReader.GetInstance().WorkingCameras)
            {
                // This message uses the opposite status coding from the display lists: a healthy
                // camera is "0" here but "1" in Camera_State_Body.
                lstCameraDetailInfo.Add(new MyWebSocket.CameraDetailInfo()
                {
                    camMac = $"{cameraState.MacHigh.ToString("X")}{cameraState.MacLow.ToString("X")}",
                    camErrCode = "",
                    camStatus = cameraState.OK ? "0" : "1"
                });
            }
            // No arm devices are collected, so armList always goes out empty.
            List<MyWebSocket.ArmDetailInfo> lstArmDetailInfo = new List<MyWebSocket.ArmDetailInfo>();

            // curTime turns .NET ticks into milliseconds since the Unix epoch in UTC: it subtracts
            // the epoch's tick count, then divides by 10000 ticks per millisecond.
            DevStatus.body = new MyWebSocket.CameraInfo()
            {
                compMac = Global.GlobalConfig.LocalMac,
                devType = nCurrentDeviceType.ToString(),//(0：分拣、1：上车、2：下车、3：滚筒分拣、4:滚筒上车、 5：半自动分拣、6:半自动上车、 7:半自动下车、8：半自动上车(无ipad)
                curTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000,
                extend1 = "",
                extend2 = "",
                extend3 = "",
                camList = lstCameraDetailInfo,
                armList = lstArmDetailInfo
            };

            MyWebSocket.DeviceMonitorDataUpload.DeviceStatusInfoEnqueue(DevStatus);
        }

        /// <summary>
        /// Rebuilds the display list from the given states and refreshes the status control, then
        /// queues an upload report. Cameras are numbered 0, 1, 2 in list order.
        /// </summary>
        void RefreshCameraStates(List<CameraState> states)
        {
            Camera_State Camera = new Camera_State();
            Camera.cameraState = new Camera_State_Out();
            Camera.cameraState.camList = new List<Camera_State_Body>();
            int index = 0;
            foreach (CameraState state in states)
            {
                Camera.cameraState.camList.Add(new Camera_State_Body()
                {
                    camMac = $"{state.MacHigh.ToString("X")}{state.MacLow.ToString("X")}",
                    camNo = index++.ToString(),
                    camModel = CodeReader.GetTheCamera(state.CameraPtr).chModelName,
                    camStatus = state.OK ? "1" : "0"
                });
            }
            deviceStateControl1.RefreshState(Camera);
            DeviceStatusEnqueue();
        }

        //根据重量返回错误
        private double ReadStableWeight(string code)
        {
            // Returns the scale's stable weight for the code. Any exception is shown on the status
            // label, logged and turned into -2. IsWeightValid then rejects -2 without overwriting
            // that message.
            try
            {
                return SerialPortHelper.Weigh.GetStableWeight(code);
            }
            catch (Exception ex)
            {
                label_scanReturnError.Text = ex.Message;
                LogHelper.Error("GetWeight error:" + code, ex);
                return -2;
            }
        }
        //是否继续扫描下去
        private bool IsWeightValid(double dWeight)
        {
            // Selecting the scan box text first means the next scan replaces it, whether or not
            // the weight passes.
            tbx_scanArea.SelectAll();

            // The sentinels are compared exactly: -2 means an error was already shown, -1 a serial
            // read failure and 0 no weight. Any other value returns true.
            if (dWeight == -2)
            {
                return false;
            }

            if (dWeight == -1)
            {
                label_scanReturnError.Text = "读串口数据异常";
                return false;
            }

            if (dWeight == 0)
            {
                label_scanReturnError.Text = "当前重量为0";
                return false;
            }
            return true;
        }

        //发送单号数据
        private void OnCodeScanned(Camera.Data data)
        {
            // Marshals onto the UI thread. When reading is active, modeCmd is sent first, then the
            // code goes to setPackageData as DataType "2" with all dimensions "0.00".
            this.BeginInvoke(new Action(() =>
            {
                if (isReadCode)
                {
                    CtrlMissingScanForGetOn.MissingScanForGetOn.NoticePlcMsg(modeCmd);
                }
                setPackageData(new Package_DataByQueueGetOn
                {
                    DataType = "2",
                    code = data.CodeInfo,
                    height = "0.00",
                    width = "0.00",
                    length = "0.00",
                    mac = Global.GlobalConfig.LocalMac
                });
            }));
        }
        /// <summary>
        /// Logs every message, then uses Invoke, which blocks the receiving thread until the UI
        /// thread has handled it. Types not listed fall through the switch with no effect.
        /// </summary>
        private void OnReceiveData(object sender, MyTcpSocket.ReceiveDataEventArgs receiveDataEventArgs)
        {
            LogHelper.WriteLog("ScanGetOff_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType.ToString() + " JsonData=" + receiveDataEventArgs.JsonData, "");
            this.Invoke(new Action(() =>
            {
                switch (receiveDataEventArgs.ReceiveDataType)
                {
                    case ReceiveDataType.UPDATE_CAMERA_STATE://海康相机接新功能
                        //收到到海康的状态丢失的提示信息
                        #region
                        SetCameraState(receiveDataEventArgs.JsonData.ToString());
                        #endregion
                        break;
                    case ReceiveDataType.SEND_INFOMATION://海康上车相接受到的信息
                        #region
                        // Socket package data is deserialized into the same
                        // Package_DataByQueueGetOn type that OnCodeScanned builds, so both paths
                        // end in setPackageData.
                        setPackageData(new JavaScriptSerializer().Deserialize<Package_DataByQueueGetOn>(receiveDataEventArgs.JsonData.ToString()));
                        #endregion
                        break;
                    case ReceiveDataType.CODE_CHECK:
                        SetCodeCheck(new JavaScriptSerializer().Deserialize<CodeCheck_Data>(receiveDataEventArgs.JsonData.ToString()));
                        break;
                    case ReceiveDataType.ERROR_CODE:
                        SetErrorCode(new JavaScriptSerializer().Deserialize<ErrorCode_Data>(receiveDataEventArgs.JsonData.ToString()));
                        break;
                    // These three error kinds are received and logged above but otherwise ignored.
                    case ReceiveDataType.ERROR_INFO:
                    case ReceiveDataType.ERROR_INFO_CAMERA:
                    case ReceiveDataType.ERROR_INFO_AMS:
                        break;
                    case ReceiveDataType.ERROR_INFO_DES_LIMIT:
                        SetErrorInfo(new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(receiveDataEventArgs.JsonData.ToString()));
                        break;
                }
            }));
        }

        //主要是根据扫描单号数据进行
        private bool ShowErrorCodeMessage(ErrorCode_Data IntErrorCode)
        {
            // Returns false and leaves the UI untouched when m_bNoNesseryMsg is set. Otherwise it
            // returns true after refocusing the scan box.
            if (m_bNoNesseryMsg)
            {
                return false;
            }
            // errorCode must be numeric text, because int.Parse throws otherwise. A number with no
            // matching case leaves the label as it was.
            switch ((ErrorCode)(int.Parse(IntErrorCode.errorCode)))
            {
                case ErrorCode.NEED_RECODE:
                    label_scanReturnError.Text = "需要补码";
                    // NEED_RECODE sets m_bNeedSuppleCode, and only FILL_PACK clears it again here.
                    m_bNeedSuppleCode = true;
                    break;
                case ErrorCode.MANY_CODE://多条码
                    label_scanReturnError.Text = "多条码";
                    break;
                case ErrorCode.NO_WEIGHT://无重量
                    label_scanReturnError.Text = "无重量";
                    break;
                case ErrorCode.OVER_WEIGHT://超重
                    label_scanReturnError.Text = "超重";
                    break;
                case ErrorCode.NO_VOLUME://无体积
                    label_scanReturnError.Text = "无体积";
                    break;
                case ErrorCode.OVER_LENGTH://超长
                    label_scanReturnError.Text = "体积超长";
                    break;
                case ErrorCode.OVER_TIME://超时
                    label_scanReturnError.Text = "超时，包裹不准入";
                    break;
                case ErrorCode.INTERRUPT_JF://截分
                    label_scanReturnError.Text = "";
                    break;
                case ErrorCode.FILL_PACK://称重体积补单
                    label_scanReturnError.Text = "";
                    m_bNeedSuppleCode = false;
                    break;
            }


            tbx_scanArea.Focus();
            tbx_scanArea.SelectAll();
            return true;
        }

        //错误命令
        private void OnHardwareErrorInfo(ErrorInfo_Data stErrorInfo)
        {
            // Logs the whole error object as JSON, then shows only its ErrorString.
            LogHelper.WriteLog("ScanGetOff_HKDeviceErrorInfo: " + new JavaScriptSerializer().Serialize(stErrorInfo), "");
            label_scanReturnError.Text = stErrorInfo.ErrorString;
        }

        //websocket的返回状态
        private void UpdateUploadState(MyWebSocket.Return_Data_Websocket stReturnData)
        {
            // Only the first history entry with a matching waybill number is updated. If none
            // matches, the message is dropped.
            QueueGetOnEntity _QueueGetOnEntity = DataHistory.FirstOrDefault(x => x.code == stReturnData.wayBillNo);
            if (_QueueGetOnEntity != null)
            {
                _QueueGetOnEntity.UploadStateName = stReturnData.message;
            }
        }

        private void HandlePortReturn(MyWebSocket.Return_Port_Websocket stReturnData)
        {
            // Acts only on latticeNo 0, meaning no slot was assigned, and only while the label
            // shows a success text or is empty, so an earlier error message is not overwritten.
            if (stReturnData.data.latticeNo == 0)
            {
                if (label_scanReturnError.Text == "操作成功" || label_scanReturnError.Text == "" || label_scanReturnError.Text == "请求成功")
                {
                    soundPlayer.SoundLocation = strOperSuccessVoice;
                    // "-1" switches both the label and the sound to the wanted-package voice. "-2"
                    // and "-3" change only the label and keep the success sound. Any other value
                    // is shown after the no-slot text.
                    if (stReturnData.data.daTouBi == "-1")
                    {
                        label_scanReturnError.Text = "通缉件:" + stReturnData.data.wayBillNo;
                        soundPlayer.SoundLocation = strWantedPackVoice;
                    }
                    else if (stReturnData.data.daTouBi == "-2")
                    {
                        label_scanReturnError.Text = "退回件:" + stReturnData.data.wayBillNo;
                    }
                    else if (stReturnData.data.daTouBi == "-3")
                    {
                        label_scanReturnError.Text = "目的网点禁止派件:" + stReturnData.data.wayBillNo;
                    }
                    else
                    {
                        label_scanReturnError.Text = "无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo;
                    }
                    // SoundPlayer.Load reads the file synchronously and throws if it cannot be
                    // loaded. Play then plays it without blocking, and the catch reports the
                    // failure on the label.
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        label_scanReturnError.Text = "失败提示音不存在";
                    }
                }
                return;
            }
        }

        //设置排序
        private void ShowRankInfo(RankInfo rankInfo)
        {
            // Logs the rank as JSON before passing the same object to the operation info control.
            string strRank = new JavaScriptSerializer().Serialize(rankInfo);
            LogHelper.WriteLog("ScanGetOff_SetRank: GetRnakInfo " + strRank, "");
            operationInfoControl1.SetRank(rankInfo);
        }

        private void LoadIoTypes()
        {
            // Queries the io types with queryType "7" and viewType "1"; CheckioTypes signals
            // success by returning "OK".
            MyHttpTransport MyWebApi = new MyHttpTransport();
            Code_Check_Input inputPara = new Code_Check_Input();
            ioTypes_Return_Data outputRes = new ioTypes_Return_Data();
            inputPara.devMac = m_strMac;
            inputPara.devType = "0";
            inputPara.body.queryValue = "";
            inputPara.body.queryType = "7";
            inputPara.body.viewType = "1";
            inputPara.body.extend1 = "";
            inputPara.body.extend2 = "";
            inputPara.body.extend3 = "";

            string strMessage = MyWebApi.CheckioTypes(inputPara, ref outputRes);
            if (strMessage != "OK")
            {
                LogHelper.WriteLog("ScanForGetOn:" + strMessage);
            }
            else
            {
                if (outputRes.data.busiDataArray != null)
                {
                    for (int i = 0; i < outputRes.data.busiDataArray.Count; i++)
                    {
                        // Each call appends to the combo box without clearing it first. A repeated
                        // value is added to the combo again, but the dictionary keeps the key that
                        // came with its first occurrence.
                        cbx_recvType.Items.Add(outputRes.data.busiDataArray[i].value);
                        if (!dicIoTypeForGetOn.ContainsKey(outputRes.data.busiDataArray[i].value))
                        {
                            dicIoTypeForGetOn.Add(outputRes.data.busiDataArray[i].value, outputRes.data.busiDataArray[i].key);
                        }
                    }
                }
            }

            // The default "正常" is set whenever any item exists, including items left from earlier
            // calls.
            if (cbx_recvType.Items.Count > 0)
            {
                cbx_recvType.Text = "正常";
            }
        }

        /// <summary>
        /// Hides the three edit buttons and stamps TimeNow with the current time.
        /// </summary>
        private void HideEditButtons()
        {
            button_Modify.Hide();
            button_Save.Hide();
            button_Cancel.Hide();
            TimeNow = DateTime.Now;
        }

        //读取登录信息
        private bool SetLoginInfo(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp, int m_lUserID)
        {
            // Copies four fields into the existing m_stLoginReturn instead of keeping the passed
            // object. Later changes to stLoginReturn are therefore not seen, and m_stLoginReturn
            // must already exist. Always returns true.
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            m_locallUserID = m_lUserID;
            return true;
        }

        //读取UDP播报路径
        private bool SetSoundPaths(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Stores the eight voice paths; HandlePortReturn plays strOperSuccessVoice and
            // strWantedPackVoice. Always returns true.
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;

            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            return true;
        }

        /// <summary>
        /// Maps each io type's display value to its key. LoadIoTypes fills it and keeps the first
        /// key for a repeated value.
        /// </summary>
        Dictionary<string, string> dicIoTypeForGetOn = new Dictionary<string, string>();
    }
}
