using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using common;
using DeviceService;
using Gateway;
using LannoZo;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using ScanForOutbound_GetOff;
using SorterController;
using Xunit;

namespace Norrarel.Tests
{
    // 064's 下车 screen as its Program starts it (081 ScreenStart, its websocket callbacks) against the gateway and
    // device-service stand-ins in-process; the page's calls go through the CefSharp stand-in, and the page's own
    // websocket (port 40998) is a client here. One screen for the class, in the station's collection.
    [Collection("Station state")]
    public class ScanForOutboundGetOffTests : IClassFixture<ScanForOutboundGetOffTests.Screen>
    {
        private const string Core = "obj_ScanForOutbound_GetOff";
        private static readonly string[] Unloads = { "/Norrarel_BusiGateway/cv/truckUnloading", "/Norrarel_BusiGateway/client/debus" };

        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly DeviceServiceServer Device;
            public ScanForOutboundGetOffForm Form { get; private set; }
            public NorrarelWebView View { get; private set; }
            public readonly WebSocketSharp.WebSocket PageSocket;
            public readonly ConcurrentQueue<JObject> PageSocketMessages = new ConcurrentQueue<JObject>();
            public readonly ConcurrentQueue<Tuple<string, double>> PassOrders = new ConcurrentQueue<Tuple<string, double>>();
            private readonly StationGateway station;
            private readonly Action<string, double> savedPassOrder;

            public Screen()
            {
                station = new StationGateway();
                Gateway = station.Gateway;
                var config = ToolsSystemConfig.GetConfig();
                HttpTransport.MyHttpTransport.RefreshServerIpAndPort();
                Device = new DeviceServiceServer(int.Parse(config.DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
                Device.Start();

                savedPassOrder = ScanForOutboundGetOffCore.PassOrder;
                ScanForOutboundGetOffCore.PassOrder = (code, weight) => PassOrders.Enqueue(Tuple.Create(code, weight));

                var program = typeof(ScanForOutboundGetOffForm).Assembly.GetType("ScanForOutbound_GetOff.Program");
                var register = (Action<MyWebSocketClass, Form>)Delegate.CreateDelegate(typeof(Action<MyWebSocketClass, Form>),
                    program.GetMethod("RegisterCallBacks", BindingFlags.NonPublic | BindingFlags.Static));
                // The screen runs on a window thread of its own, pumping its messages as Program's does: the drivers
                // start there (Invoke on the form) and their status timers tick there.
                Form = StationGateway.ShowOnWindowThread(() =>
                {
                    var form = (ScanForOutboundGetOffForm)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetScanForOutboundGetOffFrm(),
                        url => new ScanForOutboundGetOffForm(new NorrarelWebView(url)), register);
                    View = form.Controls.OfType<NorrarelWebView>().Single();
                    // The form's VueMounted polls vueLoaded every second for as long as the process lives (and starts
                    // the process's one code reader); one test starts it.
                    typeof(NorrarelWebView).GetField("VueMounted", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(View, null);
                    return form;
                });

                PageSocket = new WebSocketSharp.WebSocket("ws://127.0.0.1:40998/");
                PageSocket.OnMessage += (sender, e) =>
                {
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        PageSocketMessages.Enqueue(JObject.Parse(e.Data));
                    }
                };
                PageSocket.Connect();
            }

            public void Dispose()
            {
                HKSocket.GetHKSocket().OnReceiveData -= Form.ReceiveDataEvent;
                PageSocket.Close();
                ScanForOutboundGetOffCore.PassOrder = savedPassOrder;
                StationGateway.CloseOnWindowThread(Form);
                StationGateway.StopScreenLinks();
                Device.Stop();
                station.Dispose();
                // HKSocket is made once per process, for the port in the settings then; one made here is let go.
                if (station.NewSocket)
                {
                    typeof(HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
                HttpTransport.MyHttpTransport.RefreshServerIpAndPort();
            }
        }

        private readonly Screen screen;

        public ScanForOutboundGetOffTests(Screen screen)
        {
            this.screen = screen;
            // The page registers a function for each callback the core calls.
            foreach (var callback in typeof(ScanForOutboundGetOffCore).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(CefSharp.IJavascriptCallback)))
            {
                Page("registerJavaScriptCallback", new JArray(callback.Name, callback.Name == "SetErrorMessage" ? "onError" : callback.Name).ToString());
            }
            Page("setFormInput", new JArray(new JObject
            {
                { "CarSignNum", "9000000001" }, { "RecvType", "1" }, { "NextWebPoint", "320100" },
                { "PackageSize", new JObject { { "Length", "30" }, { "Width", "20" }, { "Height", "10" }, { "InputWeight", "1.5" } } }
            }).ToString());
        }

        /// <summary> Waits with the window's messages flowing. </summary>
        private static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > until)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        private object Page(string method, string jsonArguments = "[]")
        {
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke(Core, method, jsonArguments);
        }

        private List<string> PageErrors()
        {
            lock (screen.View.webBrowser.PageCalls)
            {
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == "onError").Select(c => (string)JArray.Parse(c.Json)[0]).ToList();
            }
        }

        /// <summary> A waybill the gateway knows. </summary>
        private string NewWaybill()
        {
            string waybillNo = "YT" + DateTime.Now.Ticks.ToString().Substring(6);
            lock (screen.Gateway.Data)
            {
                ((JArray)screen.Gateway.Data["waybills"]).Add(new JObject { { "waybillNo", waybillNo }, { "destOrgCode", "320100" }, { "customerCode", "C001" }, { "employeeCode", "10002" }, { "weight", "1.50" } });
            }
            return waybillNo;
        }

        private JObject UnloadOf(string waybillNo)
        {
            return screen.Gateway.UploadsOf(null).Where(u => Unloads.Contains(u.Path) && GatewayServer.Find(u.Body, "waybillNo") == waybillNo)
                .Select(u => (JObject)u.Body).FirstOrDefault();
        }

        private JObject PageSocketMessage(string actionName, string code)
        {
            return screen.PageSocketMessages.Where(m => (string)m["ActionName"] == actionName).Select(m => JObject.Parse((string)m["Parameter"]))
                .FirstOrDefault(p => (string)p["dto"]?["code"] == code);
        }

        [Fact]
        public void AManualScanIsUploadedAsAnUnloadAndListedOnThePageWithItsPassOrder()
        {
            string waybillNo = NewWaybill();

            Page("scanArea_KeyPress", new JArray(waybillNo, false, "").ToString());

            Assert.True(WaitFor(() => UnloadOf(waybillNo) != null), "no unload upload at the gateway; page errors: " + string.Join(" | ", PageErrors()));
            var unload = UnloadOf(waybillNo);
            Assert.Equal("171", GatewayServer.Find(unload, "opCode"));
            Assert.Equal("9000000001", GatewayServer.Find(unload, "containerNo"));
            Assert.True(WaitFor(() => PageSocketMessage("InsertDataToListFun", waybillNo) != null), "the record did not reach the page's list");
            Assert.Equal("9000000001", (string)PageSocketMessage("InsertDataToListFun", waybillNo)["dto"]["CarSignNum"]);
            Assert.Contains(screen.PassOrders, p => p.Item1 == waybillNo);
        }

        [Fact]
        public void AParcelTheDeviceServiceReadsIsUploadedAsAnUnload()
        {
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
            string waybillNo = NewWaybill();

            screen.Device.Feed("scan " + waybillNo + " 1.25 30x20x10 CAM01");

            Assert.True(WaitFor(() => UnloadOf(waybillNo) != null), "no unload upload at the gateway; page errors: " + string.Join(" | ", PageErrors()));
            Assert.Equal("171", GatewayServer.Find(UnloadOf(waybillNo), "opCode"));
        }

        [Fact]
        public void ASixSideCodeWhoseChuteQueryFailsIsNeitherListedNorUploaded()
        {
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
            string waybillNo = NewWaybill();
            const string path = "/dws/transferDwsInfo";
            var handlers = (Dictionary<string, Func<JToken, JObject>>)typeof(GatewayServer).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen.Gateway);
            var sortQuery = handlers[path];
            // The chute query answers success without its data.
            screen.Gateway.Handle(path, request => GatewayServer.Ok(null));
            var core = typeof(ScanForOutboundGetOffForm).GetField("_scanForOutboundGetOffCore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen.Form);
            try
            {
                screen.Device.Send(901, new JObject { { "DataType", "SixCodeData" }, { "code", waybillNo }, { "weight", "0.80" } });
                // A NOREAD after it is listed without a query: the code's own listing would have come before it.
                screen.Device.Send(901, new JObject { { "DataType", "SixCodeData" }, { "code", "NOREAD" }, { "weight", "0.80" } });

                Assert.True(WaitFor(() => PageSocketMessage("InsertDataToListFun", "NOREAD") != null), "the NOREAD was not listed");
                Thread.Sleep(500);
                Assert.Null(PageSocketMessage("InsertDataToListFun", waybillNo));
                Assert.Null(UnloadOf(waybillNo));
            }
            finally
            {
                screen.Gateway.Handle(path, sortQuery);
                // The other cases scan as the screen does before a six-side code.
                typeof(ScanForOutboundGetOffCore).GetField("isSixScanMode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(core, false);
            }
        }

        [Fact]
        public void ThePeelAnomalyTheDeviceServiceReportsReachesTheMonitorGateway()
        {
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
            string created = DateTime.Now.Ticks.ToString();

            screen.Device.Feed("send 11 {\"PreWeight\":\"1.20\",\"LaterWeight\":\"0.20\",\"CreateTime\":\"" + created + "\"}");

            Assert.True(WaitFor(() => screen.Gateway.UploadsOf("/Norrarel_Monitor/automation/unusualExpress").Any(u => GatewayServer.Find(u.Body, "extend2") == created)),
                "the peel anomaly did not reach the monitor gateway");
        }

        [Fact]
        public void TheFirstCameraStateLogsTheStationInToTheDeviceServiceAsUnloading()
        {
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");

            screen.Device.Feed("send 0 {\"DataType\":\"CameraState\",\"cameraState\":{\"camList\":[{\"camMac\":\"c4-2f-90-f2-ba-eb\",\"camModel\":\"MV\",\"camNo\":\"01\",\"camStatus\":\"1\"}]}}");

            Assert.True(WaitFor(() => screen.Device.Commands.ToList().Any(c => c.Contains("310000|上海转运中心|171|下车"))), "the station did not log in as 下车");
        }

        [Fact]
        public void AHandlingTimeIsUploadedWithTheStationsInOutFlag()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(NORRAREL.Automation.Business.ExpWayBillCheckBLL).TypeHandle);
            string waybillNo = NewWaybill();

            Page("uploadExceptionTime", new JArray(1000L, 4500L, 3, 0, 0, waybillNo).ToString());

            Func<JToken> upload = () => screen.Gateway.UploadsOf("/Norrarel_MonitorGateway/exceptionDetail/add").Select(u => u.Body).FirstOrDefault(b => GatewayServer.Find(b, "waybillNo") == waybillNo);
            Assert.True(WaitFor(() => upload() != null), "the handling time was not uploaded");
            Assert.Equal("1", GatewayServer.Find(upload(), "inOutFlag"));
            Assert.Equal("3500", GatewayServer.Find(upload(), "intervalTime"));
        }

        [Fact]
        public void AnUnknownCodeIsRefusedAndReportedAsAnAbnormalScan()
        {
            string code = "ZZ" + DateTime.Now.Ticks.ToString().Substring(6);

            Page("scanArea_KeyPress", new JArray(code, false, "").ToString());

            Assert.True(WaitFor(() => PageErrors().Any(e => e.Contains("条码不存在:" + code))), "no error shown: " + string.Join(" | ", PageErrors()));
            Assert.True(WaitFor(() => screen.Gateway.UploadsOf(null).Any(u => GatewayServer.Find(u.Body, "mty") == "8606" && GatewayServer.Find(u.Body, "waybillNo") == code)),
                "the abnormal scan (mty 8606) was not uploaded");
            Assert.Null(UnloadOf(code));
        }

        [Fact]
        public void AScanTheGatewayCannotCheckIsNotUploaded()
        {
            var config = ToolsSystemConfig.GetConfig().ServerConfig;
            string saved = config.ServerPort;
            string waybillNo = NewWaybill();
            config.ServerPort = StationGateway.FreePort().ToString();
            try
            {
                Page("scanArea_KeyPress", new JArray(waybillNo, false, "").ToString());
            }
            finally
            {
                config.ServerPort = saved;
            }

            Assert.True(WaitFor(() => PageErrors().Count > 0), "no error shown");
            Thread.Sleep(500);
            Assert.Null(UnloadOf(waybillNo));
            Assert.DoesNotContain(screen.PassOrders, p => p.Item1 == waybillNo);
        }

        [Fact]
        public void ThePageLoadStartsTheCodeReaderAndTheDriverWhoseLinkTheStatusPanelShows()
        {
            // The shipped Config/124.json (the 自研 controller), on a free port; the code reader's feed file.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "124.json");
            var shipped = File.ReadAllText(path);
            int port = StationGateway.FreePort();
            File.WriteAllText(path, shipped.Replace("\"serverPort\": 5001", "\"serverPort\": " + port));
            string feed = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("VSLB_FEED", feed);
            try
            {
                // The status panel's page function for the drivers' links: the last link state pushed.
                screen.View.webBrowser.JavascriptObjectRepository.Invoke("obj_DeviceItems_Core", "registerJavaScriptCallback", new JArray("DeviceAddOrUpdateDriver", "onDriver").ToString());
                Func<bool?> shown = () => { lock (screen.View.webBrowser.PageCalls) return screen.View.webBrowser.PageCalls.Where(c => c.Name == "onDriver").Select(c => (bool?)JArray.Parse(c.Json)[1]).LastOrDefault(); };
                // The page's load end (on the form's thread): vueLoaded starts the code reader (its library
                // libLogisticsBase64.so must be beside the program), then raises the load the drivers start on.
                screen.Form.Invoke(new Action(screen.Form.VueMounted));
                var controller = new SorterControllerDevice { Log = null };
                TcpClient link = null;
                Assert.True(WaitFor(() => { try { link = controller.Connect(port); return true; } catch (SocketException) { return false; } }), "the driver did not start");
                using (link)
                {
                    Assert.True(WaitFor(() => controller.Commands.Count >= 1), "no settings frame");
                    Assert.Equal("settings 0A-0B-53-00-32-32-32-32-32-32-32-32-0D-0A", controller.Commands[0]);
                    Assert.True(WaitFor(() => shown() == true), "the link is not shown on the status panel");
                }
                Assert.True(WaitFor(() => shown() == false), "the lost link is not shown on the status panel");

                string waybillNo = NewWaybill();
                Page("loadDelegate", "[true]");
                File.AppendAllText(feed, "code 192.168.7.41 " + waybillNo + "\n");

                Assert.True(WaitFor(() => UnloadOf(waybillNo) != null), "the code read was not uploaded; page errors: " + string.Join(" | ", PageErrors()));
            }
            finally
            {
                File.WriteAllText(path, shipped);
                File.Delete(feed);
            }
        }
    }
}
