/*
 * Forwards WebSocket messages received by the host to the embedded page by invoking its
 * WebSocketDataSend JavaScript callback. The inject helpers bind an instance as
 * obj_WebSocketDataSend_Core.
 */
using System;
using System.Collections.Concurrent;
using CefSharp;
using CefSharp.WinForms;
using LannoZo;
using BizEntity.Modles.ViewModel;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Drawing.Printing;
using FastReport;
using common;
using System.Management;
using LannoZo.BZJL;
using LannoZo.Models;

namespace LannoZo
{
    public class WebSocketDataSendCore : WebCore
    {
        /// <summary>
        /// Evaluated on every access, so each send resolves the callback anew.
        /// </summary>
        private IJavascriptCallback WebSocketDataSend => GetJavascriptCallback("WebSocketDataSend");
        /// <summary>
        /// 发送WebSocket数据给vue
        /// </summary>
        public void WebSocketDataSendFunc(string strMessage)
        {
            try
            {
                // Skipped silently when the callback is null. The task is not awaited, so only
                // errors thrown while starting the call are caught and logged.
                WebSocketDataSend?.ExecuteAsync(strMessage);
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("客户端数推送给vue失败:" + ex.ToString(), "");
            }
        }
    }

    public static class WebSocketDataSendInject
    {
        public static WebSocketDataSendCore BindWebSocketDataSendCore(this NorrarelWebView webView)
        {
            var core = new WebSocketDataSendCore();

            webView.BindObj("obj_WebSocketDataSend_Core", core);

            return core;
        }

        public static void BindWebSocketDataSendCore(this NorrarelWebView webView, WebSocketDataSendCore core)
        {
            webView.BindObj("obj_WebSocketDataSend_Core", core);
        }
    }
}
