/*
 * Pushes package data from the host into the embedded page. CodeReaderCore resolves a JavaScript
 * callback named CodeReaderSetPackageData and invokes it with a string. The inject helpers expose
 * an instance to the page as obj_CodeReader_Core.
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
    public class CodeReaderCore : WebCore
    {
        /// <summary>
        /// Evaluated on every access, so each send resolves the callback anew.
        /// </summary>
        private IJavascriptCallback CodeReaderSetPackageData => GetJavascriptCallback("CodeReaderSetPackageData");
        public void CodeReaderSetPackageDataFunc(string arg2)
        {
            try
            {
                common.LogHelper.WriteLog("CodeReaderSetPackageDataFunc数据发送开始:" + arg2, "");
                // A null callback skips the call, but the success line below is still logged. The
                // returned task is not awaited, so only errors raised while starting the call
                // reach the catch.
                CodeReaderSetPackageData?.ExecuteAsync(arg2);
                common.LogHelper.WriteLog("CodeReaderSetPackageDataFunc数据发送成功:" + arg2, "");
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog($"setpackage数据发送失败:,值是:{arg2},原因是:{ex}", "");
            }
        }
    }

    public static class CodeReaderInject
    {
        public static CodeReaderCore BindCodeReaderCore(this NorrarelWebView webView)
        {
            var core = new CodeReaderCore();

            webView.BindObj("obj_CodeReader_Core", core);

            return core;
        }

        public static void BindCodeReaderCore(this NorrarelWebView webView, CodeReaderCore core)
        {
            webView.BindObj("obj_CodeReader_Core", core);
        }
    }
}
