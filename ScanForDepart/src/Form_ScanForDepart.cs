/*
 * A borderless, maximized WinForms window that creates several bridge objects and binds each into
 * the supplied web view under a fixed name so page script can call into them. It then adds the web
 * view as a child control. Parameter and configuration setup is forwarded to ScanForDepartCore. In
 * Crazy mode, a background thread polls a shared package queue every 20ms. Each non-empty code
 * goes to the thread pool and is replayed on the UI thread as a scan through ScanAreaClick.
 * Dispose raises a volatile flag that ends the polling loop, and socket receive events are logged
 * and then handled on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using LannoZo;
using MyTcpSocket;
using common;
using BizEntity;
using MyWebSocket;
using HttpTransport;

namespace ScanForDepart
{
    /// <summary>
    /// Host form: the core objects created in the constructor are what the embedded page talks to,
    /// so their lifetime follows this form.
    /// </summary>
    public class Form_ScanForDepart : Form
    {
        /// <summary>
        /// 离线截单核心
        /// </summary>
        ScanForDepartCore scanForDepartCore;

        /// <summary>
        /// Vue公共功能
        /// </summary>
        VueCommonFunction vueCommonFunction;

        /// <summary>
        /// 文件核心
        /// </summary>
        public FileCore fileCore;

        /// <summary>
        /// Http请求核心
        /// </summary>
        public HttpRequestCore httpRequestCore;

        /// <summary>
        /// 系统核心
        /// </summary>
        public SystemCore systemCore;

        /// <summary>
        /// 全局数据核心（只能里面的方法和JS交互）
        /// </summary>
        public GlobalDataCore globalDataCore;

        MyHttpTransport myHttpTransport = new MyHttpTransport();
        public string m_strMacAndIp = "";  //对获取的MAC，IP进行合并处理
        public string m_strMac = "";
        public string m_strIp = "";
        private LoginData_Return m_stLoginReturn;
        private string strOperSuccessVoice = "";    //成功提示音路径
        private string strOperFailVoice = "";    //失败提示音路径
        private string strRouteFailVoice = "";    //路由失败提示音路径
        private string strWarnVoice = "";//告警提示音路径
        private string strPackFillVoice = "";//待重录件提示音路径
        private string strWantedPackVoice = "";//追单提示音路径
        private string strPauseVoice = "";//暂停封发提示音路径
        private string strStartByDVoice = "";//日结开始封发提示音路径
        System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();

        /// <summary>
        /// Forwards login data and MAC/IP values to the scan core and returns its result; the core
        /// is created in the constructor, so this only works on a constructed form.
        /// </summary>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            return scanForDepartCore.setParam(stLoginReturn, strMacAndIp, strMac, strIp); 
        }

        /// <summary>
        /// Forwards the sound paths and system type to the scan core and returns its result
        /// unchanged.
        /// </summary>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            return scanForDepartCore.SetConfigData(stSoundPath, iSysType, strSystemType);
        }

        /// <summary>
        /// InitializeComponent runs first so the form's layout and Load handler exist before the
        /// web view is bound and added.
        /// </summary>
        public Form_ScanForDepart(NorrarelWebView webView)
        {

            InitializeComponent();
            scanForDepartCore = new ScanForDepartCore();
            // The string passed to BindObj is the name script uses to reach the object, so
            // renaming any of these binding names breaks the page's calls.
            webView.BindObj("obj_ScanForDepart", scanForDepartCore);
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

            // The web view is added after all objects are bound, so it becomes visible with every
            // bridge object already in place.
            this.Controls.Add(webView);

            HKSocket = HKSocket.GetHKSocket();
        }

        /// <summary>
        /// The log line is written on the calling thread before Invoke, so it is recorded even when
        /// the switch does nothing for the type. Invoke blocks the caller until the UI thread has
        /// run the delegate.
        /// </summary>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            LogHelper.WriteLog("ScanGetOff_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType + " JsonData=" + receiveDataEventArgs.JsonData, "");
            this.Invoke(new Action(() =>
            {
                switch (receiveDataEventArgs.ReceiveDataType)
                {
                    case ReceiveDataType.AIRBUS:
                        //航班旅客信息运力更新
                        break;

                    case ReceiveDataType.PLANE:
                        //航班台账信息更新
                        break;

                    case ReceiveDataType.PLANENO:
                        //航班台账信息单号更新
                        break;

                    case ReceiveDataType.SUMMSSAGE:
                        //飞机汇总信息变更
                        break;

                    case ReceiveDataType.GATE:
                        //登机口台账信息更新
                        break;

                    case ReceiveDataType.CHECKTABLE:
                        //值机台账卡口信息更新
                        break;

                    case ReceiveDataType.SERVICE:
                        //服务台账信息更新
                        break;

                    case ReceiveDataType.CARUSAGE:
                        //车辆使用台账信息更新
                        break;

                    case ReceiveDataType.FLIGHTAIRPORT:
                        //航线航段台账信息更新
                        break;
                }
            }));
        }

        #region 电子秤使用
        bool cameraPictureBigger = false;
        private void pctbx_imgShow_Click(object sender, EventArgs e)
        { }
        #endregion

        private void button_Save_Click(object sender, EventArgs e)
        {
        }

        private void button_Modify_Click(object sender, EventArgs e)
        {
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
        }
        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
        }
        public void SetRank(RankInfo rankInfo)
        {
        }
        //分拣批次
        static string[] linePrefixRuleIds = { "ENT", "LTL", "FLT", "MOT", "OTH", "WAC", "RAL", "TPL", "RAL", "BUS", "TFS" };
        public static int MAX_LIST_NUM = 50;  //最多显示的扫描记录
        /// <summary>
        /// 彻底下车
        /// </summary>
        private void CrazyGetOff(object strPackageData)
        {
            // 队列中的单号按扫描处理
            Package_DataByQueue stPackageData = (Package_DataByQueue)strPackageData;
            // Invoke moves the scan onto the UI thread, so items queued concurrently still run one
            // at a time in message order, and each pool thread waits for its own scan to finish.
            this.Invoke(new Action(() => scanForDepartCore.ScanAreaClick(new InputDataModel { input_ScanCode = stPackageData.code })));
        }

        #region 串口与TCP绑定部分
        //tcp连接
        HKSocket HKSocket;
        #endregion

        #region webSocket GetOff 初始化Form绑定
        public double m_IntVolumnWeightDenominator = -1.00; //默认的体积重量系数
        #endregion

        private int nTotalScanNum = 0;
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        { }
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // Port results from the websocket are handed straight to the scan core.
            scanForDepartCore.OutboundGetoffPortCallBack(stReturnData);
        }
        private void Form1_Load(object sender, EventArgs e)
        {
        }

        //错误提示
        private void label_scanReturnError_MouseHover(object sender, EventArgs e)
        {
            // The cast assumes this handler is attached only to Label controls; the tooltip shows
            // the label's own text, so long error messages can be read in full.
            Label labelError = (Label)sender;
            tslb.SetToolTip(labelError, labelError.Text);
        }

        private void label_scanReturnError_MouseLeave(object sender, EventArgs e)
        {
            // Clears ShowAlways so the tooltip is not kept visible once the pointer leaves the
            // label.
            tslb.ShowAlways = false;
        }

        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }

        private void comboBoxOrgCode_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void Form_ScanForDepart_Load(object sender, EventArgs e)
        {
            // The queue thread starts only in Crazy mode; in other modes this Load handler does
            // nothing and the queue is not read here.
            if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == ModeType.Crazy)
            {
                var ThreadForStart = new Thread(new ThreadStart(ProcessQueue));
                // Marking it as a background thread means it will not keep the process alive after
                // the last foreground thread ends.
                ThreadForStart.IsBackground = true;
                ThreadForStart.Start();
            }
        }

        /// <summary>
        /// The field is volatile so the polling thread sees the write made by Dispose on another
        /// thread instead of a stale cached value.
        /// </summary>
        private volatile bool m_bStopQueue = false;

        //封发界面线程（每隔20ms从队列中取出一个数据）
        private void ProcessQueue()
        {
            QueueForPackage queuePackage = QueueForPackage.GetQueuePachage();
            // This loop runs until the form is disposed.
            while (!m_bStopQueue)
            {
                //每隔20ms从队列中取出一个数据
                Package_DataByQueue stPackageData = queuePackage.GetQueueForGetoff();
                // Null or empty codes are skipped, and the loop still sleeps before polling again.
                // For example, a code of "" triggers no scan.
                if (stPackageData.code != null && stPackageData.code != string.Empty)
                {
                    // Dispatching to the pool keeps this loop from blocking on the UI Invoke, so
                    // several packages can be waiting for the UI thread at once.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(CrazyGetOff), stPackageData);
                }
                // The 20ms sleep caps the loop at roughly 1000/20 = 50 items per second, minus the
                // time each GetQueueForGetoff call takes.
                Thread.Sleep(20);
            }
        }
        #region Dispose
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <filterpriority>2</filterpriority>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="*AllFiles*" PathDiscovery="*AllFiles*" />
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" />
        /// 	<Permission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode, Infrastructure" />
        /// 	<IPermission class="System.Security.Permissions.UIPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Window="AllWindows" />
        /// </PermissionSet>
        protected override void Dispose(bool disposing)
        {
            // The flag is set before anything is disposed; the loop notices it only after its
            // current sleep, and the thread is not joined, so a pool item may still Invoke briefly
            // afterwards.
            m_bStopQueue = true;
            // InitializeComponent here never assigns components, so the null check is what keeps
            // this call from throwing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form_ScanForDepart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_ScanForDepart";
            this.Text = "Form_ScanForDepart";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form_ScanForDepart_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The tooltip is created in a field initializer outside the components container and is
        /// shared by every error label that uses the hover handler.
        /// </summary>
        private System.Windows.Forms.ToolTip tslb = new System.Windows.Forms.ToolTip();
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
