using System;
using System.Windows.Forms;
using LannoZo;

namespace PackageRePrint
{
    internal static class Program
    {
        /// <summary>
        /// 包签补打：页面路由 #/print/reprint
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetPackageReprint(), (NorrarelWebView view) => new Form_PackageReprint(view));
        }
    }
}
