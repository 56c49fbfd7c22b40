using System;
using System.Windows.Forms;
using LannoZo;

namespace ScanForBackFlow
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetBaseUrl(), webView => new Form_ScanForBackFlow(webView));
        }
    }
}
