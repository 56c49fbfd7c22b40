using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using common;
using Newtonsoft.Json.Linq;
using Gateway;
using InkjetCoder;
using WifiJet.Core;
using WifiJet.Service;
using Xunit;

namespace Norrarel.Tests
{
    // 071/072 coder service against stubs/InkjetCoder: a scan goes to the coder (071), is stored (072), the coder's
    // print report is taken and the print record is uploaded to the monitor gateway stand-in; a fault is uploaded too.
    [Collection("Gateway")]
    public class WifiJetServiceTests
    {
        // The settings file and the local store the program opens are made by their own tests' set-up first.
        static WifiJetServiceTests()
        {
            // RunClassConstructor runs a static constructor at most once, so calling it here does
            // nothing if those classes have already run.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AutomationStoreTests).TypeHandle);
        }

        /// <summary>
        /// Asks the OS for a free loopback port, then releases it so the server under test can bind
        /// it.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Polls for about 5 s (100 × 50 ms) and returns the body of the latest upload to that
        /// path, or null if none came.
        /// </summary>
        private static JToken WaitUpload(GatewayServer gateway, string path)
        {
            for (int i = 0; i < 100; i++)
            {
                var u = gateway.UploadsOf(path).LastOrDefault();
                if (u != null) return u.Body;
                Thread.Sleep(50);
            }
            return null;
        }

        [Fact]
        public void ACodeIsPrintedAndItsPrintRecordUploaded()
        {
            var gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            int gatewayPort = FreePort();
            gateway.Start(gatewayPort);
            var monitor = ToolsSystemConfig.GetConfig().MonitorConfig;
            // The monitor settings are shared by the process. They are restored in finally, so
            // other tests in the Gateway collection see the originals.
            string savedIp = monitor.MonitorIP, savedPort = monitor.MonitorPort;
            monitor.MonitorIP = "127.0.0.1";
            monitor.MonitorPort = gatewayPort.ToString();
            var coder = new InkjetCoderDevice();
            try
            {
                int port = FreePort();
                // The coder connects to this port below, so it is set before the services are
                // initialised.
                WifiJetServiceConfig.Default.ServerPort = port.ToString();
                // A short task interval lets the print record reach the gateway within
                // WaitUpload's window.
                NorrarelSetting.Instance.Set("YtCodeServiceConfig", "TaskInterval", "300");
                WifiJetService.Init();
                YtCodeService.Init();
                coder.Connect("127.0.0.1", port);
                // Gives the service time to accept the coder before the scan is handed over.
                Thread.Sleep(300);

                // 064's scan screen hands each code to the coder service.
                WifiJetService.Obj_OnTcpScanKeypressEnter("YT4000000001");

                var printed = (JArray)WaitUpload(gateway, "/Norrarel_MonitorGateway/inkJetPrinter/addPrinter");
                Assert.NotNull(printed);
                Assert.Equal("YT4000000001", (string)printed[0]["waybillNo"]);
                Assert.Equal("1", (string)printed[0]["printStatus"]);
                Assert.Equal("DTM", (string)printed[0]["brand"]);
                Assert.Equal("SN0001", (string)printed[0]["serialNo"]);
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), (string)printed[0]["printTime"]);
                Assert.Contains("print YT4000000001 YT4000000001", coder.Received);
                Assert.Contains("answer taken", coder.Received);

                // The fault comes from the coder side and takes a separate upload path from the
                // print record.
                coder.Feed("fault 7");
                var fault = (JArray)WaitUpload(gateway, "/Norrarel_MonitorGateway/inkJetPrinter/addFaultCode");
                Assert.Equal("7", (string)fault[0]["faultCode"]);
                Assert.Equal("DTM601", (string)fault[0]["modelNo"]);
            }
            finally
            {
                coder.Close();
                gateway.Stop();
                monitor.MonitorIP = savedIp;
                monitor.MonitorPort = savedPort;
            }
        }
    }
}
