/*
 * Starts the WinForms application for this screen by handing ScreenStart.Run four things: the
 * command-line arguments, this screen's web address, a factory that wraps the web view in
 * ScanForOutboundGetOffForm, and the callback registrar below.
 */
using PostSharp.Patterns.Diagnostics;
using System;
using System.Windows.Forms;
using LannoZo;
using MyWebSocket;

namespace ScanForOutbound_GetOff
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        [Log]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, so it comes ahead of ScreenStart.Run.
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetScanForOutboundGetOffFrm(), webView => new ScanForOutboundGetOffForm(webView), RegisterCallBacks);
        }

        /// <summary>
        /// The gateway websocket's 下车 answers, chutes, voice floors, volumes and ranking go to the form.
        /// </summary>
        private static void RegisterCallBacks(MyWebSocketClass webSocket, Form form)
        {
            // The cast assumes this is the form built by the factory in Main; any other form type
            // throws InvalidCastException here.
            var getOff = (ScanForOutboundGetOffForm)form;
            webSocket.RegisterOutboundGetoffCallBack(getOff.OutboundGetoffCallBack);
            webSocket.RegisterPortCallBack(getOff.OutboundGetoffPortCallBack);
            webSocket.RegisterVoiceLayerCallBack(getOff.VoiceLayerCallBack);
            webSocket.RegisterVolumnCallBack(getOff.SetWebSocketVolumn);
            webSocket.RegisterRankCallBack(getOff.SetRank);
        }
    }
}
