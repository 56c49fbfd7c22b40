using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using common;
using common.Abstracts.Events;
using Gateway;
using Global;
using SecurityCheckMachine;
using XRayMachine;
using Xunit;

namespace Norrarel.Tests
{
    // 069 X-ray machine in the six-side scan flow (console mode): the plug-in's scan event opens the station's server,
    // takes the NG chute from the WCS gateway stand-in (contrabandLattice 97), sends each scan to stubs/XRayMachine and
    // reads its verdict before the chute query.
    [Collection("Station state")]
    public class SecurityCheckMachineTests
    {
        // The settings file and the local store the program opens are made by their own tests' set-up first.
        static SecurityCheckMachineTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AutomationStoreTests).TypeHandle);
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void ScansAreCheckedAndAFailedParcelGoesToTheNgChute()
        {
            var wcs = ToolsSystemConfig.GetConfig().WscConfig;
            wcs.WcsIP = "127.0.0.1";
            wcs.WcsPort = FreePort().ToString();
            var httpHelp = typeof(HttpTransport.DataService.HttpHelp);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(httpHelp.TypeHandle);
            var wcsUrl = new Uri((string)httpHelp.GetField("WcsURL", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            var gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            gateway.Start(wcsUrl.Port);
            var machine = new XRayMachineDevice();
            try
            {
                int port = FreePort();
                NorrarelSetting.Instance.Set("Norrarel", "anjjPort", port.ToString());
                GlobalConfig.IsMatchAnJianJi = true;
                GlobalConfig.IsNorrarelSendSecurityLatticeNo = false;
                new Plugin().Init();
                var scan = AppEvents.ScanEvent;
                scan.TriggerScanForSixFormLoad();
                Assert.Equal("97", ((ScanforSixscanEvent)scan).ErrorLatticeNo);

                machine.Connect("127.0.0.1", port);
                for (int i = 0; i < 100 && SecurityCheckMachineService._client == null; i++) Thread.Sleep(20);
                machine.Feed("ng YT3000000002");
                machine.Feed("bad YT3000000003");

                scan.TriggerUpload("YT3000000001");
                Assert.Null(scan.TriggerBeforeSendPort("YT3000000001"));
                Assert.True(SecurityCheckMachineService.SecurityCheckResult["YT3000000001"]);

                scan.TriggerUpload("YT3000000002");
                var ngReply = scan.TriggerBeforeSendPort("YT3000000002");
                Assert.Equal("97", ngReply.LATTICE_NO);
                Assert.Equal("-9", ngReply.EXTEND5);

                // A verdict without its end mark is not read: the parcel sorts as passed.
                scan.TriggerUpload("YT3000000003");
                Assert.Null(scan.TriggerBeforeSendPort("YT3000000003"));
                Assert.False(SecurityCheckMachineService.SecurityCheckResult.ContainsKey("YT3000000003"));
                Assert.Equal(new[] { "codes YT3000000001 OK", "codes YT3000000002 NG", "codes YT3000000003 OK (sent without ETX)" }, machine.Received.ToArray());
            }
            finally
            {
                machine.Close();
                gateway.Stop();
                AppEvents.ScanEvent = null;
            }
        }
    }
}
