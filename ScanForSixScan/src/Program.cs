using System;
using System.Windows.Forms;
using common.Abstracts.Events;
using LannoZo;

namespace ScanForSixScan
{
    public static class Program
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
            ScreenStart.Run(args, WebAddress.GetScanForSixScanFrm(), webView => CreateForm(webView));
        }

        /// <summary>
        /// The screen's form, after the module beside the program (069 安检机, an IPlugin) is started: it hooks the
        /// parcel steps (AppEvents.ScanEvent).
        /// </summary>
        public static Form_ScanForSixScan CreateForm(NorrarelWebView webView)
        {
            var plugin = Type.GetType("SecurityCheckMachine.Plugin, SecurityCheckMachine");
            if (plugin != null)
            {
                ((IPlugin)Activator.CreateInstance(plugin)).Init();
            }
            return new Form_ScanForSixScan(webView);
        }
    }
}
