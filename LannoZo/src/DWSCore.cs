/*
 * Links the DWS side of the program to the web page. DWSCore pushes package data strings to the
 * page's registered callback, forwards Hikvision acknowledgements to the shared HKSocket instance,
 * and sends container-code requests to the business gateway over HTTP. Callback and socket
 * failures are logged and swallowed, and the socket path returns false on failure. GenerateCarCode
 * has no try/catch, so its errors reach the caller. DWSInject binds a DWSCore to the web view as
 * "obj_DWS_Core".
 */
using System;
using CefSharp;
using FastReport;
using common;
using NORRAREL.Core.Common;
using BizEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HttpTransport;
using ElectronicScreen;
using System.Collections.Concurrent;
using Global;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;

namespace LannoZo
{
    /// <summary> 
    /// 功能：DWS 与 Web 程序交互的核心部分
    /// </summary>
    public class DWSCore : WebCore
    {
        private IJavascriptCallback DWSReceiveDataSetPackageData
        {
            get { return GetJavascriptCallback("DWSReceiveDataSetPackageData"); }
        }

        public void ReceiveDataSetPackageDataFunc(string arg)
        {
            try
            {
                // If the page has not registered "DWSReceiveDataSetPackageData", the callback is
                // null and nothing is sent. The catch only covers exceptions raised while starting
                // the call.
                DWSReceiveDataSetPackageData?.ExecuteAsync(arg);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("DWS数据发送给Vue失败:,值是:{0},原因是:{1}", arg, ex), "");
            }
        }

        /// <summary>
        /// 【海康】海康驱动回复回逻辑服务成功或者失败给海康
        /// </summary>
        /// <param name="sendDataType">数据类型</param>
        /// <param name="m_strValidState">标识ID 或 错误码</param>
        /// <returns>bool</returns>
        public bool HKSocketSynSendDataCallBack(SendDataType sendDataType, string m_strValidState)
        {
            try
            {
                // Passes null as the third argument. An exception from the socket layer is turned
                // into false, so callers see the same result as a refused send.
                return MyTcpSocket.HKSocket.GetHKSocket().SynSendDataCallBack(sendDataType, m_strValidState, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("海康驱动发给底层出现异常,原因是:" + ex, "");
                return false;
            }
        }

        public string GenerateCarCode(params object[] inputs)
        {
            // Builds the default request from local configuration: the MAC address, device type,
            // in/out flag and back-line flag, plus empty detail fields.
            var gatewayUtils = JObject.FromObject(new
            {
                localAddress = GlobalConfig.LocalMac,
                localDeviceType = GlobalConfig.CurrentDeviceType + string.Empty,
                webClientDetailEntity = new
                {
                    interfaceType = "",
                    inOutflag = GlobalConfig.InOutFlag,
                    isBacklinestatus = GlobalConfig.IsBackLine,
                    expressNumber = "",
                    codeName = "",
                    codeValue = ""
                }
            });

            // Takes the first page argument as a dictionary. Merging it into the defaults adds or
            // overrides properties, and a nested webClientDetailEntity is merged into the default
            // one. For example, {"webClientDetailEntity":{"expressNumber":"X"}} sets only
            // expressNumber and leaves inOutflag unchanged.
            var pDic = WebUtils.GetDicValue(inputs, 0);
            var p = JObject.FromObject(pDic);
            gatewayUtils.Merge(p);
            var value = JsonConvert.SerializeObject(gatewayUtils);
            // The request is posted with a timeout argument of 10000. The parsed JObject response
            // is serialized back to a string for the page.
            var content = HttpHelper.HttpPost<JObject>(string.Format("http://{0}/Norrarel_BusiGateway/client/automation/get171Container", ServiceConfigHelper.ServerIP), value, 10000);
            return JsonConvert.SerializeObject(content);
        }
    }

    public static class DWSInject
    {
        public static DWSCore BindDWSCore(this NorrarelWebView webView)
        {
            var manager = new DWSCore();
            webView.BindObj("obj_DWS_Core", manager);
            return manager;
        }

        /// <summary>
        ///     绑定DWS的API与Web.
        /// </summary>
        public static void BindDWSCore(this NorrarelWebView webView, DWSCore core)
        {
            webView.BindObj("obj_DWS_Core", core);
        }
    }
}
