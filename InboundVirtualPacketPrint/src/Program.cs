using System;
using System.Windows.Forms;
using Global;
using LannoZo;

namespace InboundVirtualPacketPrint
{
    internal static class Program
    {
        /// <summary>
        /// 进港虚拟包签打印：页面路由 #/print/inboundvirtualpacketprint
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetInboundVirtualPacketPrintFrm(), (NorrarelWebView view) => new Form_InboundVirtualPacketPrint(view, GlobalConfig.LoginInfoData));
        }
    }
}
