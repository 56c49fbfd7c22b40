using System;
using System.Windows.Forms;
using LannoZo;

namespace ScanForDepart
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
            ScreenStart.Run(args, WebAddress.GetScanForDepartFrm(), webView => new Form_ScanForDepart(webView), (webSocket, form) =>
            {
                var screen = (Form_ScanForDepart)form;
                webSocket.RegisterDepartCallBack(screen.OutboundGetoffCallBack);
                webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
                webSocket.RegisterRankCallBack(screen.SetRank);
            });
        }
    }
}
