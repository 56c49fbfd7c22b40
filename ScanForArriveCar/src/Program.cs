using System;
using System.Windows.Forms;
using LannoZo;

namespace ScanForArriveCar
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
            // Blocks on this STA thread until the main form closes.
            ScreenStart.Run(args, WebAddress.GetScanForArriveCarFrm(), webView => new Form_ScanForArriveCar(webView), (webSocket, form) =>
            {
                var screen = (Form_ScanForArriveCar)form;
                webSocket.RegisterArriveCarCallBack(screen.OutboundGetoffCallBack);
                webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
                webSocket.RegisterRankCallBack(screen.SetRank);
            });
        }
    }
}
