using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using common;
using Gateway;
using Global;
using HttpTransport;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using Xunit;

namespace Norrarel.Tests
{
    // 031's OSD print: a scan queued on CameraBLL is printed on the camera image through the camera SDK (native
    // stand-ins libHCNetSDK.so / libdhnetsdk.so, which log each text they are given) and uploaded to the gateway.
    // CameraBLL starts its consumers on first use, so OSD printing is switched on before that.
    [Collection("Gateway")]
    public class CameraOsdTests
    {
        [Fact]
        public void TheOsdTextOfAWaybillReachesTheCameraAndItsUploadTheGateway()
        {
            string hik = Path.Combine(Path.GetTempPath(), "hik_osd_" + Guid.NewGuid().ToString("N") + ".txt");
            string dahua = Path.Combine(Path.GetTempPath(), "dh_osd_" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("HCNETSDK_OSD_LOG", hik);
            Environment.SetEnvironmentVariable("DHNETSDK_OSD_LOG", dahua);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            gateway.Start(port);
            try
            {
                MyHttpTransport.strServerIpAndPort = "127.0.0.1:" + port;
                Assert.True(new HttpFacade().Login(new BaseRequest<LoginRequest> { devMac = "00-11", devType = "0", body = new LoginRequest { userName = "zhangsan", password = "123456", mac = "00-11" } }).isSuccess);
                ToolsSystemConfig.GetConfig().OSDConfig.Startup = true;
                GlobalConfig.MonitorLoginStatus = true;
                GlobalConfig.MonitorType = 0;

                GlobalConfig.DeviceMonitorType = (int)DeviceMonitorTypeEnum.HaiKangSDK;
                string first = "YT" + DateTime.Now.Ticks.ToString().Substring(5);
                CameraBLL.EnqueueFacade(new CameraPrintCodeEntity { WayBillNo = first, OpCodeEnum = OpCodeEnum.Loading, OpName = "Load", UserName = "zhangsan" });
                Assert.Contains(Lines(hik, first), l => l.StartsWith("hik 1 0 ") && l.EndsWith("Load " + first + " zhangsan"));
                Assert.NotNull(Upload(gateway, first));

                GlobalConfig.DeviceMonitorType = (int)DeviceMonitorTypeEnum.MelnoNexSDK;
                string second = first + "1";
                CameraBLL.EnqueueFacade(new CameraPrintCodeEntity { WayBillNo = second, OpCodeEnum = OpCodeEnum.Loading, OpName = "Load", UserName = "zhangsan" });
                Assert.Contains(Lines(dahua, second), l => l.StartsWith("dahua 0 0 ") && l.EndsWith("Load " + second + " zhangsan"));
                Assert.NotNull(Upload(gateway, second));
            }
            finally
            {
                ToolsSystemConfig.GetConfig().OSDConfig.Startup = false;
                GlobalConfig.MonitorLoginStatus = false;
                gateway.Stop();
                File.Delete(hik);
                File.Delete(dahua);
            }
        }

        private static string[] Lines(string file, string waybill)
        {
            for (int i = 0; i < 250; i++, Thread.Sleep(20))
                if (File.Exists(file) && File.ReadAllText(file).Contains(waybill)) return File.ReadAllLines(file);
            return new string[0];
        }

        private static GatewayServer.Upload Upload(GatewayServer gateway, string waybill)
        {
            for (int i = 0; i < 250; i++, Thread.Sleep(20))
            {
                var u = gateway.UploadsOf("/Norrarel_BusiGateway/client/osdUpload").FirstOrDefault(x => x.Body.ToString().Contains(waybill));
                if (u != null) return u;
            }
            return null;
        }
    }

    // A camera read that fails while printing: the prints are called directly, so this class starts no OSD consumers.
    public class CameraOsdReadTests
    {
        [Fact]
        public void AFailedOverlayReadLeavesTheOtherTextsOnTheCamera()
        {
            string hik = Path.Combine(Path.GetTempPath(), "hik_osd_" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("HCNETSDK_OSD_LOG", hik);
            var osd = ToolsSystemConfig.GetConfig().OSDConfig;
            string order = osd.TunnelOrder;
            try
            {
                osd.TunnelOrder = "2";
                CameraBLL.HaiKangOsdPrint(new CameraPrintCodeEntity { WayBillNo = "YT2000000001" });
                osd.TunnelOrder = "0";
                Environment.SetEnvironmentVariable("HCNETSDK_GET_FAIL", "1");
                CameraBLL.HaiKangOsdPrint(new CameraPrintCodeEntity { WayBillNo = "YT2000000002" });
                Environment.SetEnvironmentVariable("HCNETSDK_GET_FAIL", null);
                CameraBLL.HaiKangOsdPrint(new CameraPrintCodeEntity { WayBillNo = "YT2000000003" });
                Assert.EndsWith(" YT2000000001", File.ReadAllLines(hik).Last());
            }
            finally
            {
                osd.TunnelOrder = order;
                File.Delete(hik);
            }
        }

        [Fact]
        public void AFailedFirstConfigFetchIsNotSentBlankByTheNextPrint()
        {
            Environment.SetEnvironmentVariable("DHNETSDK_GET_FAIL", "1");
            CameraBLL.MelnoNexOsdPrint(new CameraPrintCodeEntity { WayBillNo = "YT3000000001" });
            Environment.SetEnvironmentVariable("DHNETSDK_GET_FAIL", null);
            CameraBLL.MelnoNexOsdPrint(new CameraPrintCodeEntity { WayBillNo = "YT3000000002" });
            Assert.True(CameraBLL.GetConfig());
            Assert.Equal(8, ((RenreTro.NET_AV_CFG_VideoWidget)typeof(CameraBLL).GetField("MelnoNexCfg", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).nCustomTitleNum);
        }
    }
}
