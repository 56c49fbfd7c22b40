/*
 * Holds the state and setup side of the accept-packet scan core and connects it to the embedded
 * web page. The constructor stores the web view, the form and the device core, gets the socket
 * object and reads the starting mode from the system config. SetConfigData then sets the sound
 * file paths and the scan system type, and setParam sets the login data and the MAC and IP
 * identity. The page registers its JavaScript callbacks through the regist_ methods.
 * DisPlayRankList later pushes ranking figures back through the callback stored under
 * "ranklistupdatecallback", so nothing reaches the page until that callback has been registered.
 */
using BizEntity;
using BLL;
using Camera;
using CefSharp;
using common;
using HttpTransport;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SerialPortHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using TaskScheduler;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Business.SignWeightUpload;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.DBEntitys;
using NORRAREL.Automation.Model.DeviceModel;
using NorrarelControl;
using LannoZo;
using WebSocketSharp;
using WebSocketSharp.Server;
using MyTcpSocket;

namespace ScanForAcceptPacket
{
    /// <summary>
    /// 扫描收件
    /// </summary>
    public partial class ScanForAcceptPacketCore
    {
        // 扫描返回
        private string scanReturnError = "";
        /// <summary>
        /// Assigned once in the constructor and readonly afterwards, so every later call works
        /// against the same form.
        /// </summary>
        private readonly Form_ScanForAcceptPacket form_ScanForAcceptPacket;
        /// <summary>
        /// Maps string keys to page callbacks; DisPlayRankList looks up its callback here by the
        /// "ranklistupdatecallback" key.
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary();
        /// <summary>
        /// Readonly and set from the constructor argument; DisPlayRankList sends nothing when it is
        /// null.
        /// </summary>
        private readonly NorrarelWebView norrarelWebView;

        public CodeReaderCore codeReaderCore;
        public DWSCore dWSCore;
        //自动模式下线分拣优先（23#外） 是：1据， 否：0 
        private bool AutoModeIs23;

        /// <summary>
        /// 日志句柄
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(typeof(ScanForAcceptPacketCore));
        //判断是不是跨带品牌转化得来的
        public double crossMaxWeight = 3;

        //判断是不是超过2公斤的邮件工，进入格口超出后的流程
        public double maxWeightForCrossBelt = -1;

        private string[] ExceptionCode = new string[] { "-701", "-703", "-10" };

        /// <summary>
        /// 当前扫描总次数
        /// </summary>
        private int nTotalScanNum = 0;
        /// <summary>
        /// mac地址与IP地址
        /// </summary>
        public string m_strMacAndIp = "";
        /// <summary>
        /// mac地址
        /// </summary>
        public string m_strMac = "";
        /// <summary>
        /// IP地址
        /// </summary>
        public string m_strIp = "";
        /// <summary>
        /// 操作成功的声音
        /// </summary>
        private string strOperSuccessVoice = "";
        /// <summary>
        /// 操作失败的声音
        /// </summary>
        private string strOperFailVoice = "";
        /// <summary>
        /// 路由打报错处的声音
        /// </summary>
        private string strRouteFailVoice = "";
        /// <summary>
        /// 警告声音
        /// </summary>
        private string strWarnVoice = "";
        /// <summary>
        /// 集包的声音
        /// </summary>
        private string strPackFillVoice = "";
        /// <summary>
        /// 有好货的声音
        /// </summary>
        private string strWantedPackVoice = "";
        /// <summary>
        /// 暂停允许扫描的声音
        /// </summary>
        private string strPauseVoice = "";
        /// <summary>
        /// 暂停允许扫描的声音
        /// </summary>
        private string strStartByDVoice = "";
        /// <summary>
        /// 当前模式：-1是默认模式，0是半自动模式，1是自动模式,2是ATO模式
        /// </summary>
        private int nCurrentMode = -1;
        /// <summary>
        /// 全局模式变量
        /// </summary>
        private int nMode;
        /// <summary>
        /// 判断首次获取面单的公共变量
        /// </summary>
        private bool m_bFirstGet = true;
        /// <summary>
        /// 列表长度
        /// </summary>
        public static int MAX_LIST_NUM = 40;
        /// <summary>
        /// 小车上的包裹个数
        /// </summary>
        private int PackageNumInCar;
        /// <summary>
        /// 小车的总重量
        /// </summary>
        private double dWholeWeight = 0;
        /// <summary>
        /// 体积重量分母
        /// </summary>
        public double m_IntVolumnWeightDenominator = -1;
        /// <summary>
        ///扫描
        /// </summary>
        private object ObjLockForAcceptPacket = new object();
        /// <summary>
        /// 系统类型
        /// </summary>
        private string m_strSystemType = "";
        /// <summary>
        /// 当前扫描系统:0收件扫描系统 1分拣区 2大票区 3设备处:系统也是通过此设置来判断当前扫描一组托盘时：是否包含异形件（田字架上有大件上传路由）
        /// </summary>
        private int m_iScanSystem = -1;
        /// <summary>
        /// 是否暂停扫描
        /// </summary>
        private string m_strValidState = "";
        /// <summary>
        /// 是否需要补码
        /// </summary>
        private bool m_bNeedSuppleCode = false;
        /// <summary>
        /// 是否记数:开单没有声音提示
        /// </summary>
        private bool m_bNoNesseryMsg = false;
        /// <summary>
        /// 临时
        /// </summary>
        private int m_nTemp = 0;

        private ModeType ModeType;
        /// <summary>
        /// 集包收集只收失败单的数量
        /// </summary>
        private int nCollectOnlyFailCount = 0;
        /// <summary>
        /// Built from the executable's startup folder and ends with a backslash, so a module file
        /// name can be appended directly to form a full path.
        /// </summary>
        private string Apppath = System.Windows.Forms.Application.StartupPath + "\\Module\\";
        /// <summary>
        /// 当前格口
        /// </summary>
        private string currentGeKou = string.Empty;
        /// <summary>
        /// 当前大头笔
        /// </summary>
        private string currentDaTouBi = string.Empty;
        /// <summary>
        /// 记录上一个目的网点的编号
        /// </summary>
        private string beforeDestOrgCode = string.Empty;

        // 摄像头状态
        private Camera_State CAMERA_STATE;
        /// <summary>
        /// 历史扫描数据结合，初始化时加载本地历史数据，操作时实时进行添加。
        /// </summary>
        private List<DataHistoryOnForm> dataHistoryOnForms = new List<DataHistoryOnForm>();
        /// <summary>
        /// 页面第一次加载标识
        /// </summary>
        private bool firstLoadingFlag = true;
        //是否注册频率计数事件
        private bool isLoadCameraReceiveEnent = true;
        /// <summary>
        /// 扫描获取到的托盘号
        /// </summary>
        private string assignCode = "";
        /// <summary>
        /// 扫描获取到的流向
        /// </summary>
        private string assignName = "";
        /// <summary>
        /// 建立socket连接
        /// </summary>
        private HKSocket HKSocket;
        /// <summary>
        /// HTTP方法类
        /// </summary>
        private MyHttpTransport myHttpTransport = new MyHttpTransport();
        /// <summary>
        /// 登陆返回数据
        /// </summary>
        private LoginData_Return m_stLoginReturn;
        /// <summary>
        /// 时间
        /// </summary>
        private DateTime TimeNow;

        /// <summary>
        /// 播放声音
        /// </summary>
        SoundPlayer soundPlayer = new SoundPlayer();

        /// <summary>
        /// A ConcurrentQueue lets one thread enqueue items while another dequeues them, with no
        /// extra lock on this field.
        /// </summary>
        private ConcurrentQueue<CODE_DATA_Accept_Packet> m_OutBound_GetOff_DataList = new ConcurrentQueue<CODE_DATA_Accept_Packet>();

        /// <summary>
        /// 时间类型字典
        /// </summary>
        private Dictionary<string, string> timeType = new Dictionary<string, string>();
        /// <summary>
        /// 操作频率字典
        /// </summary>
        private Dictionary<string, string> opFrequency = new Dictionary<string, string>();
        /// <summary>
        /// 不允许操作码，关键子段字典
        /// </summary>
        private Dictionary<string, int> codeInterceptioLevel = new Dictionary<string, int>();
        /// <summary>
        /// 扫描码重复过滤次数
        /// </summary>
        private int codeCount = 5;


        

        /// <summary>
        /// 扫描收入包数据返回
        /// </summary>
        public Checek_AcceptPacket_ReturnData stAcceptPacketReturnData;
        /// <summary>
        /// 当前扫单信息数据
        /// </summary>
        public Checek_AcceptPacket_ReturnData stNowAcceptPacketData;
        /// <summary>
        /// 消息提示框
        /// </summary>
        private ToolTip tslb = new ToolTip();
        /// <summary>
        /// 扫描收件完整性检查的数据缓存
        /// </summary>
        private static ConcurrentQueue<Package_DataByQueueAcceptPacket> DatasForAcceptPacketDeque = new ConcurrentQueue<Package_DataByQueueAcceptPacket>();

        /// <summary>
        /// 监控摄像机MAC显示
        /// </summary>
        private ToolTip tip_CamMac = new ToolTip();

        public static Action<string, double> PassOrder;

        /// <summary>
        /// Readonly, passed in through the constructor and never replaced afterwards.
        /// </summary>
        private readonly DeviceItemsCore _deviceItemsCore;
        private Action<object> sendWcsTcpMessageAction;

        private Action<object> sendTcpMessageAction;

        private bool isSortingByWeightRange;

        /// <summary>
        /// Lists the same five ranking field names, in the same order, that DisPlayRankList writes
        /// into the dictionary it sends to the page.
        /// </summary>
        private string[] orders = new string[] { "avgEfficiency", "lastHourAvgEfficiency", "avgEfficiencyRank", "frequencyRank", "wholeTopEfficiency" };

        private InputDataModel SCANOBJECT = new InputDataModel();

        private int SequenceNo = 1;

        public Dictionary<string, object> QueryTimeTypesList = new Dictionary<string, object>();

        private WebSocketServer webSocketServer;

        /// <summary>
        /// Only stores references and reads config here; sound paths, system type and login
        /// identity stay at their field defaults until SetConfigData and setParam are called.
        /// </summary>
        public ScanForAcceptPacketCore(NorrarelWebView _norrarelWebView, Form_ScanForAcceptPacket form_ScanForAcceptPacket,
            DeviceItemsCore deviceItemsCore)
        {
            norrarelWebView = _norrarelWebView;
            this.form_ScanForAcceptPacket = form_ScanForAcceptPacket;
            _deviceItemsCore = deviceItemsCore;
            // The socket object comes from the static GetHKSocket call rather than being
            // constructed by this class.
            HKSocket = HKSocket.GetHKSocket();
            SystemConfig config = ToolsSystemConfig.GetConfig();
            // Overwrites the field's initial -1 with the configured mode cast to int, so the -1
            // default is never seen once the constructor has run.
            nCurrentMode = (int)config.ModeInfo.ModeAdd_Type;
        }


        /// <summary>
        /// 初始化，设置配置中声音文件的路径与系统类型。
        /// </summary>
        /// <returns></returns>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;
            // Reads the config again instead of copying nCurrentMode, so nMode holds whatever
            // GetConfig returns at this call, which may differ from the value read in the
            // constructor.
            nMode = (int)ToolsSystemConfig.GetConfig().ModeInfo.ModeAdd_Type;
            // Per the m_iScanSystem comment, 0 is the accept scan system, 1 the sorting area, 2
            // the large-ticket area and 3 the equipment area; the value is stored as given,
            // without checking it.
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            // Always returns true; no path in this method reports failure.
            return true;
        }

        /// <summary>
        /// 设置扫描返回数据
        /// </summary>
        /// <returns></returns>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // Overwrites any identity stored earlier; each call replaces all four values together
            // and always returns true.
            m_stLoginReturn = stLoginReturn;
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            return true;
        }



        /// <summary>
        /// 收件操作是否隐藏涨价
        /// </summary>
        /// <returns>是否隐藏涨价</returns>
        public Boolean getOverWeightPromotCheckBoxVisible()
        {
            // Looks up the entry by group "SysSetting" and key "AcceptPacketOverWeightPromot"; the
            // lookup must return an entry, because Value1 is read on the next line without a null
            // check.
            Sys_DataDictionary sys_DataDictionary = DictionaryManager.getInstance().GetDataDictionary("SysSetting", "AcceptPacketOverWeightPromot");

            // Only the exact string "0" gives false; any other value, including "1", an empty
            // string or null, gives true.
            if (sys_DataDictionary.Value1 == "0")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 扫描界面注册排名刷新回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_ranklistupdate(IJavascriptCallback callback)
        {
            // Each register method stores the page's callback under its own callback key.
            // The page has to call the matching method before the core can push that kind of
            // update to it.
            SetRankListUpdateCallback(callback);
        }

        /// <summary>
        /// 显示排名表
        /// </summary>
        /// <param name="rankingListEntity"></param>
        public void DisPlayRankList(RankingListEntity rankingListEntity)
        {
            // Without a web view there is no page to update, so the ranking data is dropped.
            if (norrarelWebView != null)
            {
                // A new dictionary is built on every call. Its five fixed keys mean Add cannot hit
                // a duplicate key. For example, an entity with avgEfficiency 120 and frequencyRank
                // 3 reaches the page as {"avgEfficiency":120, …, "frequencyRank":3, …}.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("avgEfficiency", rankingListEntity.avgEfficiency);
                dic.Add("lastHourAvgEfficiency", rankingListEntity.lastHourAvgEfficiency);
                dic.Add("avgEfficiencyRank", rankingListEntity.avgEfficiencyRank);
                dic.Add("frequencyRank", rankingListEntity.frequencyRank);
                dic.Add("wholeTopEfficiency", rankingListEntity.wholeTopEfficiency);

                // The null-conditional skips the call when the stored callback is null.
                // ExecuteAsync is started but not awaited, so this method returns before the page
                // has handled the update.
                callbackdic["ranklistupdatecallback"]?.ExecuteAsync(dic);
            }
        }

        /// <summary>
        /// 扫描界面注册当前包裹重量获取回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_getdevicestate(IJavascriptCallback callback)
        {
            // Same pattern as the rank list registration, for the callback that carries the
            // current package weight and device state.
            SetDeviceStateCallback(callback);
        }
        /// <summary>
        /// 扫描界面注册反馈面单数量地址刷新回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_updateformdata(IJavascriptCallback callback)
        {
            // Registers the page callback used to refresh the scan area fields, such as the
            // waybill count and address.
            SetScanAreaCallback(callback);
        }
        /// <summary>
        /// 扫描界面注册快递类型和问题件信息回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            // Registers the page callback that receives the express type and problem-parcel
            // messages.
            SetErrorMsgCallback(callback);
        }
        /// <summary>
        /// 历史缓存列表注册回调函数（预留）
        /// </summary>
        /// <param name="callback"></param>
        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            // The summary marks this history-list callback as reserved; it is registered like the
            // others.
            SetDataHistoryCallback(callback);
        }
        /// <summary>
        /// 获取当前扫描信息
        /// </summary>
        /// <param name="callback"></param>
        public void regist_statisticaldata(IJavascriptCallback callback)
        {
            SetStatisticalDataCallback(callback);
        }
        /// <summary>
        /// 注册错误信息提示面板刷新回调（预留）
        /// </summary>
        /// <param name="callback"></param>
        public void regist_errormsgshowcallback(IJavascriptCallback callback)
        {
            // The summary marks this error-panel refresh callback as reserved; it is registered
            // like the others.
            SetErrorMsgShowCallback(callback);
        }

        /// <summary>
        /// 截取图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowCapturePicture(object sender, PaintEventArgs e)
        {
            // Passes the Paint sender and arguments unchanged to OnCaptureImagePaint. Being
            // internal, it can be subscribed as a Paint handler from inside the same assembly.
            OnCaptureImagePaint(sender, e);
        }
    }
}
