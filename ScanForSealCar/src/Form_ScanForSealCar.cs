/*
 * Hosts a web view and binds one instance each of six helper objects to it under fixed names, then
 * places the view on the form. The public methods pass login parameters, configuration and
 * websocket results straight to the single ScanForSealCarCore made in the constructor, so they
 * rely on the constructor having run. InputDataModel is a plain holder of input strings.
 */
using System;
using System.Windows.Forms;
using LannoZo;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using BizEntity;
using NORRAREL.Automation.Model;
using common;

namespace ScanForSealCar
{
    public partial class Form_ScanForSealCar : Form
    {

        private ScanForSealCarCore scanForSealCarCore;
        private VueCommonFunction vueCommonFunction;
        public FileCore fileCore;
        public HttpRequestCore httpRequestCore;
        public SystemCore systemCore;
        public GlobalDataCore globalDataCore;

        public Form_ScanForSealCar(NorrarelWebView webView)
        {
            // Runs first so the designer settings, borderless and maximized, are applied before
            // the web view is added.
            InitializeComponent();

            // The forwarding methods below all use this one instance, which is also shared with
            // the web view under the name obj_ScanForSealCar.
            this.scanForSealCarCore = new ScanForSealCarCore();
            webView.BindObj("obj_ScanForSealCar", this.scanForSealCarCore);

            this.vueCommonFunction = new VueCommonFunction();
            webView.BindObj("obj_Common", vueCommonFunction);

            fileCore = new FileCore();
            webView.BindObj("obj_File_Core", fileCore);

            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);

            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);

            globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);


            // Added only after every binding is made, so the view joins the form with all six
            // names already registered.
            this.Controls.Add(webView);
        }

        /// <summary>
        /// 数据接收回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receiveDataEventArgs"></param>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            // Logs the data type and raw JSON of each message before anything else runs.
            LogHelper.WriteLog("ScanGetOff_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType.ToString() + " JsonData=" + receiveDataEventArgs.JsonData);
            this.Invoke(new Action(() =>
            {
            })); 
        }
        /// <summary>
        /// Forwards the four values unchanged and always returns true, whatever the core does.
        /// </summary>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            scanForSealCarCore.setParam(stLoginReturn, strMacAndIp, strMac, strIp);
            return true;
        }

        /// <summary>
        /// Also returns true unconditionally; the core call's outcome is not reported.
        /// </summary>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            scanForSealCarCore.SetConfigData(stSoundPath, iSysType, strSystemType);
            return true;
        }

        /// <summary>
        /// Registered as the seal-car websocket callback in Program.Main and handed straight to the
        /// core.
        /// </summary>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            scanForSealCarCore.OutboundGetoffCallBack(stReturnData);
        }

        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            scanForSealCarCore.OutboundGetoffPortCallBack(stReturnData);
        }

        /// <summary>
        /// 从表格中删除数据
        /// </summary>
        /// <param name="strCode"></param>
        private void deleteDataFromList(string strCode)
        {
            scanForSealCarCore.deleteDataFromList(strCode);   
        }

        public void SetRank(RankInfo obj)
        {
        }
    }

    /// <summary>
    /// Every field, loading volume included, is a string, so numeric input stays as text.
    /// </summary>
    public class InputDataModel
    {
        public string input_ScanCode { get; set; }
        public string input_CarSignNum { get; set; }
        public string input_CarCode { get; set; }
        public string input_LastSignatureNum { get; set; }
        public string input_MidSignatureNum { get; set; }
        public string input_LineNum { get; set; }
        public string input_LineNumName { get; set; }
        public string input_LoadingVolume { get; set; }
    }
}
