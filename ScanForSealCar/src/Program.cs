/*
 * Enables visual styles, then has ScreenStart run the app with the page address, a factory
 * building the form around a web view, and a hook wiring websocket callbacks to that form.
 */
using System;
using System.Windows.Forms;
using LannoZo;

namespace ScanForSealCar
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetScanForSealCarFrm(), webView => new Form_ScanForSealCar(webView), (webSocket, form) =>
            {
                // The cast assumes the form passed in is the one the factory built.
                var screen = (Form_ScanForSealCar)form;
                webSocket.RegisterSealCarCallBack(screen.OutboundGetoffCallBack);
                webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
                webSocket.RegisterRankCallBack(screen.SetRank);
            });
        }
    }
}
