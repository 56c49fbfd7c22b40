/*
 * Holds the station's shared settings as static fields behind get/set properties, so every caller
 * reads and writes one copy. The static constructor fills defaults and then calls Init, which
 * reads the local IP, MAC, image paths, station name and in/out flag from the config helpers.
 * Later, InitParam and SetConfigData overwrite these values with login and system data, and the
 * login overload also copies several of them into common.GlobalData. RemoteConfig fetches a JSON
 * config from the server and caches it, SetDriverType maps a pair of mode numbers onto
 * CurrentDeviceType, and IsElroLin caches the result of a one-time process scan.
 */
namespace Global
{
    using common;
    using HttpTransport;
    using HttpTransport.DataService;
    using static HttpTransport.DataService.GetOffDataService;
    using static HttpTransport.DataService.PrintManagementService;
    using DalreNo.TcpClient;
    using Microsoft.CSharp.RuntimeBinder;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading.Tasks;
    using RenreTro.Services.Vo;
    using NORRAREL.Automation.Model.HttpModel;

    /// <summary>
    /// Every member is static. The first access to any member runs the static constructor, so the
    /// defaults and Init have been applied before any value is returned.
    /// </summary>
    [GlobalDataAspect]
    public class GlobalConfig
    {
        private static string _LocalMac;
        /// <summary>
        /// This is a public field rather than a property. The static constructor seeds it with 0
        /// and 1, and callers may replace or change the list directly.
        /// </summary>
        public static List<int> MonitorTypeList;
        private static string _LocalIPv4;
        private static string _LocalMacIPv4;
        private static int _HCNetSDKUserID;
        /// <summary>
        /// This holds IntPtr.Zero until either InitParam overload stores the handle it is given.
        /// </summary>
        private static IntPtr _MelnoNexSDKUserID;
        private static int _HKDeviceSupportCharCount;
        private static int _MonitorType;
        private static int _DeviceMonitorType;
        private static bool _MonitorLoginStatus;
        private static string _MonitorLoginFailReason;
        private static string _CameraFullViewCamSavImgPath;
        private static string _CameraImageSavePath;
        private static string _LoginName;
        private static string _LoginPwd;
        private static string _LoginVision;
        private static bool _IsPhoneNumLogin;
        private static bool _DeviceStatusValid;
        private static bool _StopReceiveData;
        /// <summary>
        /// This starts at -1 in the static constructor and changes only through SetConfigData or
        /// the property setter.
        /// </summary>
        private static int _ScanSystemType;
        private static string _SystemType_GetOff;
        private static string _SystemType_GetOn;
        public static SoundPath SoundInfo;
        /// <summary>
        /// This is a public field. The six-argument InitParam writes into its members one at a time
        /// instead of replacing the whole object.
        /// </summary>
        public static LoginData_Return LoginInfoData;
        private static bool _TsMode;
        private static bool _IsMatchAnJianJi;
        private static bool _IsNorrarelSendSecurityLatticeNo;
        private static bool _IsDoubleCarCodeMode;
        /// <summary>
        /// The static constructor sets this to a comma-separated list of negative codes. It is kept
        /// as a single string, not a parsed list, so readers must split it to test for one code.
        /// </summary>
        public static string InterceptorCode;
        private static WeighSerialConfigModel _WeighConfig;
        private static CameraConfigModel _CameraConfig;
        private static List<ClientConfigModel> _ClientConfigData;
        public static ExceptionLitticeNo ExceptionNo;
        private static IpPort _WcsIpPort;
        private static bool _DwsSendLattice;
        private static bool _DwsSendWeight;
        private static bool _IsCommunicateWithWcsForTcp;
        private static bool _IsNorrarelWcs;
        private static int _CurrentDeviceType;
        private static string _IsBackLine;
        private static string _CompName;
        private static string _InOutFlag;
        private static bool _bIsMonitorConnect;
        private static double _MaxWeight;
        private static double _MaxLength;
        private static string _WcsIP;
        private static string _WcsPort;
        private static string _MonitorHost;
        private static string _MonitorNo;
        private static string _PhysicalDirect;
        private static string _Direct;
        private static int _DeviceAttribute;
        private static int _MatrixLatticeNo;
        private static string _AdapterDevice;
        private static int _RequiredWeight;
        private static int _NeedWeight;
        private static string _CameraCode;
        /// <summary>
        /// This is nullable and has no default in the static constructor, so it reads null until
        /// something assigns it.
        /// </summary>
        private static int? _LatticeOverTime;
        public static string SpecialLitticeNo;
        /// <summary>
        /// This is the cache behind RemoteConfig. It stays null until a fetch returns non-empty
        /// data, and it can be written by the background fetch task as well as by RemoteConfig
        /// itself.
        /// </summary>
        private static dynamic remoteConfig;
        private static bool _IsAllowSpecialShapedSorting;
        private static bool _smallQuickOperationCountUpload;
        private static string _CurrentOrgType;
        private static string _CurrentOrgSubType;
        /// <summary>
        /// This is stored as object but exposed through the dynamic CurrentLatticeScheme property,
        /// so member access on it is resolved at run time.
        /// </summary>
        private static object _CurrentLatticeScheme;
        private static bool _AskAboutOrStop;
        private static IpPort _WcsGatewayIpPort;
        private static MtyProcessConfig _MonitorConfig;
        /// <summary>
        /// A null value means the process check has not run yet; true or false is the cached answer
        /// that IsElroLin returns.
        /// </summary>
        private static bool? _isElroLin;
        private static SaveDeviceBaseDataResponse _CompInfo;

        public static string LocalMac
        {
            get =>
                _LocalMac;
            set =>
                _LocalMac = value;
        }

        public static string LocalIPv4
        {
            get =>
                _LocalIPv4;
            set =>
                _LocalIPv4 = value;
        }

        public static string LocalMacIPv4
        {
            get =>
                _LocalMacIPv4;
            // The setter is private, so within this class only the two InitParam overloads can
            // change this value.
            private set =>
                _LocalMacIPv4 = value;
        }

        public static int HCNetSDKUserID
        {
            get =>
                _HCNetSDKUserID;
            set =>
                _HCNetSDKUserID = value;
        }

        public static int HKDeviceSupportCharCount
        {
            get =>
                _HKDeviceSupportCharCount;
            set =>
                _HKDeviceSupportCharCount = value;
        }

        public static IntPtr MelnoNexSDKUserID
        {
            get =>
                _MelnoNexSDKUserID;
            set =>
                _MelnoNexSDKUserID = value;
        }

        public static int MonitorType
        {
            get =>
                _MonitorType;
            set =>
                _MonitorType = value;
        }

        public static int DeviceMonitorType
        {
            get =>
                _DeviceMonitorType;
            set =>
                _DeviceMonitorType = value;
        }

        public static bool MonitorLoginStatus
        {
            get =>
                _MonitorLoginStatus;
            set =>
                _MonitorLoginStatus = value;
        }

        public static string MonitorLoginFailReason
        {
            get =>
                _MonitorLoginFailReason;
            set =>
                _MonitorLoginFailReason = value;
        }

        public static string CameraFullViewCamSavImgPath
        {
            get =>
                _CameraFullViewCamSavImgPath;
            set =>
                _CameraFullViewCamSavImgPath = value;
        }

        public static string CameraImageSavePath
        {
            get =>
                _CameraImageSavePath;
            set =>
                _CameraImageSavePath = value;
        }

        public static string LoginName
        {
            get =>
                _LoginName;
            set =>
                _LoginName = value;
        }

        public static string LoginPwd
        {
            get =>
                _LoginPwd;
            set =>
                _LoginPwd = value;
        }

        public static string LoginVision
        {
            get =>
                _LoginVision;
            set =>
                _LoginVision = value;
        }

        public static bool IsPhoneNumLogin
        {
            get =>
                _IsPhoneNumLogin;
            set =>
                _IsPhoneNumLogin = value;
        }

        public static bool DeviceStatusValid
        {
            get =>
                _DeviceStatusValid;
            set =>
                _DeviceStatusValid = value;
        }

        public static bool StopReceiveData
        {
            get =>
                _StopReceiveData;
            set =>
                _StopReceiveData = value;
        }

        public static int ScanSystemType
        {
            get =>
                _ScanSystemType;
            set =>
                _ScanSystemType = value;
        }

        public static string SystemType_GetOff
        {
            get =>
                _SystemType_GetOff;
            set =>
                _SystemType_GetOff = value;
        }

        public static string SystemType_GetOn
        {
            get =>
                _SystemType_GetOn;
            set =>
                _SystemType_GetOn = value;
        }

        public static bool TsMode
        {
            get =>
                _TsMode;
            set =>
                _TsMode = value;
        }

        public static bool IsMatchAnJianJi
        {
            get =>
                _IsMatchAnJianJi;
            set =>
                _IsMatchAnJianJi = value;
        }

        public static bool IsNorrarelSendSecurityLatticeNo
        {
            get =>
                _IsNorrarelSendSecurityLatticeNo;
            set =>
                _IsNorrarelSendSecurityLatticeNo = value;
        }

        public static bool IsDoubleCarCodeMode
        {
            get =>
                _IsDoubleCarCodeMode;
            set =>
                _IsDoubleCarCodeMode = value;
        }

        /// <summary>
        /// Stores all four values in one step with no checks, so null or -1 arguments are kept
        /// exactly as passed.
        /// </summary>
        public static void SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType_GetOff, string strSystemType_GetOn)
        {
            SoundInfo = stSoundPath;
            ScanSystemType = iSysType;
            SystemType_GetOff = strSystemType_GetOff;
            SystemType_GetOn = strSystemType_GetOn;
        }

        /// <summary>
        /// Copies the network identity and SDK handles, then the login fields. Most of these values
        /// are mirrored into common.GlobalData so code reading either store sees the same values.
        /// </summary>
        public static void InitParam(string localMac, string localIPv4, string localMacIPV4, int hCNetSDKUserID, IntPtr hMelnoNexSdkUserID, LoginData_Return info)
        {
            LocalMac = localMac;
            common.GlobalData.LocalMac = LocalMac;
            LocalIPv4 = localIPv4;
            common.GlobalData.LocalIPv4 = localIPv4;
            LocalMacIPv4 = localMacIPV4;
            HCNetSDKUserID = hCNetSDKUserID;
            MelnoNexSDKUserID = hMelnoNexSdkUserID;
            LoginInfoData.orgCode = info.orgCode;
            common.GlobalData.orgCode = info.orgCode;
            LoginInfoData.orgName = info.orgName;
            common.GlobalData.orgName = info.orgName;
            LoginInfoData.userCode = info.userCode;
            common.GlobalData.userCode = info.userCode;
            // Both userName and employeeName take info.employeeName, and info.userName is not
            // read. The userName mirrored into common.GlobalData gets no suffix.
            LoginInfoData.userName = info.employeeName;
            common.GlobalData.userName = info.employeeName;
            LoginInfoData.employeeName = info.employeeName;
            // IsPhoneNumLogin must already be set when this runs. LoginInfoData.userName was just
            // reassigned, so its suffix appears once per call.
            // ServiceConfigHelper.CurrentUserInfo.userName is appended to as it stands, so a
            // second call adds the suffix again.
            if (IsPhoneNumLogin)
            {
                LoginInfoData.userName += "_临";
                ServiceConfigHelper.CurrentUserInfo.userName += "_临";
            }
        }

        /// <summary>
        /// This overload updates only the local copies. It touches neither LoginInfoData nor
        /// common.GlobalData, and any values already there stay as they were.
        /// </summary>
        public static void InitParam(string localMac, string localIPv4, string localMacIPV4, int hCNetSDKUserID, IntPtr hMelnoNexSdkUserID)
        {
            LocalMac = localMac;
            LocalIPv4 = localIPv4;
            LocalMacIPv4 = localMacIPV4;
            HCNetSDKUserID = hCNetSDKUserID;
            MelnoNexSDKUserID = hMelnoNexSdkUserID;
        }

        public static void Init()
        {
            try
            {
                LogHelper.WriteLog("global config init", "");
                // The null-conditional chain yields null if the system config or its LocalIP is
                // missing. In that case GetMacAddress on the next line receives null.
                LocalIPv4 = ToolsSystemConfig.GetConfig(null)?.LocalIP?.Address;
                CameraFullViewCamSavImgPath = ToolsSettingDocConfig.GetFullViewCamSavImgPath();
                CameraImageSavePath = ToolsSettingDocConfig.GetImageSavePath();
                // The MAC is looked up from the IP, so it must run after LocalIPv4 is set.
                LocalMac = ToolsLocalInfo.GetMacAddress(LocalIPv4);
                // The operating station's name and in/out flag come from the common config.
                CompName = NorrarelCommonConfig.Default.CompName;
                InOutFlag = NorrarelCommonConfig.Default.InOutFlag;
                // With both cloud mode on and DeviceType equal to 0x12 in the common config, the
                // IP from the common config replaces the system-config IP. The MAC is then looked
                // up again so the two still match.
                if ((NorrarelCommonConfig.Default.Clound && (NorrarelCommonConfig.Default.DeviceType == 0x12)))
                {
                    LogHelper.WriteLog("隧道机云登陆配置", "");
                    LocalIPv4 = NorrarelCommonConfig.Default.LocalIp;
                    LocalMac = ToolsLocalInfo.GetMacAddress(LocalIPv4);
                }
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog("global config init err = " + exception.ToString(), "");
            }
        }

        /// <summary>
        /// Takes the pair as given. Unlike Init, it does not derive the MAC from the IP, and unlike
        /// the login InitParam, it does not update common.GlobalData.
        /// </summary>
        public static void SetIpMac(string ip, string mac)
        {
            LocalIPv4 = ip;
            LocalMac = mac;
        }

        /// <summary>
        /// Applies the defaults first and calls Init last. Init's fields (IP, MAC, paths, CompName,
        /// InOutFlag) do not overlap the defaults, so the order only matters if someone adds one of
        /// them here.
        /// </summary>
        static GlobalConfig()
        {
            HKDeviceSupportCharCount = 0;
            MonitorTypeList = new List<int> { 0, 1 };
            MonitorLoginStatus = false;
            IsPhoneNumLogin = false;
            DeviceStatusValid = true;
            StopReceiveData = false;
            ScanSystemType = -1;
            // The codes are stored verbatim; nothing in this class parses or checks them.
            InterceptorCode = "-1,-3,-4,-5,-6,-7,-8,-9,-10,-101,-102,-103,-104";
            IsMatchAnJianJi = false;
            IsNorrarelSendSecurityLatticeNo = false;
            IsDoubleCarCodeMode = false;
            // This default serial setting stays in use until something assigns a new WeighConfig.
            WeighConfig = new WeighSerialConfigModel { PortName = "COM1", BaudRate = 9600 };
            CameraConfig = new CameraConfigModel();
            ClientConfigData = new List<ClientConfigModel>();
            ExceptionNo = new ExceptionLitticeNo();
            DwsSendLattice = false;
            DwsSendWeight = false;
            IsCommunicateWithWcsForTcp = false;
            IsNorrarelWcs = false;
            CurrentDeviceType = -1;
            IsBackLine = "0";
            MaxWeight = 0.0;
            MaxLength = 0.0;
            // Both weight flags start at 1 rather than 0.
            RequiredWeight = 1;
            NeedWeight = 1;
            IsAllowSpecialShapedSorting = false;
            SpecialLitticeNo = string.Empty;
            smallQuickOperationCountUpload = false;
            AskAboutOrStop = false;
            MonitorConfig = new MtyProcessConfig();
            // Setting this to null forces the first IsElroLin call to scan the process list.
            _isElroLin = null;
            try
            {
                Init();
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog($"GlobalConfig init error：{exception}", "");
            }
        }

        public static WeighSerialConfigModel WeighConfig
        {
            get =>
                _WeighConfig;
            set =>
                _WeighConfig = value;
        }

        public static CameraConfigModel CameraConfig
        {
            get =>
                _CameraConfig;
            set =>
                _CameraConfig = value;
        }

        public static List<ClientConfigModel> ClientConfigData
        {
            get =>
                _ClientConfigData;
            set =>
                _ClientConfigData = value;
        }

        public static IpPort WcsIpPort
        {
            get =>
                _WcsIpPort;
            set =>
                _WcsIpPort = value;
        }

        public static bool DwsSendLattice
        {
            get =>
                _DwsSendLattice;
            set =>
                _DwsSendLattice = value;
        }

        public static bool DwsSendWeight
        {
            get =>
                _DwsSendWeight;
            set =>
                _DwsSendWeight = value;
        }

        public static bool IsCommunicateWithWcsForTcp
        {
            get =>
                _IsCommunicateWithWcsForTcp;
            set =>
                _IsCommunicateWithWcsForTcp = value;
        }

        public static bool IsNorrarelWcs
        {
            get =>
                _IsNorrarelWcs;
            set =>
                _IsNorrarelWcs = value;
        }

        public static int CurrentDeviceType
        {
            get =>
                _CurrentDeviceType;
            set =>
                _CurrentDeviceType = value;
        }

        public static string InOutFlag
        {
            get =>
                _InOutFlag;
            set =>
                _InOutFlag = value;
        }

        public static string CompName
        {
            get =>
                _CompName;
            set =>
                _CompName = value;
        }

        public static bool bIsMonitorConnect
        {
            get =>
                _bIsMonitorConnect;
            set =>
                _bIsMonitorConnect = value;
        }

        public static string IsBackLine
        {
            get =>
                _IsBackLine;
            set =>
                _IsBackLine = value;
        }

        public static double MaxWeight
        {
            get =>
                _MaxWeight;
            set =>
                _MaxWeight = value;
        }

        public static double MaxLength
        {
            get =>
                _MaxLength;
            set =>
                _MaxLength = value;
        }

        public static string WcsIP
        {
            get =>
                _WcsIP;
            set =>
                _WcsIP = value;
        }

        public static string WcsPort
        {
            get =>
                _WcsPort;
            set =>
                _WcsPort = value;
        }

        public static string MonitorHost
        {
            get =>
                _MonitorHost;
            set =>
                _MonitorHost = value;
        }

        public static string MonitorNo
        {
            get =>
                _MonitorNo;
            set =>
                _MonitorNo = value;
        }

        public static string PhysicalDirect
        {
            get =>
                _PhysicalDirect;
            set =>
                _PhysicalDirect = value;
        }

        public static string Direct
        {
            get =>
                _Direct;
            set =>
                _Direct = value;
        }

        public static int DeviceAttribute
        {
            get =>
                _DeviceAttribute;
            set =>
                _DeviceAttribute = value;
        }

        public static int MatrixLatticeNo
        {
            get =>
                _MatrixLatticeNo;
            set =>
                _MatrixLatticeNo = value;
        }

        public static string AdapterDevice
        {
            get =>
                _AdapterDevice;
            set =>
                _AdapterDevice = value;
        }

        public static int RequiredWeight
        {
            get =>
                _RequiredWeight;
            set =>
                _RequiredWeight = value;
        }

        public static int NeedWeight
        {
            get =>
                _NeedWeight;
            set =>
                _NeedWeight = value;
        }

        public static string CameraCode
        {
            get =>
                _CameraCode;
            set =>
                _CameraCode = value;
        }

        /// <summary>
        /// This stays null until assigned, because the static constructor gives it no default.
        /// </summary>
        public static int? LatticeOverTime
        {
            get =>
                _LatticeOverTime;
            set =>
                _LatticeOverTime = value;
        }

        public static bool IsAllowSpecialShapedSorting
        {
            get =>
                _IsAllowSpecialShapedSorting;
            set =>
                _IsAllowSpecialShapedSorting = value;
        }

        /// <summary>
        /// Returns the cached JSON object if there is one. Otherwise it fetches on a worker task
        /// and waits at most one second. A null result means no data has arrived yet, and the next
        /// call tries again.
        /// </summary>
        public static dynamic RemoteConfig()
        {
            if ((remoteConfig == null))
            {
                Func<object> fun = () =>
                    {
                        using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
                        {
                            // The server receives three form fields: an empty configFilter, this
                            // station's LocalIPv4, and the type appconfig.
                            NameValueCollection param = new NameValueCollection();
                            param.Add("configFilter", "");
                            param.Add("ip", LocalIPv4);
                            param.Add("type", "appconfig");
                            try
                            {
                                // The address is rebuilt from the system config's server IP and
                                // port on every fetch. UploadValues sends the fields as a
                                // form-encoded POST, and the reply bytes are decoded as UTF-8.
                                string result = webClient.Encoding.GetString(webClient.UploadValues(("http://" + ToolsSystemConfig.GetConfig(null).ServerConfig.ServerIP + ":" + ToolsSystemConfig.GetConfig(null).ServerConfig.ServerPort + "/Norrarel_BusiGateway/CodeVision/CodeVisionConfig/queryConfig"), param));
                                LogHelper.WriteLog("获取服务端json配置：" + result, "");
                                // The reply is an HttpApiResponse whose Data is itself a JSON
                                // string, so the text is parsed twice: once for the response and
                                // once for Data.
                                HttpApiResponse<string> response = JsonConvert.DeserializeObject<HttpApiResponse<string>>(result);
                                // A null response or empty Data skips the cache and falls through
                                // to return null. Nothing is cached, so the next call retries.
                                if (!string.IsNullOrEmpty(response?.Data))
                                {
                                    // The cache is set inside the task too. A reply that arrives
                                    // after the one-second wait has expired still fills
                                    // remoteConfig for later calls.
                                    remoteConfig = JObject.Parse(response.Data);
                                    return remoteConfig;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Network, HTTP or JSON errors are logged here and end in a null
                                // return, not an exception.
                                LogHelper.Error("RemoteConfig error", ex);
                            }
                            return null;
                        }
                    };
                Task<object> task = Task.Factory.StartNew<object>(() => fun.Invoke());
                // On timeout the task is not cancelled; it keeps running in the background. This
                // call then returns whatever remoteConfig holds, usually null.
                if (task.Wait(TimeSpan.FromSeconds(1.0)))
                {
                    remoteConfig = task.Result;
                }
            }
            return remoteConfig;
        }

        /// <summary>
        /// Maps nMode under nCurrentMode onto CurrentDeviceType. nMode 5 always gives 0x12.
        /// Combinations not listed leave CurrentDeviceType unchanged, which is -1 if it was never
        /// set. Example: SetDriverType(2, 1) yields 8, while SetDriverType(2, 4) changes nothing.
        /// </summary>
        public static void SetDriverType(int nMode, int nCurrentMode)
        {
            if ((nMode == 5))
            {
                CurrentDeviceType = 0x12;
            }
            else
            {
                switch (nCurrentMode)
                { 
                    // Here nMode 6 becomes 15, and any other nMode is copied through as is. For
                    // example, (3, 0) gives 3.
                    case 0:
                        if ((nMode == 6))
                        {
                            CurrentDeviceType = 15;
                        }
                        else
                        {
                            CurrentDeviceType = nMode;
                        }
                        return;

                    // In this case nMode 1 gives 6, 2 gives 8 and 6 gives 0x13.
                    case 1:
                        if ((nMode != 1))
                        {
                            if ((nMode != 2))
                            {
                                if ((nMode != 6))
                                {
                                    // This break exits the switch and leaves CurrentDeviceType
                                    // unchanged.
                                    break;
                                }
                                CurrentDeviceType = 0x13;
                            }
                            else
                            {
                                CurrentDeviceType = 8;
                            }
                        }
                        else
                        {
                            CurrentDeviceType = 6;
                        }
                        return;
                    // In this case nMode 1 gives 5 and 2 gives 7; any other nMode leaves the value
                    // as it was.
                    case 2:
                        if ((nMode != 1))
                        {
                            if ((nMode != 2))
                            {
                                break;
                            }
                            CurrentDeviceType = 7;
                            break;
                        }
                        CurrentDeviceType = 5;
                        break;

                    // In this case nMode 2 gives 0x10 and 6 gives 0x11; any other nMode leaves the
                    // value as it was.
                    case 3:
                        if ((nMode != 2))
                        {
                            if ((nMode != 6))
                            {
                                break;
                            }
                            CurrentDeviceType = 0x11;
                        }
                        else
                        {
                            CurrentDeviceType = 0x10;
                        }
                        break;

                    // Only nMode 1 changes the value here, to 11. An nCurrentMode outside 0 to 4
                    // matches no case and changes nothing.
                    case 4:
                        if ((nMode == 1))
                        {
                            CurrentDeviceType = 11;
                        }
                        break;
                }
            }
        }

        public static bool smallQuickOperationCountUpload
        {
            get =>
                _smallQuickOperationCountUpload;
            set =>
                _smallQuickOperationCountUpload = value;
        }

        public static string CurrentOrgType
        {
            get =>
                _CurrentOrgType;
            set =>
                _CurrentOrgType = value;
        }

        public static string CurrentOrgSubType
        {
            get =>
                _CurrentOrgSubType;
            set =>
                _CurrentOrgSubType = value;
        }

        /// <summary>
        /// The getter returns the object field as dynamic, so callers' member access on it compiles
        /// without checks and can fail at run time with a RuntimeBinderException.
        /// </summary>
        public static dynamic CurrentLatticeScheme
        {
            get =>
                _CurrentLatticeScheme;
            set =>
                _CurrentLatticeScheme = value;
        }

        public static bool AskAboutOrStop
        {
            get =>
                _AskAboutOrStop;
            set =>
                _AskAboutOrStop = value;
        }

        public static IpPort WcsGatewayIpPort
        {
            get =>
                _WcsGatewayIpPort;
            set =>
                _WcsGatewayIpPort = value;
        }

        public static MtyProcessConfig MonitorConfig
        {
            get =>
                _MonitorConfig;
            set =>
                _MonitorConfig = value;
        }

        /// <summary>
        /// The process list is scanned only on the first call. After that the cached answer is
        /// returned even if the process starts or stops later.
        /// </summary>
        public static bool IsElroLin()
        {
            if (_isElroLin.HasValue)
            {
                return _isElroLin.Value;
            }
            _isElroLin = CheckProcess("elrolin");
            return _isElroLin.Value;
        }

        /// <summary>
        /// Returns true at the first running process whose name matches, ignoring case.
        /// </summary>
        public static bool CheckProcess(string stProcessName)
        {
            try
            {
                foreach (Process process in Process.GetProcesses())
                {
                    // Both sides are upper-cased before comparing. ProcessName has no file
                    // extension, so the argument must be given without one.
                    if (process.ProcessName.ToUpper() == stProcessName.ToUpper())
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors while listing or reading processes are logged, and the method then
                // returns false, just as if no process matched.
                LogHelper.WriteLog($"查找{stProcessName}进程异常，函数名【CheckProcess】，异常详情:{exception}", "");
            }
            return false;
        }

        public static SaveDeviceBaseDataResponse CompInfo
        {
            get =>
                _CompInfo;
            set =>
                _CompInfo = value;
        }
    }
}
