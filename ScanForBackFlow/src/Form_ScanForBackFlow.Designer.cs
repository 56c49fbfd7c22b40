using System;
using System.Windows.Forms;
using BizEntity;
using common;

using System.Drawing;
using System.Drawing.Imaging;

namespace ScanForBackFlow
{
    public class Form_ScanForBackFlow : Form, Camera.ICameraDisplay
    {

        public ScanForBackFlowCore Core;
        public HttpTransport.VueCommonFunction VueCommonCore;
        public LannoZo.FileCore fileCore;
        public LannoZo.HttpRequestCore httpRequestCore;
        public LannoZo.SystemCore systemCore;
        public LannoZo.GlobalDataCore globalDataCore;
        public LannoZo.LocalDataCore localDataCore;
        public LannoZo.CodeReaderCore codeReaderCore;
        private readonly LannoZo.DeviceItemsCore _deviceItemsCore;
        private HttpTransport.LoginData_Return m_stLoginReturn = new HttpTransport.LoginData_Return();
        private HttpTransport.MyHttpTransport myHttpTransport = new HttpTransport.MyHttpTransport();
        public LannoZo.DWSCore dWSCore;
        private System.ComponentModel.IContainer components = null;

        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";


        public Form_ScanForBackFlow(LannoZo.NorrarelWebView webView)
        {
            InitializeComponent();

            _deviceItemsCore = LannoZo.DeviceItemInject.BindDeviceItemCore(webView);

            codeReaderCore = new LannoZo.CodeReaderCore();
            webView.BindObj("obj_CodeReader_Core", codeReaderCore);

            Core = new ScanForBackFlowCore(webView, this, _deviceItemsCore);
            Core.codeReaderCore = codeReaderCore;
            webView.BindObj("obj_ScanForBackFlow", Core);

            VueCommonCore = new HttpTransport.VueCommonFunction();
            webView.BindObj("obj_Common", VueCommonCore);

            fileCore = new LannoZo.FileCore();
            webView.BindObj("obj_File_Core", fileCore);

            dWSCore = new LannoZo.DWSCore();
            webView.BindObj("obj_DWS_Core", dWSCore);

            httpRequestCore = new LannoZo.HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);

            systemCore = new LannoZo.SystemCore();
            webView.BindObj("obj_System_Core", systemCore);

            globalDataCore = new LannoZo.GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);

            localDataCore = new LannoZo.LocalDataCore();
            webView.BindObj("obj_LocalData_Core", localDataCore);
            Controls.Add(webView);
        }

        public Boolean setParam(HttpTransport.LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            Core.setParam(stLoginReturn, strMacAndIp, strMac, strIp);

            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;
        }

        public void SetThisImg(Image image)
        {
            Core.showcaptureimage(image);
        }

        public void Display(Image image)
        {
            Action action = () =>
            {
                SetThisImg(image);
            };
            this.BeginInvoke(action);
        }

        private void Form_ScanForBackFlow_Load(object sender, EventArgs e)
        {
            Camera.CodeReader.CameraDisplay = this;

            Control.CheckForIllegalCrossThreadCalls = false;

            CheckForIllegalCrossThreadCalls = false;
        }


        public void ReceiveDataEvent(object sender, MyTcpSocket.ReceiveDataEventArgs receiveDataEventArgs)
        {
            dWSCore.ReceiveDataSetPackageDataFunc(Newtonsoft.Json.JsonConvert.SerializeObject(receiveDataEventArgs));
        }

        public void LoadCameraEvent(Boolean loading)
        {
            Core.LoadDelegate(loading);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form_ScanForBackFlow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1176, 616);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "Form_ScanForBackFlow";
            this.Text = "Form_ScanForBackFlow";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form_ScanForBackFlow_Load);
            this.ResumeLayout(false);
        }
    }
}
