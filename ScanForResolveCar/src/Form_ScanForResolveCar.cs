/*
 * Hosts a web view in a borderless, maximized form and hands it six helper objects through
 * BindObj, with ScanForResolveCarCore doing the screen's work. The form forwards login parameters,
 * sound and system configuration, and both websocket result callbacks to that core. It also keeps
 * its own copies of the login and configuration values, which hold their empty or -1 defaults
 * until setParam and SetConfigData run. Incoming socket data is logged, then switched on its type
 * on the UI thread.
 */
using HttpTransport;
using MyTcpSocket;
using System;
using System.Windows.Forms;
using NORRAREL.Automation.Model.BusinessModel;
using BizEntity;
using System.Web;
using common;
using static common.CommonData;
using MyWebSocket;
using CefSharp.WinForms;
using LannoZo;
using CefSharp;

namespace ScanForResolveCar
{
    /// <summary>
    /// 卸车解车扫描
    /// </summary>
    public partial class Form_ScanForResolveCar : Form
    {
        /// <summary>
        /// Connection details copied in by setParam; each stays empty until that call.
        /// </summary>
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";

        /// <summary>
        /// Sound file paths copied from SoundPath by SetConfigData; each starts as an empty string.
        /// </summary>
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = string.Empty;
        private string m_strSystemType = string.Empty;
        /// <summary>
        /// Numeric system type stored by SetConfigData; -1 means it has not been set yet.
        /// </summary>
        int m_iScanSystem = -1;

        private LoginData_Return m_stLoginReturn;

        #region vue
        /// <summary>
        /// Helpers created in the constructor and bound to the web view; the last four are public
        /// fields so they can be reached from the form.
        /// </summary>
        private ScanForResolveCarCore scanForResolveCarCore;
        private VueCommonFunction vueCommonFunction;
        public FileCore fileCore = null;
        public HttpRequestCore httpRequestCore = null;
        public SystemCore systemCore = null;
        public GlobalDataCore globalDataCore = null;
        #endregion

        public Form_ScanForResolveCar(NorrarelWebView webView)
        {
            // InitializeComponent runs first so the form's size, border and window state are set
            // before the web view is added as a child control.
            InitializeComponent();
            scanForResolveCarCore = new ScanForResolveCarCore();
            // Each helper is bound under a fixed name; this same core instance later receives the
            // configuration and websocket results that the form forwards.
            webView.BindObj("obj_ScanForResolveCar", scanForResolveCarCore);
            vueCommonFunction = new VueCommonFunction();
            webView.BindObj("obj_Common", vueCommonFunction);
            fileCore = new FileCore();
            webView.BindObj("obj_File_Core", fileCore);
            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);
            globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);
            this.Controls.Add(webView);
        }

        /// <summary>
        /// 获取返回结果
        /// </summary>
        /// <param name="obj"></param>
        public void OutboundGetoffCallBack(Return_Data_Websocket obj)
        {
            // The websocket result is passed to the core unchanged; the form adds nothing of its
            // own.
            scanForResolveCarCore.OutboundGetoffCallBack(obj);
        }

        public void SetRank(RankInfo obj)
        {
           
        }

        /// <summary>
        /// 获取返回结果
        /// </summary>
        /// <param name="obj"></param>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket obj)
        {
            scanForResolveCarCore.OutboundGetoffPortCallBack(obj);
        }

        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            // Logging happens on the calling thread before the switch, so every message is
            // recorded whatever its type.
            LogHelper.WriteLog("ScanGetOff_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType.ToString()     //接收数据类型 byte
                                                         + " JsonData=" + receiveDataEventArgs.JsonData);
            // Control.Invoke runs the switch synchronously on the UI thread, so the calling socket
            // thread waits until it finishes.
            this.Invoke(new Action(() =>
            {
                switch (receiveDataEventArgs.ReceiveDataType)
                {
                    case ReceiveDataType.OutboundGetoff_End:
                        //处理返回解车详情请求结果              
                        break;
                    case ReceiveDataType.Output_StackInfo_Get_SelectUnloadCarInfoQuery_Web:
                        //处理返回查询卸货口结果                  
                        break;
                }
            }));
        }



        /// <summary>
        /// 设置当前UI的登录参数
        /// </summary>
        /// <param name="stLoginReturn">登录参数</param>
        /// <param name="strMacAndIp">Mac地址和Ip</param>
        /// <param name="strMac">Mac地址</param>
        /// <param name="strIp">Ip地址</param>
        /// <returns>true成功,false失败</returns>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // The core receives the parameters first; the form then keeps the three connection
            // strings and four login fields: org code, org name, user code and employee name. The
            // method always returns true.
            scanForResolveCarCore.setParam(stLoginReturn, strMacAndIp, strMac, strIp);
      
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;
        }

        public bool SetConfigData(SoundPath stSoundPath,  int iSysType,  string strSystemType)
        {
            // The core is configured first; the form then keeps the eight voice paths, the numeric
            // system type and the system type string. The method always returns true.
            scanForResolveCarCore.SetConfigData(stSoundPath, iSysType, strSystemType);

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

        private void Form_ScanForResolveCar_Load(object sender, EventArgs e)
        {

        }

        private void DisPlayRankList(RankingListEntity arg1, string arg2)
        {

        }
    }
}
