using System;
using System.Windows.Forms;
using LannoZo;

namespace ScanForBubblePackage
{
    internal static class Program
    {
        /// <summary>
        /// 单计泡：登录后打开主窗体，设备测量数据经设备服务到达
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
