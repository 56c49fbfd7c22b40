using System;
using System.Windows.Forms;
using Global;
using LannoZo;

namespace ScanForGetOn
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ScreenStart.Run(args, WebAddress.GetScanForGetOnFrm(), webView => CreateForm(webView), RegisterCallBacks);
        }

        /// <summary>
        /// The screen's form, its core given the login and the sounds.
        /// </summary>
        public static Form_ScanForGetOn CreateForm(NorrarelWebView webView)
        {
            var form = new Form_ScanForGetOn(webView);
            string mac = GlobalConfig.LocalMac;
            string ip = GlobalConfig.LocalIPv4;
            form.core.setParam(GlobalConfig.LoginInfoData, mac + "_" + ip, mac, ip, GlobalConfig.HCNetSDKUserID);
            form.core.SetConfigData(GlobalConfig.SoundInfo, GlobalConfig.ScanSystemType, form.core.m_strSystemType);
            return form;
        }

        /// <summary>
        /// The gateway pushes for this screen: upload results, chute answers and the ranking.
        /// </summary>
        public static void RegisterCallBacks(MyWebSocket.MyWebSocketClass webSocket, Form form)
        {
            var core = ((Form_ScanForGetOn)form).core;
            webSocket.RegisterGetOnCallBack(core.OutboundGetoffCallBack);
            webSocket.ThreeSegmentCodeRegisterPortCallBack(core.OutboundGetoffPortCallBack);
            webSocket.DeviceMonitorRegisterRankCallBack(core.SetRank);
        }
    }
}
