using System;
using System.Windows.Forms;
using LannoZo;

namespace Bdfm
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
            ScreenStart.Run(args, WebAddress.GetBdfmUrl(), url => new BdfmWebView(url));
        }
    }
}
