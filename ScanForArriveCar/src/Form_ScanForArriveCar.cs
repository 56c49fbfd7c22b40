/*
 * Hosts a web view in a borderless, maximised form and exposes several core objects to the page's
 * script under fixed names. The constructor builds the form, creates each core, binds it to the
 * web view, adds the view and only then calls Core.Load, so every binding exists before loading
 * starts. setParam and SetConfigData first forward their values to Core and then keep their own
 * copies in fields. Socket events are logged and then dispatched on the UI thread by data type.
 * GetCodeDataFromRecord turns a returned record into a display row, putting "0" in place of
 * missing weights and sizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Timers;
using Newtonsoft.Json;
using MyTcpSocket;
using NORRAREL.Automation.Model;
using BizEntity;
using HttpTransport;
using System.Web.Script.Serialization;
using LannoZo;
using MyWebSocket;
using CommonUserControl;

namespace ScanForArriveCar
{
    public class Form_ScanForArriveCar : Form
    {
        /// <summary>
        /// The object bound as obj_ScanForArriveCar; this form passes it login parameters,
        /// configuration and port-change callbacks.
        /// </summary>
        public ScanForArriveCarCore Core;
        public VueCommonFunction VueCommonCore;
        public FileCore fileCore;
        public HttpRequestCore httpRequestCore;
        public SystemCore systemCore;
        public GlobalDataCore globalDataCore;

        private MyHttpTransport myHttpTransport = new MyHttpTransport();
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";

        /// <summary>
        /// setParam fills this field by copying four fields one at a time, not by taking the
        /// caller's object.
        /// </summary>
        private LoginData_Return m_stLoginReturn;//登录的返回

        private int nTotalScanNum = 0;//本次到车扫描的总数量

        //声音路径
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = "";

        /// <summary>
        /// Rows of scan history.
        /// </summary>
        private BindingList<CODE_DATA＿ArriveCar> DataHistory = new BindingList<CODE_DATA＿ArriveCar>();

        //只显示当前最新的50条，超过的不显示
        public static int MAX_LIST_NUM = 50;
        //体积重量的分母
        public double m_IntVolumnWeightDenominator = -1;

        private string m_strSystemType = "";
        private int m_iScanSystem = -1;

        private bool m_bNoNesseryMsg = false;//是否不用弹框，false：弹框  true：不弹框

        private bool cameraPictureBigger = false;//false:表示视频为小画面 true：表示图片是大画面，视频小画面

        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// 接收socket事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receiveDataEventArgs"></param>
        /// <returns></returns>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            // The raw payload is logged before the UI-thread dispatch, so it is recorded whatever
            // the handler does; the log tag reads ScanGetOff.
            common.LogHelper.WriteLog("ScanGetOff_ReceiveData: ReceiveDataType="
             + receiveDataEventArgs.ReceiveDataType.ToString() + " JsonData=" + receiveDataEventArgs.JsonData, "");

            // Invoke runs the handler on the UI thread and blocks the socket thread until it
            // finishes, because controls may only be touched from that thread.
            this.Invoke(new Action(() =>
            {
                switch (receiveDataEventArgs.ReceiveDataType)
                {
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// 参数设置
        /// </summary>
        /// <param name="stLoginReturn"></param>
        /// <param name="strMacAndIp"></param>
        /// <param name="strMac"></param>
        /// <param name="strIp"></param>
        /// <returns></returns>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // Core gets the parameters first; the form then keeps its own copies of the address
            // strings and login identity.
            Core.setParam(stLoginReturn, strMacAndIp, strMac, strIp);

            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            // Only the organisation code and name, user code and employee name are kept; other
            // login fields are not copied.
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;
        }

        /// <summary>
        /// 设置配置数据
        /// </summary>
        /// <param name="stSoundPath"></param>
        /// <param name="iSysType"></param>
        /// <param name="strSystemType"></param>
        /// <returns></returns>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Core receives the full sound and system settings before the form copies the sound
            // paths into its own fields.
            Core.SetConfigData(stSoundPath, iSysType, strSystemType);

            //声音路径初始化
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;

            // The integer system type is stored as m_iScanSystem, and the string form is stored
            // separately.
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;

            return true;

        }

        /// <summary>
        /// 隔口下车操作WEBSOCKET回调函数，
        /// </summary>
        /// <param name="stReturnData"></param>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            // The callback returns at once, so outbound get-off results do nothing in this form.
            return;
        }

        /// <summary>
        /// 隔口下车操作WEBSOCKET回调函数通知有端口做了变动
        /// </summary>
        /// <param name="stReturnData"></param>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // Port-change notifications are handed straight to Core, which handles them.
            Core.OutboundGetoffPortCallBack(stReturnData);
        }

        // 选择图片显示界面
        private void pctbx_imgShow_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 从记录信息列表中取一条记录
        /// </summary>
        /// <param name="record_Return_Data"></param>
        /// <returns></returns>
        public CODE_DATA GetCodeDataFromRecord(Record_Return_Data record_Return_Data)
        {
           CODE_DATA  stCODE_DATA = new CODE_DATA();
            stCODE_DATA.strCode = record_Return_Data.data.busiData.wayBillNo;
            stCODE_DATA.strCarCode = record_Return_Data.data.busiData.containerNo;
            stCODE_DATA.strPreWebPoint = record_Return_Data.data.busiData.previousOrgCode;
            stCODE_DATA.strNextWebPoint = record_Return_Data.data.busiData.nextOrgCode;
            // A null weight or size becomes the string "0", so a record with no weighWeight gives
            // strGetWeight "0". Input weight, effective type and IO type below are copied as they
            // are and may stay null.
            stCODE_DATA.strGetWeight = record_Return_Data.data.busiData.weighWeight == null ? "0" : record_Return_Data.data.busiData.weighWeight;
            stCODE_DATA.strVolumnWeight = record_Return_Data.data.busiData.volumnWeight == null ? "0" : record_Return_Data.data.busiData.volumnWeight;
            stCODE_DATA.strLength = record_Return_Data.data.busiData.pkgLength == null ? "0" : record_Return_Data.data.busiData.pkgLength;
            stCODE_DATA.strWidth = record_Return_Data.data.busiData.pkgWidth == null ? "0" : record_Return_Data.data.busiData.pkgWidth;
            stCODE_DATA.strHeight = record_Return_Data.data.busiData.pkgHeight == null ? "0" : record_Return_Data.data.busiData.pkgHeight;
            // The scan time is the local time at the moment of conversion, not a time taken from
            // the record, in 24-hour year-month-day hour:minute:second form.
            stCODE_DATA.strScanTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Every row built here is marked as uploaded with an empty tip.
            stCODE_DATA.strState = "已上传";
            stCODE_DATA.strTip = "";
            stCODE_DATA.strInputWeight = record_Return_Data.data.busiData.inputWeight;
            stCODE_DATA.strEffectiveTypeCode = record_Return_Data.data.busiData.effectiveTypeCode;
            stCODE_DATA.strIOType = record_Return_Data.data.busiData.ioType;
            return stCODE_DATA;
        }

        /// <summary>
        /// 记录班次信息
        /// </summary>
        /// <param name="rankInfo"></param>
        public void SetRank(RankInfo rankInfo)
        {
            // The rank info is serialised to JSON only for the log; the form stores nothing from
            // it.
            string stRankInfo = new JavaScriptSerializer().Serialize(rankInfo);
            common.LogHelper.WriteLog("ScanGetOff_SetRank: GetRnakInfo " + stRankInfo, "");
        }

        public Form_ScanForArriveCar(NorrarelWebView webView)
        {
            // Form properties are set before the web view is added, so the view fills a form that
            // is already maximised and borderless.
            InitializeComponent();
            Core = new ScanForArriveCarCore();
            // Each name passed to BindObj is how the page script reaches that object, so renaming
            // one breaks the script calls that use it.
            webView.BindObj("obj_ScanForArriveCar", Core);
            VueCommonCore = new VueCommonFunction();
            webView.BindObj("obj_Common", VueCommonCore);
            fileCore = new FileCore();
            webView.BindObj("obj_File_Core", fileCore);
            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);
            globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);
            // The view joins the form's controls only after all six objects are bound.
            this.Controls.Add(webView);
            // Load runs last, when the web view already has the core objects bound and is part of
            // the form.
            Core.Load();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose; InitializeComponent creates
            // none, so components stays null unless something else assigns it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form_ScanForArriveCar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_ScanForArriveCar";
            this.Text = "Form_ScanForArriveCar";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
