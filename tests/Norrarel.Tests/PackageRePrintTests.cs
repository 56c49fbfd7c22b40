using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using common;
using Gateway;
using LannoZo;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using PackageRePrint;
using RaltaTix;
using Xunit;

namespace Norrarel.Tests
{
    // 055's reprint page (#/print/reprint, Form_PackageReprint as Program starts it) through the CefSharp stand-in,
    // against the gateway stand-in in-process.
    [Collection("Station state")]
    public class PackageRePrintTests : IClassFixture<PackageRePrintTests.Screen>
    {
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly Form_PackageReprint Form;
            public readonly NorrarelWebView View;
            private readonly string savedServer, savedBack, savedWcs, savedMonitor;

            public Screen()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
                Gateway.Start(port);
                var config = ToolsSystemConfig.GetConfig();
                savedServer = config.ServerConfig.ServerPort;
                savedBack = config.ServerConfig.ServerBackPort;
                savedWcs = config.WscConfig.WcsPort;
                savedMonitor = config.MonitorConfig.MonitorPort;
                config.ServerConfig.ServerState = 1;
                config.ServerConfig.ServerPort = config.ServerConfig.ServerBackPort = config.WscConfig.WcsPort = config.MonitorConfig.MonitorPort = port.ToString();
                // HKSocket is made once per process, for the port in the settings then (as LannoZoTests sets it).
                if (typeof(MyTcpSocket.HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) == null)
                {
                    var free = new TcpListener(IPAddress.Loopback, 0);
                    free.Start();
                    config.DwsTcpConfig.DWStcpPort = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
                    free.Stop();
                }
                Form = (Form_PackageReprint)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetPackageReprint(), (string url) => new Form_PackageReprint(new NorrarelWebView(url)));
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
            }

            public void Dispose()
            {
                Form.Close();
                Form.Dispose();
                MainMonitor.OnStop();
                foreach (var field in typeof(MyWebSocketClass).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(System.Timers.Timer)))
                {
                    (field.GetValue(ScreenStart.WebSocket) as System.Timers.Timer)?.Dispose();
                }
                Gateway.Stop();
                var config = ToolsSystemConfig.GetConfig();
                config.ServerConfig.ServerPort = savedServer;
                config.ServerConfig.ServerBackPort = savedBack;
                config.WscConfig.WcsPort = savedWcs;
                config.MonitorConfig.MonitorPort = savedMonitor;
            }
        }

        private readonly Screen screen;

        public PackageRePrintTests(Screen screen)
        {
            this.screen = screen;
        }

        private object Page(string method, string jsonArguments)
        {
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke("obj_PackageReprint", method, jsonArguments);
        }

        private List<PageCall> PageCalls(string function)
        {
            lock (screen.View.webBrowser.PageCalls)
            {
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).ToList();
            }
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > until) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        [Fact]
        public void ALookedUpBagGoesToThePage()
        {
            Assert.Equal("", Page("searchPrintData", "[[\"HB3100000000001\"], \"onBag\"]"));
            Assert.True(WaitFor(() => PageCalls("onBag").Any()));
            var bag = JArray.Parse(PageCalls("onBag").Last().Json)[0];
            Assert.Equal("320100", (string)bag["data"]["takeApartOrgCode"]);
        }

        [Fact]
        public void AnEmptyCodeAndAnUnknownBagAreRefused()
        {
            Assert.Equal("包签补打:请正确输入条码", Page("searchPrintData", "[[], \"onBag2\"]"));
            Page("searchPrintData", "[[\"HB3109999999999\"], \"onBag2\"]");
            Assert.True(WaitFor(() => PageCalls("onBag2").Any()));
            Assert.Equal("404", (string)JArray.Parse(PageCalls("onBag2").Last().Json)[0]["respcode"]);
        }

        // The label templates the reprint loads (081's resources) did not come with the code: the print fails, and a
        // failed print is reported to the page, neither recorded nor uploaded as reprinted.
        [Fact]
        public void AFailedReprintIsReportedAndNotUploaded()
        {
            Page("regist_errormessage", "[\"onError\"]");
            Page("searchPrintData", "[[\"HB3100000000001\"], \"onBag3\"]");
            Assert.True(WaitFor(() => PageCalls("onBag3").Any()));
            int uploads = screen.Gateway.UploadsOf("/Norrarel_BusiGateway/newPrint/bagPrintUpload").Count;
            Page("submitPrintData", "[{\"waybillNo\":\"HB3100000000001\",\"takeApartOrgCode\":\"320100\",\"takeApartOrgName\":\"南京网点\",\"createOrgName\":\"上海转运中心\"}, \"onSubmit\"]");
            Assert.True(WaitFor(() => PageCalls("onError").Any()), "the failed print was not reported");
            Assert.Equal(uploads, screen.Gateway.UploadsOf("/Norrarel_BusiGateway/newPrint/bagPrintUpload").Count);
        }
    }
}
