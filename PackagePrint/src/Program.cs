using System;
using System.Windows.Forms;
using LannoZo;

namespace PackagePrint
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before any control is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetPackagePrintFrm(), (string url) => new MainForm());
        }
    }
}
