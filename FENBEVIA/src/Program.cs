using System;
using System.Configuration;
using System.Windows.Forms;
using DalreNo;
using FENBEVIA.Protocol;
using FENBEVIA.Services;

namespace FENBEVIA
{
    internal static class Program
    {
        /// <summary>
        /// Arguments: /token:… /orgCode:… /userCode:… /deviceId:… (the signed-in user, as the caller passes them).
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var arguments = new Arguments(args);
            foreach (var key in new[] { "token", "orgCode", "userCode" })
            {
                Global.GlobalUserInfo[key] = arguments[key] ?? "";
            }
            Global.siteCode = Global.GlobalUserInfo["orgCode"];
            Global.deviceId = arguments["deviceId"] ?? "";
            Global.DeviceIp = ConfigurationManager.AppSettings["DeviceIp"];
            DbUtils.InitRedis();
            DbFactory.Init();
            ClientManager.Init();
            Application.EnableVisualStyles();
            var form = new FENBEVIAForm();
            new RfidWebSocketHost(form.SocketService).Start(int.Parse(ConfigurationManager.AppSettings["WebSocketPort"]));
            Application.Run(form);
        }
    }
}
