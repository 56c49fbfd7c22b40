using System;
using System.Windows.Forms;
using LannoZo;

namespace BigBagPrintManager
{
    internal static class Program
    {
        /// <summary>
        /// 大包格口号打印：登录后打开主窗体
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, string.Empty, (string url) => new MainForm());
        }
    }
}
