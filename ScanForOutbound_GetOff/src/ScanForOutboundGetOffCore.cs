/*
 * Holds the shared state and the JavaScript callback accessors for the page that runs the outbound
 * get-off scan; this partial class derives from WebCore. Each callback property passes its own
 * name as a string literal to GetJavascriptCallback on every read and returns the result. The
 * fields hold scan modes, counters, voice prompts, intercept records, device and socket handles,
 * and timing values for the other parts of the class. Several members are static, so every
 * instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BizEntity;
using CefSharp;
using common;
using HttpTransport;
using log4net;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using SerialPortHelper;
using ScanForOutbound_GetOff.Vo;
using WebSocketSharp.Server;
using System.Text.RegularExpressions;
using NORRAREL.Automation.Business;
using LannoZo;
using PostSharp.Aspects;
using CommonUserControl;
using NorrarelControl;
using WebSocketSharp;
using System.Media;

// 此类用于接收WEB端调用C#方法，具体解析在WEB端查看
namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// C #回调Web端的方法，设置上方提示条的警示消息
        /// </summary>
        private IJavascriptCallback SetErrorMessage
        {
            // The string literal, not the property name, is the key passed to
            // GetJavascriptCallback, so renaming the property leaves the lookup key unchanged; the
            // same holds for every accessor below.
            get { return GetJavascriptCallback("SetErrorMessage"); }
        }

        /// <summary>
        /// This is a public delegate field with no initializer, so it is null until some caller
        /// assigns it, and invoking it before then throws NullReferenceException.
        /// </summary>
        public Action<string> SetErrorMsgAction;
        /// <summary>
        /// C #回调Web端的方法，显示警示消息
        /// </summary>
        private IJavascriptCallback ShowErrorMsg
        {
            get { return GetJavascriptCallback("ShowErrorMsg"); }
        }
        /// <summary>
        /// C #回调Web端的方法，显示成功消息
        /// </summary>
        private IJavascriptCallback ShowSuccessMsg
        {
            get { return GetJavascriptCallback("ShowSuccessMsg"); }
        }

        /// <summary>
        /// C #回调Web端的聚焦建，使其聚焦在输入焦点上
        /// </summary>
        private IJavascriptCallback setFocus
        {
            // Unlike the other keys, this one starts with a lowercase letter, and it is passed
            // exactly as written.
            get { return GetJavascriptCallback("setFocus"); }
        }

        /// <summary>
        /// C #回调Web端的设置扫描区域的错误，使该区域红色背景，并显示错误信息
        /// </summary>
        private IJavascriptCallback SetScanAreaTextError
        {
            get { return GetJavascriptCallback("SetScanAreaTextError"); }
        }

        /// <summary>
        /// C #回调Web端的方法，设置整件与组包扫描区域的选中状态
        /// </summary>
        private IJavascriptCallback SelectScanArea
        {
            get { return GetJavascriptCallback("SelectScanArea"); }
        }

        /// <summary>
        /// C #回调Web端的方法
        /// </summary>
        private IJavascriptCallback SetScanAreaText
        {
            get { return GetJavascriptCallback("SetScanAreaText"); }
        }

        /// <summary>
        /// C #回调Web端的方法，选中输入焦点
        /// </summary>
        private IJavascriptCallback SetScanAreaFocus
        {
            get { return GetJavascriptCallback("SetScanAreaFocus"); }
        }

        /// <summary>
        /// This accessor and the ones after it have no summary, but each follows the same pattern
        /// of looking up the callback whose name matches the property.
        /// </summary>
        private IJavascriptCallback SetWeight
        {
            get { return GetJavascriptCallback("SetWeight"); }
        }

        private IJavascriptCallback SetDwsCurrentCode
        {
            get { return GetJavascriptCallback("SetDwsCurrentCode"); }
        }

        private IJavascriptCallback SetTaskWsPort
        {
            get { return GetJavascriptCallback("SetTaskWsPort"); }
        }

        private IJavascriptCallback SetTaskDwsWsPort
        {
            get { return GetJavascriptCallback("SetTaskDwsWsPort"); }
        }

        private IJavascriptCallback SetCkOverWeightPromotDisable
        {
            get { return GetJavascriptCallback("SetCkOverWeightPromotDisable"); }
        }

        private IJavascriptCallback SetInputLWHDisable
        {
            get { return GetJavascriptCallback("SetInputLWHDisable"); }
        }

        private IJavascriptCallback SetInputLWH
        {
            get { return GetJavascriptCallback("SetInputLWH"); }
        }

        private IJavascriptCallback SetClearData
        {
            get { return GetJavascriptCallback("SetClearData"); }
        }

        private IJavascriptCallback SetOperationArea
        {
            get { return GetJavascriptCallback("SetOperationArea"); }
        }

        private IJavascriptCallback SetPacketCode
        {
            get { return GetJavascriptCallback("SetPacketCode"); }
        }

        private IJavascriptCallback SetNextWebPoint
        {
            get { return GetJavascriptCallback("SetNextWebPoint"); }
        }

        private IJavascriptCallback SetRecvType
        {
            get { return GetJavascriptCallback("SetRecvType"); }
        }

        private IJavascriptCallback SetRecvTypes
        {
            get { return GetJavascriptCallback("SetRecvTypes"); }
        }

        private IJavascriptCallback SetCarSignNum
        {
            get { return GetJavascriptCallback("SetCarSignNum"); }
        }

        private IJavascriptCallback SetNextWebPointName
        {
            get { return GetJavascriptCallback("SetNextWebPointName"); }
        }
        private IJavascriptCallback SummaryClose
        {
            get { return GetJavascriptCallback("SummaryClose"); }
        }

        private IJavascriptCallback InsertDataToListFun
        {
            get { return GetJavascriptCallback("InsertDataToListFun"); }
        }

        private IJavascriptCallback SaveClickFunCallback
        {
            get { return GetJavascriptCallback("SaveClickFunCallback"); }
        }

        private IJavascriptCallback SetNextWebPointEnable
        {
            get { return GetJavascriptCallback("SetNextWebPointEnable"); }
        }

        private IJavascriptCallback SelectEntity
        {
            get { return GetJavascriptCallback("SelectEntity"); }
        }

        private IJavascriptCallback SetTableWLH
        {
            get { return GetJavascriptCallback("SetTableWLH"); }
        }

        private IJavascriptCallback InsertDetailDataToList
        {
            get { return GetJavascriptCallback("InsertDetailDataToList"); }
        }

        private IJavascriptCallback SetIsAutoGetNextOrgCode
        {
            get { return GetJavascriptCallback("SetIsAutoGetNextOrgCode"); }
        }

        /// <summary>
        /// Being a bool field with no initializer, it starts as false.
        /// </summary>
        private bool autoCreateCarCodeState;

        private OnCodeGetReqVo currentForm;

        /// <summary>
        /// Per its comment, it holds the MAC part followed by the IP part, which are also kept
        /// apart in the two fields below.
        /// </summary>
        private string m_strMacAndIp;	// 本机Mac地址+本机IP地址
        private string m_strMac;	// 本机Mac地址-前半段
        private string m_strIp;		// 本机IP地址-后半段

        /// <summary>
        /// Starts at 0 for each new instance.
        /// </summary>
        private int nTotalScanNum;

        // 成功，失败语音，路由信息获取失败语音
        private string strOperSuccessVoice;
        /// <summary>
        /// These voice prompt fields start as null and hold no value until assigned.
        /// </summary>
        private string strOperFailVoice;
        private string strRouteFailVoice;
        private string strWarnVoice;
        private string strPackFillVoice; // 包信息维护提示语音
        private string strWantedPackVoice; // 通辑包提示语音
        private string strPauseVoice; // 停止交接提示音
        private string strStartByDVoice; // 破包交接开工提示音

        private string strExceptionCode;

        /// <summary>
        /// 0 means normal, above 0 over-limit, below 0 lost-package, and above 999 on-site
        /// maintenance. Since any value above 999 is also above 0, a check for the maintenance case
        /// has to come before the plain over-limit test; for example, 1000 passes both nMode &gt; 0
        /// and nMode &gt; 999.
        /// </summary>
        private int nMode;			// 0正常模式 大于0超限模式；小于0为丢包模式；大于999为现场人员维护(抽检但不用填写大货包信息) 
        /// <summary>
        /// Uses the same sign encoding as nMode, without the above-999 case.
        /// </summary>
        private int nCurrentMode;   // 当前进入的模式 0正常模式 大于0超限模式；小于0为丢包模式

        private int m_nTemp;
        /// <summary>
        /// Per its comment, this counts packages by entered weight to decide when to warn about an
        /// overlong work session.
        /// </summary>
        private int PackageNumInCar; // 扫描包裹件数计数（按录入重量计数）用于判 断是否工作超长提醒 的使用

        private double dWholeWeight; // 整车重量


        /// <summary>
        /// This is a double, and it defaults to 0. Dividing a double by 0 yields Infinity or NaN
        /// instead of throwing, so a volume weight computed before it is set comes out as one of
        /// those values.
        /// </summary>
        double m_IntVolumnWeightDenominator;			// 体积重量约数


        #region 变量

        private int m_locallUserID;		// 用户ID
        private string m_strSystemType;
        /// <summary>
        /// Values 0 to 4 select normal, query, arrival with strict mode interception, standalone
        /// interception, and last-mile delivery without mode interception.
        /// </summary>
        private int m_iScanSystem;      // 0:正常主件操作；1:查询扫描操作；2：到件扫描操作(严格必须，模式拦截)；3：单独拦截扫描操作;4:落地配扫描操作（无模式拦截）

        /// <summary>
        /// This is the only bool field in this part initialized to true, so the first scan after
        /// construction is treated as the first piece.
        /// </summary>
        private bool m_bFirstGet = true; // 第一件
        private bool m_bNoNesseryMsg; //无件码模式
        private bool m_bNeedSuppleCode; //补登件号

        /// <summary>
        /// The current chute, destination code and routing mark are kept as three separate strings.
        /// </summary>
        private string currentGeKou;   //当前格口
        private string currentDestOrgCode;  //当前目的地编码
        private string currentDaTouBi; //当前大头笔

        private string latticeOrgCode; // 获取到的大头笔中的格口目的地

        private string empCode;        //员工工号

        // 拉包扫描判断语音常量
        // 校验结果类型： 正常件
        private string m_strValidState; // 正常段
        // 校验结果类型： 未发件
        private string m_strCtlState; // 0 正常包 1 控制包 2 包秤包

        /// <summary>
        /// Per its comment, it counts unpack-only failures caused by the network so that repeated
        /// failures can trigger a prompt to the operator.
        /// </summary>
        private int nDebusOnlyFailCount;// 仅拆包扫描失败计数（网络原因导致失败）用于判断是否连续2次提示阿姨，网点账户系统反馈需要做拆包操作

        // 异常处理状态
        private bool isExceptionStatus; // 默认非异常状态 

        private bool cameraPictureBigger;

        /// <summary>
        /// Public and static, so one value is shared by every instance and can be changed from
        /// outside the class.
        /// </summary>
        public static bool isThroughMode;

        /// <summary>
        /// This is a relative path, not an absolute one.
        /// </summary>
        private const string configPath = "config/config.json";

        #endregion

        /// <summary>
        /// 是否打印总件数
        /// </summary>
        public bool isMuchCode;

        /// <summary>
        /// Matches the literal uppercase "BAG" followed by one or more word characters, with
        /// nothing before or after. "BAG123" matches and captures "123" in group 2. "BAG" alone
        /// does not match, and neither does "bag123", because the match is case-sensitive. In .NET,
        /// \w also accepts underscores and Unicode letters and digits.
        /// </summary>
        private Regex bigbagRegex = new Regex(@"^(BAG)(\w+)$");
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        private Regex blendbagRegex;


        // 引入声音操作类
        SoundPlayer soundPlayer = new SoundPlayer();

        /// <summary>
        /// 串口通信类的初始化
        /// </summary>
        private System.IO.Ports.SerialPort spRoll = new System.IO.Ports.SerialPort();
        /// <summary>
        /// False until the roll serial port has been set up. The SerialPort above is created with
        /// default settings and is not opened by its initializer.
        /// </summary>
        private bool bIsRollInit;

        private string CqNumber;
        private string dwsMaxWeight;
        private string dwsMaxLength;

        // 大票车最低抽检（50%）重量
        private double crossMaxWeight;

        /// <summary>
        /// These hold exception codes and intercept codes. The intercept fields are static, so all
        /// instances share them.
        /// </summary>
        private string[] ExceptionCode;
        private static string InterceptorCode;
        private static string[] InterceptTipCodes;
        private bool isLoad;
        private bool isLoadCameraReceiveEnent;
        private WebSocketServer webSocketServer;

        /// <summary>
        /// Null means no execution time has been recorded yet.
        /// </summary>
        private DateTime? lastExecuteTime;

        // 引入对象
        public readonly DeviceItemsCore _deviceItemsCore;

        /// <summary>
        /// Readonly, so it can be assigned only in a field initializer or a constructor.
        /// </summary>
        private readonly Func<string> _picHandlerNumber;
        private readonly NorrarelWebView _norrarelWebView;
        public StartStatus startStatus = new StartStatus();

        /// <summary>
        /// Each instance owns a fresh, empty list.
        /// </summary>
        public List<OneProcessStatus> processList = new List<OneProcessStatus>();

        /// <summary>
        /// These are static, so the start and stop signs are shared across instances.
        /// </summary>
        private static string StartSign;
        private static string StopSign;

        // 创建从开始到结束过程前的一些必要参数
        private long StopTime; // 停止尾程超时的时间
        /// <summary>
        /// These long timeout fields all start at 0.
        /// </summary>
        private long StartTime; // 开始尾程超时的时间
        private long PullBagStopTime; // 停止拉包/当场出来包裹超时
        private long PullBagStartTime; // 开始拉包/当场出来包裹超时
        private long LastProcessStopTime; // 摆搭停止超时

        private int ExceptionDetailType; // 是否进入异常明细状态

        private int ExpExceptionDetialType;

        private bool IsNeedSupperCode; // 是否需要破包交接码

        private bool IsAppearCodePartStop; // 当前件货拉回建

        private bool IsPullBagStop; // 拉包扫描和 当场出来包裹

        /// <summary>
        /// Each instance creates its own transport when it is constructed.
        /// </summary>
        private HttpTransport.MyHttpTransport myHttpTransport = new MyHttpTransport();
        private LoginData_Return m_stLoginReturn;

        /// <summary>
        /// The field has the same name as its type. C# allows this, so inside the class the name
        /// can resolve to either the static field or the type, depending on the member being
        /// accessed.
        /// </summary>
        public static HKSocket HKSocket;

        private ToolTip StatusToolTip = new ToolTip();
        private ToolTip tip_CamMac = new ToolTip(); //镜头号信息
        private List<Camera_State_Body> lstCameraState = new List<Camera_State_Body>();
        /// <summary>
        /// Maps one string to another, and keys must be unique.
        /// </summary>
        private Dictionary<string, string> dicIoType = new Dictionary<string, string>();

        // 保存拦截件的拦截级别
        private   Dictionary<string, CodeInfo> codeInterceptioLevel = new Dictionary<string, CodeInfo>();

        // 保存当前计费做的拦截信息
        private Dictionary<string, string> _interceptorList = new Dictionary<string, string>();

        // 保存当前单号信息
        private string currentCode;

        // 保存是否允许上传
        private bool allowUpload;

        // 标记当前是否为六扫扫描模式
        private bool isSixScanMode;

        // 已扫描件件计数（交接扫描模式）
        private int codeCount = 30; // 条码计数（用于判断是否还允许自动生成【+1011】通知单）

        // 获取集合
        private List<QueueGetOffEntity> QueueGetOffItems = new List<QueueGetOffEntity>();
        private List<ioTypes_Array_Data> ioTypes = new List<ioTypes_Array_Data>();

        /// <summary>
        /// These are static delegates with no initializer. They are null until assigned, and the
        /// last assignment from any instance replaces the shared value.
        /// </summary>
        public static Action<string, double> PassOrder;
        public static Action<string, int> SwingArmOrder;

        /// <summary>
        /// Static, so one owner callback serves every instance.
        /// </summary>
        private static Action<ScanForOutboundGetOffCore> OwnerAction;

        private Action<string> PrimaryTextAction;
        private Action<string> SecondaryTextAction;

        // 设置线程超时时间
        private static readonly TimeSpan TaskWaitTimeOut;

        /// <summary>
        /// 记录拦截件的声音是缓存的哪个文件(文件名，邮编)
        /// </summary>
        private Dictionary<string, string> interceptVoiceDict = new Dictionary<string, string>();

        /// <summary>
        /// Keeps entries in insertion order and allows duplicates.
        /// </summary>
        private List<string> _lanJieList = new List<string>();

        /// <summary>
        /// Both counters start at 0.
        /// </summary>
        private int codeCheckCount;
        private int uploadCount;

        public static bool isSepcialSharpCheck;

        /// <summary>
        /// Static readonly with no initializer, so it can be set only by the static constructor.
        /// </summary>
        private static readonly ILog _output;

        private Action<object> sendMonitorTcpMessageAction;
        private static Action<string> StaticTextAction;
        /// <summary>
        /// Whether two ItemWeight entries count as duplicates depends on ItemWeight's Equals and
        /// GetHashCode.
        /// </summary>
        private HashSet<ItemWeight> itemWeights = new HashSet<ItemWeight>();
        private WebSocket webSocket;

        // 使用一个变量来保存原来的状态
        private BizEntity.Camera_State CAMERA_STATE = new BizEntity.Camera_State();
        private HttpFacade _http;
        /// <summary>
        /// Static, so a single index is shared by all instances, and it starts at 0.
        /// </summary>
        private static int SequenceIndex;
        /// <summary>
        /// Null whenever no queue entry is being edited.
        /// </summary>
        private QueueGetOffEntity itemInEditing;
    }
}
