using System;
using System.Linq;
using System.Windows.Forms;
using Global;
using LannoZo;

namespace InboundVirtualPacketPrint
{
    internal static class Program
    {
        /// <summary>
        /// 进港虚拟包签打印：页面路由 #/print/inboundvirtualpacketprint；参数 winform 打开旧版窗体界面
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0 && args[0] == "winform")
            {
                ScreenStart.Run(args.Skip(1).ToArray(), WebAddress.GetInboundVirtualPacketPrintFrm(), (string url) => new MainForm());
                return;
            }
            ScreenStart.Run(args, WebAddress.GetInboundVirtualPacketPrintFrm(), (NorrarelWebView view) => new Form_InboundVirtualPacketPrint(view, GlobalConfig.LoginInfoData));
        }
    }
}
