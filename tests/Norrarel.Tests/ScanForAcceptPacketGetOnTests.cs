using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using common;
using DeviceService;
using Gateway;
using LannoZo;
using MyTcpSocket;
using Newtonsoft.Json.Linq;
using ScanForAcceptPacketGetOn;
using Xunit;

namespace Norrarel.Tests
{
    // 058's 揽发合一 screen as its Program starts it (081 ScreenStart with Form1 and its web view) against the gateway
    // and device-service stand-ins; the page is played through the CefSharp stand-in. One screen for the class, in the
    // station's collection (gateway settings, HKSocket and the login are process-wide).
    [Collection("Station state")]
    public class ScanForAcceptPacketGetOnTests : IClassFixture<ScanForAcceptPacketGetOnTests.Screen>
    {
        private const string Obj = "obj_ScanForAcceptPacketGetOn";
        /// <summary>
        /// Prefix of the business gateway's paths.
        /// </summary>
        private const string Busi = "/Norrarel_BusiGateway";

        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly DeviceServiceServer Device;
            public readonly Form1 Form;
            public readonly NorrarelWebView View;
            private readonly string savedDws;
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway();
                Gateway = station.Gateway;
                // HKSocket is made once per process and keeps the port it was made for: the device service goes there.
                int devicePort;
                // The first screen in the process makes HKSocket, for the port in the settings.
                if (station.NewSocket)
                {
                    devicePort = int.Parse(ToolsSystemConfig.GetConfig().DwsTcpConfig.DWStcpPort);
                }
                else
                {
                    // Otherwise the port is read from the existing socket through its private
                    // fields (hkSocket, channel, port). Renaming any of them breaks the fixture.
                    var socket = typeof(HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    var channel = typeof(HKSocket).GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(socket);
                    devicePort = (int)channel.GetType().GetField("port", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(channel);
                }
                Device = new DeviceServiceServer(devicePort) { Log = TextWriter.Null };
                Device.Start();

                // The three-segment-code gateway's address is taken once (from the WCS settings); tests before may have moved it.
                savedDws = HttpTransport.MyHttpTransport.strDwsSortQueryIpAndPort;
                HttpTransport.MyHttpTransport.strDwsSortQueryIpAndPort = "127.0.0.1:" + station.Port;
                Form = (Form1)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetScanForAcceptPacketGetOnFrm(), url => new Form1(new NorrarelWebView(url)));
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
                WaitFor(() => Device.ClientCount == 1);
                // Registers the page's three callbacks under the on_ names the tests read.
                foreach (var callback in new[] { "errormsgcallback", "updateformdata", "datahistorycallback" })
                {
                    View.webBrowser.JavascriptObjectRepository.Invoke(Obj, "regist_" + callback, new JArray("on_" + callback).ToString());
                }
            }

            public void Dispose()
            {
                // HKSocket outlives this form, so the form's handler comes off before the form is
                // closed.
                HKSocket.GetHKSocket().OnReceiveData -= Form.ReceiveDataEvent;
                Form.Close();
                Form.Dispose();
                // CameraDisplay is static on the code reader, so it is cleared as the form goes.
                Camera.CodeReader.CameraDisplay = null;
                StationGateway.StopScreenLinks();
                Device.Stop();
                station.Dispose();
                // Restored last, after the screen's links are stopped.
                HttpTransport.MyHttpTransport.strDwsSortQueryIpAndPort = savedDws;
            }
        }

        private readonly Screen screen;

        public ScanForAcceptPacketGetOnTests(Screen screen)
        {
            this.screen = screen;
        }

        /// <summary>
        /// The same polling wait as the other screens: 20 ms steps, window messages flowing, false
        /// at the timeout.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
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

        private object Page(string name, string method, params JToken[] arguments)
        {
            // The arguments are wrapped into the one JSON array the page would send.
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke(name, method, new JArray(arguments).ToString());
        }

        private List<JArray> PageCalls(string function)
        {
            lock (screen.View.webBrowser.PageCalls)
            {
                // Each call's JSON is parsed into its argument array.
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).Select(c => JArray.Parse(c.Json)).ToList();
            }
        }

        private bool PageShows(string function, string text)
        {
            // Matches the text anywhere in any call's arguments.
            return PageCalls(function).Any(c => c.ToString().Contains(text));
        }

        /// <summary> The page's scan form, as the page keeps it. </summary>
        private static JObject ScanForm(string code, string carLabel = "", string line = "", string nextOrg = "")
        {
            // The "Now" fields hold "code|name" pairs. The typed weight of 1.5 is used because
            // checked_putinweight is true.
            return new JObject
            {
                { "input_scancode", code }, { "input_CarLabel", carLabel }, { "input_PanelLineNow", line }, { "input_PanelLine", "" },
                { "input_NextOrgNow", nextOrg }, { "input_NextOrg", "" }, { "input_CustomNow", "" }, { "input_PersonNow", "" },
                { "input_DestinationOrgNow", "" }, { "input_putinweight", "1.5" }, { "input_weighweight", "" },
                { "checked_DestinationOrgNow", false }, { "checked_PersonNow", false }, { "checked_CustomNow", false },
                { "checked_putinweight", true }, { "checked_voice", false }
            };
        }

        [Fact]
        public void ACarTagThenAParcelScannedOnThePageEndAsACollectAndLoadUploadWithHistoryAndTotals()
        {
            // A car tag scanned first: the page gets the form back with its car label, next org
            // and line filled.
            Page(Obj, "scanArea_Click", ScanForm("9000000001"), "on_scan");
            Assert.True(WaitFor(() => PageCalls("on_scan").Count > 0), "the car tag did not come back to the page");
            var form = (JObject)PageCalls("on_scan").Last()[0];
            Assert.Equal("9000000001", (string)form["input_CarLabel"]);
            Assert.Equal("320100|南京网点", (string)form["input_NextOrgNow"]);
            Assert.StartsWith("L310000320100|", (string)form["input_PanelLineNow"]);

            // The returned form is reused, so the parcel scan carries the fields the car tag
            // filled.
            form["input_scancode"] = "YT1000000001";
            Page(Obj, "scanArea_Click", form, "on_scan");

            Assert.True(WaitFor(() => screen.Gateway.UploadsOf(Busi + "/client/takingTruckUpload").Any(u => GatewayServer.Find(u.Body, "waybillNo") == "YT1000000001")), "no upload reached the gateway");
            // Last matching upload, as other tests upload other waybills to the same gateway.
            var upload = screen.Gateway.UploadsOf(Busi + "/client/takingTruckUpload").Last(u => GatewayServer.Find(u.Body, "waybillNo") == "YT1000000001").Body;
            Assert.Equal("310131", GatewayServer.Find(upload, "opCode"));
            Assert.Equal("9000000001", GatewayServer.Find(upload, "containerNo"));
            Assert.Equal("320100", GatewayServer.Find(upload, "nextOrgCode"));
            Assert.Equal("NEW", GatewayServer.Find(upload, "auxOpCode"));

            Assert.True(WaitFor(() => PageShows("on_datahistorycallback", "已上传")), "the history row did not turn uploaded");
            Assert.True(PageCalls("on_updateformdata").Any(c => (string)c[0]["totalscancount"] == "1" && (string)c[0]["piecescountincar"] == "1"), "the totals were not pushed");

            // The same waybill on the same car a second time must be refused as a repeat.
            Page(Obj, "scanArea_Click", form, "on_scan");
            Assert.True(WaitFor(() => PageShows("on_errormsgcallback", "重复扫描")), "a repeat scan was taken");
        }

        [Fact]
        public void AnUnknownCodeIsRefusedAndNothingIsUploaded()
        {
            int before = screen.Gateway.UploadsOf(Busi + "/client/takingTruckUpload").Count;
            // Car, line and next org are already filled, so only the code can be refused.
            Page(Obj, "scanArea_Click", ScanForm("ZZ0000000000", "9000000001", "L310000320100|L310000320100", "320100|南京网点"), "on_scan");
            Assert.True(WaitFor(() => PageShows("on_errormsgcallback", "单号：ZZ0000000000")), "the page was not told");
            // Counted before the scan, so uploads from other tests don't count.
            Assert.Equal(before, screen.Gateway.UploadsOf(Busi + "/client/takingTruckUpload").Count);
        }

        [Fact]
        public void AParcelFromTheDeviceReachesThePageAndItsCodeCheckTellsTheDeviceTheChute()
        {
            Page("obj_DWS_Core", "registerJavaScriptCallback", "DWSReceiveDataSetPackageData", "on_dws");
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
            screen.Device.SendScan("YT1000000002", "0.80", "10", "10", "10", "CAM01");
            Assert.True(WaitFor(() => PageShows("on_dws", "YT1000000002")), "the device's parcel did not reach the page");

            // An empty scan sets the car, line and next org that the code check uses.
            Page(Obj, "scanArea_Click", ScanForm("", "9000000001", "L310000320100|L310000320100", "320100|南京网点"), "on_scan");
            // setCodeCheckNew gives its pass or fail as the return value; the second argument is
            // the weight.
            var passed = (bool)Page(Obj, "setCodeCheckNew", new JObject { { "code", "YT1000000002" } }, "0.80");

            Assert.True(passed);
            // Commands is copied with ToList before it is searched.
            Assert.True(WaitFor(() => screen.Device.Commands.ToList().Any(c => c.Contains("YT1000000002|21"))), "the chute did not reach the device");
            Assert.True(WaitFor(() => PageShows("on_errormsgcallback", "格口号：21")), "the page was not shown the chute");
        }

        [Fact]
        public void AGatewayErrorOnTheCodeCheckStopsTheParcel()
        {
            // Only commands sent after this count is taken are checked.
            int commands = screen.Device.Commands.Count;
            Page(Obj, "scanArea_Click", ScanForm("", "9000000001", "L310000320100|L310000320100", "320100|南京网点"), "on_scan");
            var passed = (bool)Page(Obj, "setCodeCheckNew", new JObject { { "code", "YT1999999999" } }, "1.00");

            Assert.False(passed);
            Assert.True(WaitFor(() => PageShows("on_errormsgcallback", "运单不存在:YT1999999999")), "the gateway's message was not shown");
            Assert.DoesNotContain(screen.Device.Commands.ToList().Skip(commands), c => c.Contains("YT1999999999"));
        }

        [Fact]
        public void TheNextOrgOfALineIsLookedUp()
        {
            // The answer comes to the first callback name.
            Page(Obj, "getNextOrg", "L310000320100", "", "on_nextorg", "on_nextorg2");
            Assert.True(WaitFor(() => PageCalls("on_nextorg").Count > 0), "no next org came back");
            var answer = PageCalls("on_nextorg").Last()[0];
            Assert.Equal("320100", (string)answer["nextOrgCode"]);
            Assert.Equal("南京网点", (string)answer["nextOrgName"]);
        }

        [Fact]
        public void AnAbnormalParcelIsReportedToTheGateway()
        {
            Page(Obj, "scanArea_Click", ScanForm("", "9000000001", "L310000320100|L310000320100", "320100|南京网点"), "on_scan");
            // Read without waiting: the report has reached the gateway by the time the call
            // returns.
            Page(Obj, "abnormalMovingPartUpload", "YT1000000009", "通缉件，请拦截", "2.50", "-751");

            var report = screen.Gateway.UploadsOf(Busi + "/client/uploadAbnormalOpRecord").Last().Body;
            Assert.Equal("YT1000000009", GatewayServer.Find(report, "waybillNo"));
            Assert.Equal("-751", GatewayServer.Find(report, "errorCode"));
            // nextOrgCode carries the form's "code|name" value whole.
            Assert.Equal("320100|南京网点", GatewayServer.Find(report, "nextOrgCode"));
        }
    

        [Fact]
        public void AnUploadedRowDeletedOnThePageIsCancelledAtTheGateway()
        {
            var form = ScanForm("YT1000000002", "9000000002", "L310000330100|L310000330100", "330100|杭州转运中心");
            Page(Obj, "scanArea_Click", form, "on_scan");
            // Waits for the row to show uploaded, since deleting it must then cancel the upload at
            // the gateway.
            Assert.True(WaitFor(() => PageCalls("on_datahistorycallback").Last()[0].Any(r => (string)r["scancode"] == "YT1000000002" && (string)r["state"] == "已上传")), "the row was not uploaded");
            // The total before the delete, to check that it drops by one.
            int count = int.Parse((string)PageCalls("on_updateformdata").Last()[0]["totalscancount"]);

            Page(Obj, "deletedatahistory", new JObject { { "carlabel", "9000000002" }, { "scancode", "YT1000000002" } });

            // Read without waiting: the cancelling upload is sent before deletedatahistory
            // returns.
            var delete = screen.Gateway.UploadsOf(Busi + "/client/takingTruckUpload").Last().Body;
            Assert.Equal("DELETE", GatewayServer.Find(delete, "auxOpCode"));
            Assert.Equal("YT1000000002", GatewayServer.Find(delete, "waybillNo"));
            Assert.True(WaitFor(() => PageShows("on_errormsgcallback", "删除成功")), "the page was not told");
            Assert.Equal((count - 1).ToString(), (string)PageCalls("on_updateformdata").Last()[0]["totalscancount"]);
            Assert.DoesNotContain("\"YT1000000002\"", PageCalls("on_datahistorycallback").Last().ToString());
        }

        [Fact]
        public void AParcelScannedWhileTheDeviceAsksForASupplementCodeGoesToTheDevice()
        {
            // Error code 1 makes the page ask for a supplement code, so the next scan goes to the
            // device.
            Page(Obj, "setErrorCode", new JObject { { "errorCode", "1" } });
            Assert.True(WaitFor(() => PageShows("on_errormsgcallback", "需要补码")), "the page was not told");

            Page(Obj, "scanArea_Click", ScanForm("YT1000000001", "9000000002", "L310000330100|L310000330100", "330100|杭州转运中心"), "on_scan");

            Assert.True(WaitFor(() => screen.Device.Commands.ToList().Any(c => c.Contains("10002") && c.Contains("YT1000000001"))), "the supplement code did not reach the device");
        }

        [Fact]
        public void TheFirstCameraStateTellsTheDeviceTheSiteAndTheOperation()
        {
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
            // A camera state with one camera; the first state the screen gets makes it send the
            // device the site and the operation.
            screen.Form.SetCameraState("{\"cameraState\":{\"camList\":[{\"camMac\":\"A1\",\"camNo\":\"1\",\"camModel\":\"M\",\"camStatus\":\"1\"}]}}");

            Assert.True(WaitFor(() => screen.Device.Commands.ToList().Any(c => c.Contains("310000|上海转运中心|310131|揽发合一"))), "the site did not reach the device");
        }
    }
}
