/*
 * Holds the state of a scan-to-load station and starts it once its page script has loaded. The
 * constructor only stores the device items core, and VueLoaded then checks device status and
 * initializes the cameras, so it has to run after construction. Counts and the last error are kept
 * as strings and read back through the label_ properties, whose setters pass each new value to a
 * Set method instead of writing the field. Scanned entries sit in a BindingList that DataHistory
 * exposes for the main view, next to sound file paths, camera and socket references, and static
 * flags and a callback shared by every instance.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Collections.Generic;
using System.ComponentModel;
using NorrarelControl;
using BizEntity;
using CommonUserControl;
using HttpTransport;
using System.Drawing;
using System.Web;
using System.Media;
using System.Management;
using System.Web.Script.Serialization;
using common;
using Newtonsoft.Json;
using LannoZo;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Global;
using NORRAREL.Automation.AcceptData;
using MyWebSocketMessage;
using norrarel.WebViewApi.Model;
using NORRAREL.Automation.Model;
using NorsaVexAutoFramework;

namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        #region 控件引用
        /// <summary>
        /// Not assigned in this class's constructor, so it stays null until outside code sets it.
        /// </summary>
        public NorrarelWebView norrarelWebView;


        /// <summary>
        /// A list of pairs rather than a dictionary, so it keeps insertion order and allows the
        /// same key more than once.
        /// </summary>
        List<KeyValuePair<string, string>> totalScanNumStatistics = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Same pair-list shape as totalScanNumStatistics, so duplicate keys are kept here too.
        /// </summary>
        List<KeyValuePair<string, string>> packageNumStatistics = new List<KeyValuePair<string, string>>();
        List<KeyValuePair<string, string>> sumWeightStatistics = new List<KeyValuePair<string, string>>();



        /// <summary>
        /// 出错的原因
        /// </summary>
        public string label_scanReturnError { get { return scanReturnError; } set { SetScanReturnError(value); } }

        /// <summary>
        /// 总揽件数
        /// </summary>
        public string label_totalScanNum { get { return totalscannum; } set { SetTotalScanNum(value); } }

        /// <summary>
        /// 包裹数 
        /// </summary>
        public string label_PackageNumInCar { get { return packagenumincar; } set { SetPackageNumInCar(value); } }

        /// <summary>
        /// 总重量
        /// </summary>
        public string label_SumWeight { get { return sumweight; } set { SetSumWeight(value); } }
        #endregion
        #region 变量、类型申明
        /// <summary>
        /// Kept as text of space-separated hex pairs, not as a byte array.
        /// </summary>
        private string stopCmd = "88 87 00 00 16";
        /// <summary>
        /// 出错的原因
        /// </summary>
        private string scanReturnError = "";
        /// <summary>
        /// 总揽件数
        /// </summary>
        private string totalscannum = "0";
        /// <summary>
        /// 包裹数
        /// </summary>
        private string packagenumincar = "0";
        /// <summary>
        /// 总重量
        /// </summary>
        private string sumweight = "0";
        /// <summary>
        /// 页面传值回调函数
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary();

        /// <summary>
        /// Each core instance creates its own transport at construction.
        /// </summary>
        private MyHttpTransport myHttpTransport = new MyHttpTransport();

        /// <summary>
        /// Has no initializer, so it holds DateTime.MinValue until it is assigned.
        /// </summary>
        private DateTime TimeNow;
        /// <summary>
        /// 当前机器MAC地址 IP地址
        /// </summary>
        public string m_strMacAndIp = "";
        /// <summary>
        /// 当前机器MAC地址
        /// </summary>
        public string m_strMac = "";
        /// <summary>
        /// 当前机器IP地址
        /// </summary>
        public string m_strIp = "";

        /// <summary>
        /// 登陆信息返回
        /// </summary>
        public LoginData_Return m_stLoginReturn;

        /// <summary>
        /// An integer count kept apart from the string totalscannum that label_totalScanNum
        /// returns, so the two can differ unless both are updated.
        /// </summary>
        private int nTotalScanNum = 0;

        private string m_strCarSign = "";

        /// <summary>
        /// 操作成功声音文件
        /// </summary>
        private string strOperSuccessVoice = "";
        /// <summary>
        /// 操作失败声音文件
        /// </summary>
        private string strOperFailVoice = "";
        /// <summary>
        /// 路由失败声音文件
        /// </summary>
        private string strRouteFailVoice = "";
        /// <summary>
        /// 预警声音文件
        /// </summary>
        private string strWarnVoice = "";
        /// <summary>
        /// 包裹满声音文件
        /// </summary>
        private string strPackFillVoice = "";
        /// <summary>
        /// 通缉件声音文件
        /// </summary>
        private string strWantedPackVoice = "";

        /// <summary>
        /// 播放超时声音文件
        /// </summary>
        private string strPauseVoice = "";
        /// <summary>
        /// 播放超时声音文件
        /// </summary>
        private string strStartByDVoice = "";

        /// <summary>
        /// One player instance is created with the class and kept for its lifetime.
        /// </summary>
        System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();


        /// <summary>
        /// 显示最大的个数
        /// </summary>
        public static int MAX_LIST_NUM = 5;
        /// <summary>
        /// 每车扫描包裹数
        /// </summary>
        private int PackageNumInCar = 0;

        //体积重量分母
        public double m_IntVolumnWeightDenominator = -1;

        /// <summary>
        /// 海康登陆用户ID
        /// </summary>
        private int m_locallUserID; //登陆设备用户ID

        #region 3000上的扫描
        /// <summary>
        /// Null until assigned from outside, because it is public and has no initializer.
        /// </summary>
        public MyTcpSocket.HKSocket HKSocket; //海康扫描模块
        public string m_strSystemType = ""; //系统类型
        /// <summary>
        /// Starts at -1, so an unset value can be told apart from a real 0.
        /// </summary>
        private int m_iScanSystem = -1;
        private bool m_bNeedSuppleCode = false;
        private string m_strValidState = ""; //传真有效状态
        #endregion

        
        /// <summary>
        /// Public and starts as true.
        /// </summary>
        public bool m_bFirstGet = true;

        /// <summary>
        /// Starts at -1 while nMode starts at 0, so the two mode fields begin with different
        /// values.
        /// </summary>
        public int nCurrentMode = -1;
        public int nCurrentDeviceType;//当前设备类型

        /// <summary>
        /// 鼠标显示提示
        /// </summary>
        System.Windows.Forms.ToolTip tip_CamMac = new ToolTip();
        System.Windows.Forms.ToolTip tslb = new ToolTip();

        /// <summary>
        /// 线路频率类集
        /// </summary>
        List<LineFrequencys_Array_Data> lineFrequencys_Array_Datas = new List<LineFrequencys_Array_Data>();

        /// <summary>
        /// Starts as false.
        /// </summary>
        bool m_bNoNesseryMsg = false;

        /// <summary>
        /// 交接方式字典
        /// </summary>
        Dictionary<string, string> dicIoTypeForGetOn = new Dictionary<string, string>();

        /// <summary>
        /// 产品类型
        /// </summary>
        Dictionary<string, string> dicProductPreForGetOn = new Dictionary<string, string>();
        #endregion

        public int nMode = 0;

        #region 局部variable
        /// <summary>
        /// Five keys in a fixed order, so a given index always selects the same key, for example
        /// index 2 gives "avgEfficiencyRank".
        /// </summary>
        private string[] orders = new string[] { "avgEfficiency", "lastHourAvgEfficiency", "avgEfficiencyRank", "frequencyRank", "wholeTopEfficiency" };

        /// <summary>
        /// 客户ID
        /// </summary>
        private static string[] linePrefixRuleIds = { "3", "4", "8" }; //international-Department,express-Department
        #endregion
        /// <summary>
        /// The same list is reachable both through this public field and through DataHistory.
        /// </summary>
        public BindingList<QueueGetOnEntity> ue = new BindingList<QueueGetOnEntity>();

        /// <summary>
        /// Has no initializer, so it holds its type's default value until set.
        /// </summary>
        private Camera_State CAMERA_STATE;//摄像头业务标识

        /// <summary>
        /// Starts at zero.
        /// </summary>
        private int nGetOnOnlyFailCount = 0;

        /// <summary>
        /// 路由下一站
        /// </summary>
        public string routeNextOrgCode =  "0";

        /// <summary>
        /// 回调方法。扫描「待揽件」时无对应物品的面单时触发（禁收，显示红色条提示）
        /// <para>参数含义：是否触发</para>
        /// </summary>
        public static Action<bool> CtrlMissingScanAction;
        /// <summary>
        /// 传递是否读取面单的状态值（默认是祖国读取面单，0是祖国读取面单）
        /// </summary>
        public static bool isReadCode = false;

        /// <summary>
        /// Static, so one value is shared by every instance of the class.
        /// </summary>
        public static int MissMode = 0;


        public string modeCmd;//传输命令

        #region 属性
        /// <summary>
        /// 绑定数据源到主界面去
        /// </summary>
        public BindingList<QueueGetOnEntity> DataHistory
        {
            // Returns the live list, so rows added by callers show up in the same instance that
            // the view is bound to.
            get { return ue; }
            // Swaps in a whole new list, and any binding that still holds the old instance keeps
            // showing the old rows.
            set { ue = value; }
        }
        #endregion

        #region 成员变量定义
        /// <summary>
        /// Starts as an empty string rather than null, so string calls on it do not throw before it
        /// is assigned.
        /// </summary>
        private string carCode = string.Empty;
        private string loginDate = string.Empty;
        /// <summary>
        /// Assigned only in the constructor in this class, but the field is not readonly, so
        /// nothing stops later reassignment.
        /// </summary>
        private LannoZo.DeviceItemsCore _deviceItemsCore;
        /// <summary>
        /// 二维码核心模块
        /// </summary>
        public LannoZo.CodeReaderCore codeReaderCore;
        /// <summary>
        /// 默认加载页面完成时执行，isLoadCameraReceiveEnent为true时，重新创建事件，以免页面中产生多个事件
        /// </summary>
        private bool firstLoadingFlag = true;
        /// <summary>
        /// 是否加载相机接收事件的标识，默认true，用于确保创建相机接收事件只执行一次
        /// </summary>
        private bool isLoadCameraReceiveEnent = true;
        /// <summary>
        /// 存储通缉件
        /// </summary>
        public Dictionary<string, string> checkWantedCode = new Dictionary<string, string>();



        /// <summary>
        /// 表格行索引
        /// </summary>
        private int index = 1;
        #endregion
        /// <summary>
        /// 传给页面的操作对象
        /// </summary>
        private InputDataModel SCANOBJECT = new InputDataModel();
        /// <summary>
        /// 图片是否放大
        /// </summary>
        private bool cameraPictureBigger = false;

        /// <summary>
        /// 传给页面的数据对象
        /// </summary>
        public ShowDataModel showDataModel = new ShowDataModel();

        public void showcaptureimage(System.Drawing.Image image)
        {
        }

        internal void ShowCapturePicture(object sender, PaintEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 扫描核心模块初始化方法
        /// <para>参数含义：设备类型</para>
        /// </summary>
        public ScanForGetOnCore(LannoZo.DeviceItemsCore deviceItemsCore)
        {
            // Stores the reference with no null check, so a null argument is passed on to any
            // later use.
            _deviceItemsCore = deviceItemsCore;
        }

        /// <summary>
        /// 页面JS加载完成时执行
        /// </summary>
        public void VueLoaded()
        {
            // The device status check runs before camera initialization, and nothing in this
            // method stops the pair from running again if it is called a second time.
            CheckDeviceStatus();
            InitializeCameras();
        }



        private void Browser_LoadingStateChanged()
        {
        }
    }
}
