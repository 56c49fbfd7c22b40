/*
 * Hosts the page's web view, creates the scan core and several helper objects, and binds each into
 * the view under a fixed name so page script can call them. Camera frames arrive through Display,
 * which hands them to the UI thread before ScanForDisCardCore puts them on the page.
 * LoadCameraEvent passes loading signals to the core, which attaches or removes its camera
 * handlers. setParam uses Core, so it only works after the constructor has run, and it copies the
 * login and machine data into both the core and the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Camera;
using LannoZo;
using HttpTransport;
using System.Drawing;

namespace ScanForDisCard
{
    public class Form_ScanForDisCard : Form, ICameraDisplay
    {
        public ScanForDisCardCore Core = null;
        public VueCommonFunction VueCommonCore = null;
        public FileCore fileCore = null;
        public HttpRequestCore httpRequestCore = null;
        public SystemCore systemCore = null;
        public GlobalDataCore globalDataCore = null;
        public LocalDataCore localDataCore = null;
        public CodeReaderCore codeReaderCore = null;
        /// <summary>
        /// Set once in the constructor and shared with Core, which pushes camera device state
        /// through it.
        /// </summary>
        private readonly DeviceItemsCore _deviceItemsCore = null;
        //登录参数
        LoginData_Return m_stLoginReturn = new LoginData_Return();
        //机器mac和ip，用于返回Auth的验证token的查询条件
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";
        public DWSCore dWSCore = null;
        private IContainer components = null;
        public Form_ScanForDisCard(NorrarelWebView webView)
        {
            InitializeComponent();
            //1.UI设备控件同步(名称/状态)的公共类
            _deviceItemsCore = DeviceItemInject.BindDeviceItemCore(webView);
            codeReaderCore = new CodeReaderCore();
            // The same CodeReaderCore is bound for page script and given to Core below. Core's
            // barcode handler calls it, so the assignment must happen before the page loads and
            // Core subscribes to scans.
            webView.BindObj("obj_CodeReader_Core", codeReaderCore);
            // Core receives this form and the device-items core so that it can reach both later.
            Core = new ScanForDisCardCore(webView, this, _deviceItemsCore);
            Core.codeReaderCore = codeReaderCore;
            webView.BindObj("obj_ScanFroDiscard", Core);
            VueCommonCore = new VueCommonFunction();
            webView.BindObj("obj_Common", VueCommonCore);
            fileCore = new FileCore();
            webView.BindObj("obj_File_Core", fileCore);
            dWSCore = new DWSCore();
            webView.BindObj("obj_DWS_Core", dWSCore);
            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);
            globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);
            localDataCore = new LocalDataCore();
            webView.BindObj("obj_LocalData_Core", localDataCore);
            //2.其他，如WebView加载到窗体上
            Controls.Add(webView);
        }

        public void SetThisImg(Image image)
        {
            // Runs on the UI thread when reached through Display.
            Core.showcaptureimage(image);
        }

        public void Display(Image image)
        {
            Action actionDel = () => { SetThisImg(image); };
            // BeginInvoke returns without waiting, so the image is used after Display returns. The
            // form's window handle must already exist for the call to succeed.
            this.BeginInvoke(actionDel);
        }
        public void LoadCameraEvent(bool loading)
        {
            // A value of true removes the core's scan and camera-state handlers, and false
            // attaches them again.
            Core.LoadDelegate(loading);
        }
        //系统初始化
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            Core.setParam(stLoginReturn, strMacAndIp, strMac, strIp);

            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            // Only these four login fields are copied into the form's own instance. Any other
            // fields of the passed object are not kept.
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            return true;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form_ScanForDisCard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1154, 560);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_ScanForDisCard";
            this.Text = "Form_ScanForDisCard";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
