/*
 * Holds the state of a scanning station that combines package acceptance with loading. The
 * constructor reads the scan mode and a cross-belt weight limit from configuration. setParam
 * stores login identity and network identity, and SetConfigData stores the voice-prompt file paths
 * and the scan system type. VueLoaded, which does its work only on its first call, builds a camera
 * state list from the working cameras. It then pushes that list through RefreshState and
 * subscribes this object to the camera data and state-change events.
 */
using BizEntity;
using common;
using MyTcpSocket;
using Camera;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Media;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using LannoZo;
using HttpTransport;
using NORRAREL.Automation.Model.HttpModel;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {
        public static Action<string, double> PassOrder;
        public NorrarelWebView norrarelWebView;

        /// <summary>
        /// Assigned in the constructor from HKSocket.GetHKSocket().
        /// </summary>
        HKSocket HKSocket;
        /// <summary>
        /// Filled field by field in setParam; only org code, org name, user code and user name are
        /// written, and userName is taken from employeeName.
        /// </summary>
        LoginData_Return m_stLoginReturn;

        bool m_bNeedSuppleCode;
        bool m_bNoNesseryMsg;

        public Checek_AcceptPacket_ReturnData stAcceptPacketReturnData;
        /// <summary>
        /// Each voice path stays empty until SetConfigData copies it from the SoundPath argument.
        /// </summary>
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = "";
        /// <summary>
        /// 模式，1为揽件 2为发件 3为揽件加扫描 4为发件扫描
        /// </summary>
        public int nMode;
        /// <summary>
        /// Host form handed to the constructor and stored before anything that can throw.
        /// </summary>
        Form form;
        public ModeType ModeType;
        /// <summary>
        /// 集包失败计数
        /// </summary>
        int nCollectAndGetOnFailCount = 0;

        //集包码备用记录
        int m_nTemp;
        //重量
        double dWholeWeight = 0.00;
        //总件数
        int nTotalScanNum = 0;
        //当前扫描总件数
        int PackageNumInCar = 0;

        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";

        private MyHttpTransport myHttpTransport = new HttpTransport.MyHttpTransport();
        private string m_strSystemType = "";
        //表示该机器的码枪  1是包件  2是集包  3是揽发合一  4是揽件扫描
        private int m_iScanSystem = -1;

        dynamic SCANOBJECT;

        //出站下件队列
        private ConcurrentQueue<CODE_DATA_Accept_Packet> m_OutBound_GetOff_DataList = new ConcurrentQueue<CODE_DATA_Accept_Packet>();

        //记录历史记录
        public BindingList<common.QueueAcceptPacketAndGetOnEntity> DataHistory { get; set; } = new BindingList<common.QueueAcceptPacketAndGetOnEntity>();
        private List<DataHistoryOnForm> dataHistoryOnForms = new List<DataHistoryOnForm>();

        private SoundPlayer soundPlayer = new SoundPlayer();

        /// <summary>
        /// Stays -1 if reading the configuration throws before ModeAdd_Type is read.
        /// </summary>
        public int nCurrentMode = -1;

        /// <summary>
        /// Stays -1 when the client config list is null or has no "maxWeightForCrossBelt" key; for
        /// example a value "30.5" gives 30.5.
        /// </summary>
        public double maxWeightForCrossBelt = -1;

        private string m_strValidState = "";

        private bool bIsRollInit;
        private string currentGeKou = "";
        private string currentDaTouBi = string.Empty;
        private string beforeDestOrgCode = string.Empty;
        bool matchesLinePrefix = true;
        int itemIndex = 1;
        private CallbackDictionary callbackdic = new CallbackDictionary();
        public CodeReaderCore codeReaderCore = new CodeReaderCore();
        SerialPort spRoll = new SerialPort();
        private Camera_State CAMERA_STATE;

        public DeviceItemsCore _deviceItemsCore;
        /// <summary>
        /// Cleared by the first VueLoaded call so later calls do nothing, which keeps the camera
        /// event handlers from being attached twice.
        /// </summary>
        bool firstLoadingFlag = true;
        /// <summary>
        /// Starts true and is set true again once VueLoaded has subscribed to camera events.
        /// </summary>
        bool isLoadCameraReceiveEnent = true;
        bool m_bFirstGet = true;

        public C_ScanForAcceptPacketGetOn(Form _form)
        {
            // Any exception in the constructor is only logged, so the object is still created with
            // whatever fields were set before the failure.
            try
            {
                form = _form;
                //模式
                HKSocket = HKSocket.GetHKSocket();

                SystemConfig stConfig = ToolsSystemConfig.GetConfig(null);
                // ModeAdd_Type goes to nCurrentMode, while Mode_Type on the next line goes to
                // nMode; they are separate settings.
                nCurrentMode = (int)stConfig.ModeInfo.ModeAdd_Type;

                nMode = (int)ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type;
                // Only values above 4 are clamped to 2; for example 7 becomes 2, while 0 or
                // negative values pass unchanged.
                if (nMode > 4)
                {
                    nMode = 2;
                }

                // The loop stops at the first matching key, so later duplicates of the key are
                // ignored.
                List<HttpTransport.DataService.PrintManagementService.ClientConfigModel> listAllConfig = Global.GlobalConfig.ClientConfigData;

                if (listAllConfig != null)
                {
                    foreach (var item in listAllConfig)
                    {
                        if (item.Key == "maxWeightForCrossBelt")
                        {
                            // double.Parse uses the current culture and throws on a non-numeric
                            // value; the catch below logs that and leaves the limit at -1.
                            maxWeightForCrossBelt = double.Parse(item.Value);
                            LogHelper.WriteLog("三段码网关配置允许交叉带最大重量为：" + maxWeightForCrossBelt, "");
                            break;
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("Global.GlobalConfig.***获取重量结束 为null", "");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽发合一异常" + ex.ToString(), "");
            }
        }



        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // Always returns true; the caller cannot detect a missing login value from the result.
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            //发件操作时的机构、员工信息
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.userName = stLoginReturn.employeeName;

            return true;
        }





        /// <summary>
        /// 首次加载参数配置
        /// </summary>
        internal bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Returns true unconditionally once every path is copied and the system type is
            // stored.
            this.strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            this.strOperFailVoice = stSoundPath.strOperFailVoice;

            this.strRouteFailVoice = stSoundPath.strRouteFailVoice;
            this.strWarnVoice = stSoundPath.strWarnVoice;

            this.strPackFillVoice = stSoundPath.strPackFillVoice;
            this.strWantedPackVoice = stSoundPath.strWantedPackVoice;
            this.strPauseVoice = stSoundPath.strPauseVoice;
            this.strStartByDVoice = stSoundPath.strStartByDVoice;

            //层级提示声音
            common.VoiceLayerHelper.SetConfig("1", stSoundPath.strTipVoiceLayer1);
            common.VoiceLayerHelper.SetConfig("2", stSoundPath.strTipVoiceLayer2);
            common.VoiceLayerHelper.SetConfig("3", stSoundPath.strTipVoiceLayer3);
            common.VoiceLayerHelper.SetConfig("4", stSoundPath.strTipVoiceLayer4);
            common.VoiceLayerHelper.SetConfig("5", stSoundPath.strTipVoiceLayer5);
            common.VoiceLayerHelper.SetConfig("6", stSoundPath.strTipVoiceLayer6);
            common.VoiceLayerHelper.SetConfig("7", stSoundPath.strTipVoiceLayer7);
            common.VoiceLayerHelper.SetConfig("8", stSoundPath.strTipVoiceLayer8);
            common.VoiceLayerHelper.SetConfig("9", stSoundPath.strTipVoiceLayer9);
            common.VoiceLayerHelper.SetConfig("10", stSoundPath.strTipVoiceLayer10);

            // Kept in m_iScanSystem; the values follow the meanings given in that field's comment.
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            return true;
        }


        /// <summary>
        /// 首页加载完毕
        /// </summary>
        public void VueLoaded()
        {
            if (this.firstLoadingFlag) 
            {
                // The flag is cleared before the camera work, so if that work throws, later calls
                // still skip it instead of retrying.
                this.firstLoadingFlag = false;

                //加载所有相机

                Camera_State cameraStates = new Camera_State() { cameraState = new Camera_State_Out() { camList = new List<Camera_State_Body>() } };

                List<NORRAREL.Automation.Model.HttpModel.CamInfo> camInfos = new List<NORRAREL.Automation.Model.HttpModel.CamInfo>();
                int number = 0;
                // Both lists get one entry per working camera; the camera model and name are read
                // through CodeReader.GetTheCamera with the camera's pointer.
                foreach (var camera in CodeReader.GetInstance().WorkingCameras)
                {
                    camInfos.Add(new NORRAREL.Automation.Model.HttpModel.CamInfo
                    {
                        camMac = (camera.MacHigh.ToString("X") + camera.MacLow.ToString("X")),
                        camMode = CodeReader.GetTheCamera(camera.CameraPtr).chModelName,
                        camName = CodeReader.GetTheCamera(camera.CameraPtr).chUserDefinedName,
                        camNo = (number++).ToString(),
                        camExposure = "",
                        camGain = "0",
                        camFrame = "0",
                        camGamma = "0"

                    });

                    cameraStates.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = (camera.MacHigh.ToString("X") + camera.MacLow.ToString("X")),
                        camNo = (number++).ToString(),
                        camModel = CodeReader.GetTheCamera(camera.CameraPtr).chModelName,
                        camStatus = camera.OK == true ? "1" : "0"
                    });

                }

                // With no working cameras, nothing is refreshed and no events are subscribed, and
                // because the flag is already cleared, a later call will not try again.
                if (cameraStates.cameraState.camList.Count != 0)
                {
                    RefreshState(cameraStates);
                    // The operation type and the logged-in org name are set before
                    // Form1_ReceiveDataEvent is hooked, so incoming scan data carries them.
                    CodeReader.GetInstance().SetOperationType("揽发合一").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += Form1_ReceiveDataEvent;
                    CodeReader.GetInstance().CameraStateChangedEvent += Form1_CameraStateChangedEvent;
                    isLoadCameraReceiveEnent = true;
                }

            }

        }
    }
}
