using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using common;
using CtrlMissingScanForGetOn;
using DeviceService;
using Gateway;
using LannoZo;
using MyTcpSocket;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.HttpModel;
using ScanForGetOn;
using Xunit;

namespace Norrarel.Tests
{
    // 063 上车 through its Program and the shared screen start against the gateway and device-service stand-ins
    // in-process; the page's calls go through the CefSharp stand-in, the belt PLC (045) is stubs/SerialDevice/belt-plc.sh
    // on a socat pty. One screen for the class, in the station's collection (gateway settings, HKSocket, login).
    [Collection("Station state")]
    public class ScanForGetOnTests : IClassFixture<ScanForGetOnTests.Screen>
    {
        /// <summary>
        /// One screen serves the class, and uploads and page calls pile up across tests. Tests
        /// therefore use distinct waybill codes, or count from a value taken before they act.
        /// </summary>
        public class Screen : IDisposable
        {
            private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
            public readonly GatewayServer Gateway;
            public readonly DeviceServiceServer Device;
            public readonly Form_ScanForGetOn Form;
            public readonly NorrarelWebView View;
            public readonly string BeltFrames = Path.Combine(Bin, "belt_frames.txt"), BeltReceived = Path.Combine(Bin, "belt_received.bin");
            private readonly System.Diagnostics.Process belt;
            private readonly string savedCom, savedBaud;
            private readonly StationGateway station;
            private readonly object savedHandlers;
            private readonly Camera.ICameraDisplay savedDisplay;
            private static readonly FieldInfo ReceiveHandlers = typeof(HKSocket).GetField("OnReceiveData", BindingFlags.NonPublic | BindingFlags.Instance);

            public Screen()
            {
                // The code reader (one per process) is made by its own tests' set-up, on their feed.
                typeof(CodeReaderTests).GetMethod("Reader", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                // Kept here and put back in Dispose.
                savedDisplay = Camera.CodeReader.CameraDisplay;
                // Both files are emptied so that frames and bytes from an earlier run are not read
                // as this run's. The tests append frames to the first file and read the belt's
                // received bytes from the second.
                File.WriteAllText(BeltFrames, "");
                File.WriteAllText(BeltReceived, "");
                var link = Path.Combine(Bin, "ttyBelt");
                belt = DeviceStandIns.StartSerialDevice(link, "SYSTEM:sh " + Path.Combine(Bin, "belt-plc.sh") + " " + BeltFrames + " " + BeltReceived);
                // The process-wide port settings point at the pty link while the screen runs, and
                // Dispose restores them.
                savedCom = NorrarelCommonConfig.Default.ComForGetOn;
                savedBaud = NorrarelCommonConfig.Default.PortForGetOn;
                NorrarelCommonConfig.Default.ComForGetOn = link;
                NorrarelCommonConfig.Default.PortForGetOn = "9600";

                station = new StationGateway();
                Gateway = station.Gateway;
                var config = ToolsSystemConfig.GetConfig();
                // The device-service port comes from the tool config; int.Parse throws if it is
                // not a number.
                Device = new DeviceServiceServer(int.Parse(config.DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
                Device.Start();
                // The device socket is the process's: this screen alone takes its messages while it runs.
                savedHandlers = ReceiveHandlers.GetValue(HKSocket.GetHKSocket());
                ReceiveHandlers.SetValue(HKSocket.GetHKSocket(), null);

                Form = (Form_ScanForGetOn)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetScanForGetOnFrm(),
                    url => ScanForGetOn.Program.CreateForm(new NorrarelWebView(url)), ScanForGetOn.Program.RegisterCallBacks);
                // Single throws unless the form holds exactly one web view.
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
            }

            public void Dispose()
            {
                // Putting the kept handlers back also drops the form's handler, so no new device
                // message reaches the form while it closes.
                ReceiveHandlers.SetValue(HKSocket.GetHKSocket(), savedHandlers);
                Camera.CodeReader.CameraDisplay = savedDisplay;
                // A device message the form was handed last may wait for the window's thread (Invoke): let it finish.
                for (int i = 0; i < 25; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Form.Close();
                Form.Dispose();
                StationGateway.StopScreenLinks();
                // The static init flag is cleared so the next use starts uninitialised. The port
                // is closed only after the flag is cleared.
                typeof(MissingScanForGetOn).GetField("bIsRollInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                Thread.Sleep(100);
                (typeof(MissingScanForGetOn).GetField("spComForGetOn", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) as System.IO.Ports.SerialPort)?.Close();
                MissingScanForGetOn.ReslutForCtrlGetOn = null;
                // The belt device is stopped only after the serial port on its link has been
                // closed.
                DeviceStandIns.Stop(belt);
                NorrarelCommonConfig.Default.ComForGetOn = savedCom;
                NorrarelCommonConfig.Default.PortForGetOn = savedBaud;
                // The device service and the gateway go last, after everything that talks to them
                // has been shut.
                Device.Stop();
                station.Dispose();
            }
        }

        private const string Core = "obj_ScanForGetOn";
        private const string Loading = "/Norrarel_BusiGateway/cv/truckLoading";
        private readonly Screen screen;

        /// <summary>
        /// xUnit makes a new instance for every test, so the page's callbacks and receive types are
        /// registered again before each one.
        /// </summary>
        public ScanForGetOnTests(Screen screen)
        {
            this.screen = screen;
            // The page registers its callbacks and asks for the receive types once it is loaded.
            foreach (var name in new[] { "ErrorMsg", "DataHistory", "StatisticalData", "ScanArea" })
            {
                Page("set" + name + "Callback", new JArray("on" + name).ToString());
            }
            Page("initIoTypes", "[\"onIoTypes\"]");
        }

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

        /// <summary>
        /// Calls a method of the page's bound object the way the page script would; the arguments
        /// are a JSON array.
        /// </summary>
        private object Page(string method, string jsonArguments = "[]")
        {
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke(Core, method, jsonArguments);
        }

        /// <summary>
        /// Page calls are recorded from other threads, so the list is copied under its lock and
        /// each call's JSON is parsed.
        /// </summary>
        private List<JArray> PageCalls(string function)
        {
            lock (screen.View.webBrowser.PageCalls)
            {
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).Select(c => JArray.Parse(c.Json)).ToList();
            }
        }

        /// <summary> What the page's scan box holds with a car, its line and next station chosen. </summary>
        private static JObject Form(string code, string car = "9000000001")
        {
            // The first test expects the load record to carry this default car, line and next
            // station.
            return new JObject
            {
                { "input_CarLabel", car }, { "input_PanelLine", "L310000320100" }, { "input_PanelLineName", "上海-南京" },
                { "input_NextWebPoint", "320100" }, { "input_NextorgSelect", "320100" }, { "input_RecvType", "正常" }, { "input_ScanCode", code }
            };
        }

        private List<GatewayServer.Upload> Uploads(string path, string waybillNo)
        {
            // The gateway fills Uploads from its own threads, so the list is read under its lock
            // and copied.
            lock (screen.Gateway.Uploads)
            {
                return screen.Gateway.Uploads.Where(u => u.Path == path && GatewayServer.Find(u.Body, "waybillNo") == waybillNo).ToList();
            }
        }

        private JObject HistoryEntry(string code)
        {
            // The newest history sent to the page holds the whole list. The result is null when no
            // history has come yet or the code is not in it.
            var last = PageCalls("onDataHistory").LastOrDefault();
            return last?[0]?.FirstOrDefault(e => (string)e["code"] == code) as JObject;
        }

        [Fact]
        public void AParcelScannedOnThePageIsUploadedAsALoadAndShownInTheHistory()
        {
            Page("processScanInput", new JArray(Form("YT1000000001")).ToString());

            // Count == 1 also fails if the parcel is loaded twice.
            Assert.True(WaitFor(() => Uploads(Loading, "YT1000000001").Count == 1), "no load upload reached the gateway");
            var record = Uploads(Loading, "YT1000000001")[0].Body["body"]["opRecord"];
            Assert.Equal(131, (int)record["opCode"]);
            Assert.Equal("9000000001", (string)record["containerNo"]);
            Assert.Equal("320100", (string)record["nextOrgCode"]);
            Assert.Equal("L310000320100", (string)record["lineNo"]);
            Assert.Equal("1", (string)record["ioType"]);
            Assert.Equal("310000", (string)record["orgCode"]);

            Assert.True(WaitFor(() => (int?)HistoryEntry("YT1000000001")?["UploadStateCode"] == (int)UploadStateEnum.UploadSuccess), "the history shows no uploaded entry");
            Assert.Contains(PageCalls("onStatisticalData"), c => c[0].Any(p => (string)p["Key"] == "totalScanCount" && (string)p["Value"] != "0"));
        }

        [Fact]
        public void ACarTagScannedOnThePageSetsTheCarAndItsLine()
        {
            // No car is given, so the scanned code is taken as the car tag and the line comes back
            // from the gateway.
            Page("processScanInput", new JArray(new JObject { { "input_RecvType", "正常" }, { "input_ScanCode", "9000000002" } }).ToString());

            Assert.True(WaitFor(() => PageCalls("onScanArea").Any(c => (string)c[0]["input_CarLabel"] == "9000000002" && (string)c[0]["input_PanelLine"] == "L310000330100")),
                "the scan box did not get the car and its line");
        }

        [Fact]
        public void AnUnknownCodeIsRefusedWithTheGatewaysMessage()
        {
            int before = PageCalls("onErrorMsg").Count;
            Page("processScanInput", new JArray(Form("YT9999999999")).ToString());

            // There is no wait here: the error must already have reached the page when
            // processScanInput returns. Only calls after the count taken first are looked at.
            Assert.Contains(PageCalls("onErrorMsg").Skip(before), c => ((string)c[0]).Contains("YT9999999999"));
            // Gives a late load upload 300 ms to show up before asserting that there is none.
            Thread.Sleep(300);
            Assert.Empty(Uploads(Loading, "YT9999999999"));
        }

        [Fact]
        public void AWantedParcelIsReportedStopsTheBeltAndIsStillLoaded()
        {
            // The PLC reports the belt started: the screen reads codes.
            File.AppendAllText(screen.BeltFrames, "\\0210\\01\\0\\0\\026\n");
            Assert.True(WaitFor(() => ScanForGetOnCore.isReadCode), "the belt start did not reach the screen");

            // A wanted parcel from the device service (camera read): the belt is told to stop, the exception is
            // reported to the gateway and the parcel is still loaded.
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
            screen.Device.SendScan("YT1000000009", "2.5", "30", "20", "10", "CAM01");
            Assert.True(WaitFor(() => Uploads("/Norrarel_BusiGateway/client/uploadAbnormalOpRecord", "YT1000000009").Count == 1), "the wanted parcel was not reported");
            // The bytes the belt received are compared as hex text.
            Assert.True(WaitFor(() => Hex(File.ReadAllBytes(screen.BeltReceived)).Contains("8887000016")), "the belt was not told to stop");
            Assert.True(WaitFor(() => Uploads(Loading, "YT1000000009").Count == 1), "the wanted parcel was not loaded");

            // The PLC reports the belt stopped: the screen stops reading and acknowledges.
            File.AppendAllText(screen.BeltFrames, "\\0210\\03\\0\\0\\026\n");
            Assert.True(WaitFor(() => !ScanForGetOnCore.isReadCode && Hex(File.ReadAllBytes(screen.BeltReceived)).Contains("8883000016")), "the belt stop was not handled");
        }

        [Fact]
        public void ALoadTheGatewayRefusesIsShownAsFailedWithItsMessage()
        {
            Page("processScanInput", new JArray(Form("YT1000000002")).ToString());
            // The first scan must show as uploaded before the repeat, so the failed state seen
            // next belongs to the second scan.
            Assert.True(WaitFor(() => (int?)HistoryEntry("YT1000000002")?["UploadStateCode"] == (int)UploadStateEnum.UploadSuccess));

            // The same parcel again: the gateway answers 101 (scanned twice).
            Page("processScanInput", new JArray(Form("YT1000000002")).ToString());
            Assert.True(WaitFor(() => (int?)HistoryEntry("YT1000000002")?["UploadStateCode"] == (int)UploadStateEnum.UploadFailed), "the refused load is not shown as failed");
            Assert.Contains("重复扫描", (string)HistoryEntry("YT1000000002")["Info"]);
        }

        [Fact]
        public void TheDeviceStatusReachesTheMonitorGateway()
        {
            screen.Form.core.DeviceStatusEnqueue();
            // Once a device status is queued, the test waits for a socket with GatewayType 3
            // before uploading.
            Assert.True(WaitFor(() => screen.Gateway.Sockets.Any(s => s.GatewayType == 3)), "the monitor websocket did not open");
            ScreenStart.WebSocket.DeviceStateDetailUpload();

            // The upload list is read under its lock. A device status is matched by a compMac in
            // its body together with type "1".
            Assert.True(WaitFor(() => { lock (screen.Gateway.Uploads) return screen.Gateway.Uploads.Any(u => (string)u.Body?["body"]?["compMac"] != null && (string)u.Body["type"] == "1"); }),
                "no device status reached the monitor gateway");
        }

        [Fact]
        public void TheRankingTheMonitorGatewayPushesReachesThePage()
        {
            // The ranking core's callback is named onRank so its calls can be picked out of the
            // page calls.
            screen.View.webBrowser.JavascriptObjectRepository.Invoke("obj_RankingList_Core", "registerJavaScriptCallback", "[\"RankingListRefreshState\", \"onRank\"]");
            Assert.True(WaitFor(() => screen.Gateway.Sockets.Any(s => s.GatewayType == 3)), "the monitor websocket did not open");
            // A push is addressed by Mac, so the first monitor socket's Mac is used.
            string mac = screen.Gateway.Sockets.First(s => s.GatewayType == 3).Mac;

            screen.Gateway.Push(mac, 0, new JObject { { "type", 8 }, { "electronicScreenFieldValue", "" }, { "data", new JObject { { "avgEfficiencyRank", 3 }, { "frequencyRank", 5 } } } }, 3);

            Assert.True(WaitFor(() => PageCalls("onRank").Any(c => (int)c[0]["avgEfficiencyRank"] == 3 && (int)c[0]["frequencyRank"] == 5)), "the ranking did not reach the page");
        }

        [Fact]
        public void AScanIsQueuedForTheCamerasOverlayWhenTheOverlayIsOn()
        {
            // CameraBLL is first used here with the overlay off (as the other scans run): no drain takes the queue.
            var osd = ToolsSystemConfig.GetConfig().OSDConfig;
            // The OSD and monitor settings are changed for this test only and put back in finally.
            bool startup = osd.Startup, login = Global.GlobalConfig.MonitorLoginStatus;
            var types = Global.GlobalConfig.MonitorTypeList;
            // This is the queue length before the scan; the scan counts as queued when it grows by
            // one.
            int before = CameraBLL.OsdQueueCount(OpCodeEnum.上车);
            try
            {
                osd.Startup = true;
                Global.GlobalConfig.MonitorLoginStatus = true;
                Global.GlobalConfig.MonitorTypeList = new List<int> { Global.GlobalConfig.MonitorType };
                // Where an earlier test started CameraBLL's consumers (OSD on at first use), the queued scan is
                // taken and printed to the camera stand-in at once; else it stays queued.
                string osdLog = Path.Combine(Path.GetTempPath(), "hik_osd_" + Guid.NewGuid().ToString("N") + ".txt");
                Environment.SetEnvironmentVariable("HCNETSDK_OSD_LOG", osdLog);
                Environment.SetEnvironmentVariable("DHNETSDK_OSD_LOG", osdLog);
                Page("processScanInput", new JArray(Form("YT8888888888")).ToString());
                var end = DateTime.Now.AddSeconds(5);
                // Waits up to 5 s for either outcome: the queue growing, or the code appearing in
                // the print log.
                while (CameraBLL.OsdQueueCount(OpCodeEnum.上车) == before && !(File.Exists(osdLog) && File.ReadAllText(osdLog).Contains("YT8888888888")) && DateTime.Now < end)
                {
                    Thread.Sleep(20);
                }
                Assert.True(CameraBLL.OsdQueueCount(OpCodeEnum.上车) == before + 1 || File.ReadAllText(osdLog).Contains("YT8888888888"));
            }
            finally
            {
                osd.Startup = startup;
                Global.GlobalConfig.MonitorLoginStatus = login;
                Global.GlobalConfig.MonitorTypeList = types;
                var queue = typeof(CameraBLL).GetField("OsdQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Entries above the starting count are dequeued through the private OsdQueue, so
                // later tests start from the same length.
                while (CameraBLL.OsdQueueCount(OpCodeEnum.上车) > before)
                {
                    queue.GetType().GetMethod("Dequeue").Invoke(queue, null);
                }
            }
        }

        /// <summary>
        /// Lowercase, two digits per byte: {0x0A, 0xFF} gives "0aff".
        /// </summary>
        private static string Hex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }
    }
}
