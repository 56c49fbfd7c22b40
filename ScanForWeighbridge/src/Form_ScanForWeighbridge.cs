/*
 * Hosts a web view in a borderless, maximized window and exposes a fixed set of core objects to
 * its script, each under its own name such as obj_Weight_Core. Weighbridge events arrive through
 * ReceiveDataEvent. It logs each event, passes a JSON copy of the whole event to the DWS core,
 * then hands the decoded payload to the item core or the tare core, depending on the page that the
 * ScanForWeighbridge core reports as active. The HKSocket client is kept in a static field that
 * every instance of the form shares.
 */
using System.Windows.Forms;
using LannoZo;
using MyTcpSocket;
using Newtonsoft.Json;
using BizEntity;
using System.Drawing;
using System.Web.Script.Serialization;
using common;

namespace ScanForWeighbridge
{
    public class Form_ScanForWeighbridge : Form
    {
        /// <summary>
        /// The item and tare cores are the only receivers of decoded package and error data; the
        /// list core and the other cores are only bound to the page here.
        /// </summary>
        public ScanForWeighbridgeItemCore itemCore;
        public ScanForWeighbridgeTareCore tareCore;
        public ScanForWeighbridgeListCore listCore;
        public ScanForWeighbridgeCore Core;

        public LannoZo.FileCore fileCore;

        public LannoZo.HttpRequestCore httpRequestCore;

        public LannoZo.SystemCore systemCore;

        public LannoZo.GlobalDataCore globalDataCore;

        public LannoZo.CameraCore cameraCore;

        public LannoZo.CodeReaderCore codeReaderCore;

        public LannoZo.WeightCore weightCore;

        public LannoZo.DWSCore dWSCore;
        public LannoZo.ZalradorServiceCore zalradorServiceCore;
        public LannoZo.GaldaLorCore galdaLorCore;


        /// <summary>
        /// 封轴器客户端
        /// </summary>
        public static HKSocket HKSocket;

        public Form_ScanForWeighbridge(NorrarelWebView webView)
        {

            //初始化绑定js对象
            itemCore = new ScanForWeighbridgeItemCore();
            // The first argument is the name the object is bound under in the web view. All
            // bindings are made before InitializeComponent runs and before the view is added to
            // the form.
            webView.BindObj("obj_ScanForWeighbridgeItem", itemCore);
            tareCore = new ScanForWeighbridgeTareCore();
            webView.BindObj("obj_ScanForWeighbridgeTare", tareCore);

            listCore = new ScanForWeighbridgeListCore();
            webView.BindObj("obj_ScanForWeighbridgeList", listCore);

            Core = new ScanForWeighbridgeCore();
            webView.BindObj("obj_ScanForWeighbridge", Core);
            //初始化通用模块
            weightCore = new LannoZo.WeightCore();
            webView.BindObj("obj_Weight_Core", weightCore);

            cameraCore = new LannoZo.CameraCore();
            webView.BindObj("obj_Camera_Core", cameraCore);

            fileCore = new LannoZo.FileCore();
            webView.BindObj("obj_File_Core", fileCore);

            httpRequestCore = new LannoZo.HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);

            systemCore = new LannoZo.SystemCore();
            webView.BindObj("obj_System_Core", systemCore);

            globalDataCore = new LannoZo.GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);
            dWSCore = new LannoZo.DWSCore();
            webView.BindObj("obj_DWS_Core", dWSCore);


            zalradorServiceCore = new LannoZo.ZalradorServiceCore();
            webView.BindObj("obj_ZalradorService_Core", zalradorServiceCore);


            galdaLorCore = new LannoZo.GaldaLorCore();
            webView.BindObj("obj_GaldaLor_Core", galdaLorCore);


            InitializeComponent();


            this.Controls.Add(webView);

            // Assigned on each construction from HKSocket.GetHKSocket, so the static field holds
            // whatever the most recently built form obtained.
            HKSocket = MyTcpSocket.HKSocket.GetHKSocket();
        }


        #region 事件

        /// <summary>
        /// 地磅称重数据接收
        /// </summary>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            LogHelper.WriteLog("Weighbridge_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType + " JsonData=" + receiveDataEventArgs.JsonData, "");
            // The full event, type and raw JSON included, is serialized with Json.NET and passed
            // on before the type check. The DWS core therefore also sees Error events and any
            // event type that falls to the default case below.
            dWSCore.ReceiveDataSetPackageDataFunc(JsonConvert.SerializeObject(receiveDataEventArgs));
            switch (receiveDataEventArgs.ReceiveDataType)
            {
                case ReceiveDataType.SendData:
                    // ActivePage is compared as an exact string. Any value other than "item" or
                    // "tare", null included, goes to the default branch, where the package data is
                    // logged but not delivered.
                    switch (Core.ActivePage)
                    {
                        //打签界面
                        case "item":
                            // The payload is read from the string form of JsonData with a new
                            // JavaScriptSerializer and decoded into Package_Data.
                            itemCore.SetPackageData(new JavaScriptSerializer().Deserialize<Package_Data>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        //去皮界面
                        case "tare":
                            tareCore.SetPackageData(new JavaScriptSerializer().Deserialize<Package_Data>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        default:
                            LogHelper.WriteLog("地磅称重数据接收出现异常:没有收到界面传入的激活页面的变量", "");
                            break;
                    }
                    break;
                case ReceiveDataType.Error:
                    switch (Core.ActivePage)
                    {
                        //打签界面
                        case "item":
                            // Error payloads follow the same page routing but are decoded as
                            // ErrorInfo_Data.
                            itemCore.SetErrorInfo(new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        //去皮界面
                        case "tare":
                            tareCore.SetErrorInfo(new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(receiveDataEventArgs.JsonData.ToString()));
                            break;
                        default:
                            LogHelper.WriteLog("地磅称重数据接收出现异常:没有收到界面传入的激活页面的变量", "");
                            break;
                    }
                    break;
                // Event types other than SendData and Error reach only the log and the DWS core.
                default:
                    break;
            }
        }

      


        /// <summary>
        /// 地磅语言层获取的数据回调（供前台调用）
        /// </summary>
        public void VoiceLayerCallBack(BizEntity.VoiceLayerInfo obj)
        { }

        /// <summary>
        /// 地磅设置音量回调（供前台调用）
        /// </summary>
        public void SetWebSocketVolumn(BizEntity.WebSocketVolumnInfo obj)
        { }


        public void OutboundGetoffPortCallBack(MyWebSocket.Return_Port_Websocket obj)
        { }

        /// <summary>
        /// 地磅称重图片数据回传回调（供前台调用）
        /// </summary>
        public void SetRank(BizEntity.RankInfo obj)
        { }


        public void OutboundGetoffCallBack(MyWebSocket.Return_Data_Websocket obj)
        { }




        #endregion
        #region Windows 窗体设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was assigned. base.Dispose runs in every case
            // and releases the form's child controls, including the web view.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Form_ScanForWeighbridge";
            this.Text = "Form_ScanForWeighbridge";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
