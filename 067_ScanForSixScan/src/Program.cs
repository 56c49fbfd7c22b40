using System;
using System.Windows.Forms;
using LannoZo;

namespace ScanForSixScan
{
    static class Program
    {

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles must be enabled before the first window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetScanForSixScanFrm(), webView => new Form_ScanForSixScan(webView));
        }
    }
}
