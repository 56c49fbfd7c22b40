/*
 * Hosts the calibration page in a web view and exposes the core, HTTP, global data and file
 * helpers to page script under fixed names. On load, if the shared HK socket exists, InitVal runs
 * at once when the socket is connected, and again on every later connect. InitVal sends the
 * calibration status and the table-head watermark, and sends the pass-through setting when a
 * second master MAC is configured. In socket data passed to HkSocketOnOnReceiveData, a CodeCheck
 * for a BDFM code is answered with the code plus "|001", and every payload is forwarded to the
 * page.
 */
using System;
using System.Windows.Forms;
using BizEntity;
using MyTcpSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LannoZo;
using HttpTransport;
using NORRAREL.Automation.AcceptData;

namespace Bdfm
{
    public class BdfmWebView : WebViewForm
    {
        /// <summary>
        /// Static, so all instances share the socket from GetHKSocket; each constructor call
        /// reassigns it.
        /// </summary>
        private static HKSocket _hkSocket;
        private LoginData_Return _stLoginReturn;
        private readonly BdfmCore _bdfmCore;
        private readonly HttpRequestCore _httpRequest_Core;
        private readonly GlobalDataCore _globalDataCore;
        private readonly FileCore _fileCore;
        /// <summary>
        /// Separate instance reference, fetched lazily and used only for the CodeCheck reply.
        /// </summary>
        private HKSocket HK_Socket;

        public BdfmWebView(string url) : base(new NorrarelWebView(url))
        {
            this.Load += OnLoad;

            _bdfmCore = new BdfmCore();
            // The names given here are the ones page script must use to reach these objects.
            _webView.BindObj("obj_bdfm_core", _bdfmCore);

            _httpRequest_Core = new HttpRequestCore();
            _webView.BindObj("obj_HttpRequest_Core", _httpRequest_Core);

            _globalDataCore = new GlobalDataCore();
            _webView.BindObj("obj_GlobalData_Core", _globalDataCore);

            _fileCore = new FileCore();
            _webView.BindObj("obj_File_Core", _fileCore);
            _hkSocket = HKSocket.GetHKSocket();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Without a socket, InitVal never runs.
            if (_hkSocket != null)
            {
                if (_hkSocket.IsConnected())
                {
                    InitVal();
                }
                // Registered after the immediate call, so InitVal runs again on each reconnect.
                _hkSocket.Connected += () =>
                {
                    InitVal();
                };
            }
        }

        /// <summary>
        /// 页面diaplay为none
        /// </summary>
        public void OnHide()
        {
        }

        public void InitVal()
        {
            // The sleeps between sends block the calling thread for 300 ms, or 400 ms when the
            // pass-through setting is also sent.
            System.Threading.Thread.Sleep(100);
            SendBdfmStatus("1");
            System.Threading.Thread.Sleep(100);
            SendWaterMark();
            System.Threading.Thread.Sleep(100);
            // Defaults to empty when the bdfm sendport setting is absent.
            BdfmConfig.SendPort= common.NorrarelSetting.Instance.Get("bdfm", "sendport", "");
            if (!string.IsNullOrEmpty("bdfm"))   //log
                common.LogHelper.WriteLog("标定箱发送格口："+ BdfmConfig.SendPort);
            // The pass-through setting is sent only when elrolin mastermac2 is configured.
            if (!string.IsNullOrEmpty(common.NorrarelSetting.Instance.Get("elrolin", "mastermac2", "")))
            {
                System.Threading.Thread.Sleep(100);
                SendExceptionLatticeNo();
            }
        }
        public void HkSocketOnOnReceiveData(object sender, ReceiveDataEventArgs receivedataeventargs)
        {
            if (HK_Socket == null)
            {
                HK_Socket = HKSocket.GetHKSocket();
            }
            var jsonData = JObject.Parse(receivedataeventargs.JsonData.ToString());
            var dataType = jsonData["DataType"].Value<string>();
            if (dataType == "CodeCheck")
            {
                var code = jsonData["code"].Value<string>();
                var response = NORRARELHttpTransport.CheckCodesAndType(new string[] { code }, null, null, false);

                if (response.Type == "BDFM" && response.ResultCode == "200" && dataType == "CodeCheck")
                {

                    // Replies on the socket with the code plus "|001".
                    HK_Socket.SynSendDataCallBack(SendDataType.sendtexttoserver, code + "|001");
                }
            }

            // Every payload, whether CodeCheck or not, is forwarded to the page unchanged.
            _bdfmCore.ReceiveServerMsg(receivedataeventargs.JsonData.ToString());
        }

        /// <summary>
        /// 传入sso返回的参数
        /// </summary>
        /// <param name="stLoginReturn"></param>
        public bool SetParam(LoginData_Return stLoginReturn)
        {
            _stLoginReturn = stLoginReturn;
            return true;
        }

        public void SendBdfmStatus(string status)
        {
            var j = new
            {
                DataType = "bdfm",
                Value = status
            };
            var send = JsonConvert.SerializeObject(j);
            _hkSocket.SynSendDataCallBack(SendDataType.UpdateBdfmStatus, send);
        }
        private void SendWaterMark()
        {
            // Needs SetParam to have run first. Fields are joined with "|": org code, org name,
            // then a fixed 005 and calibration label.
            _hkSocket.SynSendDataCallBack(SendDataType.UpDateTableHead, _stLoginReturn.orgCode + "|" + _stLoginReturn.orgName + "|005|校秤");
        }

        private void SendExceptionLatticeNo()
        {
            // Sends the value of the first entry keyed "through"; when there is no such entry or
            // the list is null, "0" is sent instead.
            bool findThroughMode = false;
            if (Global.GlobalConfig.ClientConfigData != null)
            {
                foreach (HttpTransport.DataService.PrintManagementService.ClientConfigModel configdata in Global.GlobalConfig.ClientConfigData)
                {
                    if (configdata?.Key == "through")
                    {
                        findThroughMode = true;
                        _hkSocket.SynSendDataCallBack(SendDataType.SendThroughConfig, configdata.Value);
                        if (configdata.Value == "1")
                        {
                            common.LogHelper.WriteLog("客户端直通模式");
                        }
                        break;
                    }
                }
            }
            if (!findThroughMode)
            {
                _hkSocket.SynSendDataCallBack(SendDataType.SendThroughConfig, "0");
            }
        }
    }
}
