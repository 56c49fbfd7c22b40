using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Bdfm;
using CefSharp;
using CefSharp.WinForms;
using common;
using DeviceService;
using Gateway;
using Global;
using LannoZo;
using MyTcpSocket;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Norrarel.Tests
{
    // 001's screen (and 003's form) through the shared screen start (081 ScreenStart) against the gateway and device-service stand-ins
    // in-process, and the page's calls to the bound cores through the CefSharp stand-in. The gateway settings,
    // HKSocket and the login are process-wide: one screen for the class, in the station's collection.
    [Collection("Station state")]
    public class LannoZoTests : IClassFixture<LannoZoTests.Screen>
    {
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly DeviceServiceServer Device;
            public readonly BdfmWebView Form;
            public readonly NorrarelWebView View;
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway();
                Gateway = station.Gateway;
                var config = ToolsSystemConfig.GetConfig();
                Device = new DeviceServiceServer(int.Parse(config.DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
                // Started before the screen start, so the site info sent at start has a listener.
                Device.Start();

                Form = (BdfmWebView)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetBdfmUrl(), url => new BdfmWebView(url));
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
            }

            public void Dispose()
            {
                // The form is closed before the links, the device service and the gateway are
                // stopped.
                Form.Close();
                Form.Dispose();
                StationGateway.StopScreenLinks();
                Device.Stop();
                station.Dispose();
            }
        }

        private readonly Screen screen;

        public LannoZoTests(Screen screen)
        {
            this.screen = screen;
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

        private object Page(string name, string method, string jsonArguments = "[]")
        {
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke(name, method, jsonArguments);
        }

        private List<PageCall> PageCalls(string function)
        {
            lock (screen.View.webBrowser.PageCalls)
            {
                // Snapshot taken inside the lock, as in the other screen tests.
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).ToList();
            }
        }

        [Fact]
        public void TheScreenStartsLoggedInToTheGatewayAndTellsTheDeviceServiceItsSite()
        {
            Assert.Equal("310000", GlobalConfig.LoginInfoData.orgCode);
            // Commands is copied with ToList because it may grow while being scanned. The
            // pipe-separated line starts with the login org's code and name.
            Assert.True(WaitFor(() => screen.Device.Commands.ToList().Any(c => c.Contains("310000|上海转运中心|005|校秤"))), "no site info reached the device service");
            // Accepts the DataType field either escaped inside a JSON string or as plain JSON.
            Assert.Contains(screen.Device.Commands.ToList(), c => c.Contains("\\\"DataType\\\":\\\"bdfm\\\"") || c.Contains("\"DataType\":\"bdfm\""));
            Assert.True(WaitFor(() => screen.Gateway.Sockets.Any(s => s.GatewayType == 1)), "the business websocket did not open");

            var login = JObject.Parse((string)Page("obj_GlobalData_Core", "getLoginData"));
            Assert.Equal("310000", (string)login["orgCode"]);
            Assert.Equal("张三", (string)login["employeeName"]);
        }

        [Fact]
        public void APageCallbackReceivesWhatTheDeviceServicePushes()
        {
            Page("obj_bdfm_core", "registerJavaScriptCallback", "[\"receiveServerMsg\", \"onServerMsg\"]");
            // One client means HKSocket has connected. The push is sent only after that, so it is
            // not sent to nobody.
            Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");

            screen.Device.Send(DeviceServiceServer.CameraState, new JObject { { "DataType", "CameraState" }, { "camera", "CAM01" }, { "state", 1 } });

            Assert.True(WaitFor(() => PageCalls("onServerMsg").Count > 0), "the page was not called back");
            // The callback's first argument is itself a JSON string, so it is parsed twice: once
            // the argument array, once that string.
            var pushed = JObject.Parse((string)JArray.Parse(PageCalls("onServerMsg")[0].Json)[0]);
            Assert.Equal("CAM01", (string)pushed["camera"]);
        }

        [Fact]
        public void APagePostReachesTheBusinessGateway()
        {
            string request = "{\"devMac\":\"\",\"devType\":\"0\",\"body\":{\"queryValue\":\"YT1000000001\",\"queryType\":\"0\"}}";
            // The JArray serialises to ["path", "request"], the post method's two arguments.
            var answer = JObject.Parse((string)Page("obj_HttpRequest_Core", "post", new JArray("/Norrarel_BusiGateway/client/query/query", request).ToString()));

            Assert.Equal("000", (string)answer["respcode"]);
            Assert.Equal("CODE0001", (string)answer["data"]["queryNoType"]);
        }

        [Fact]
        public void ABagLabelCountSavedByThePageIsFoundAgain()
        {
            // Binds obj_LocalData_Core to this view before the page object is called.
            screen.View.BindLocalDataCore();
            // The org code comes from the clock ticks because the local store outlives runs. An
            // earlier run's record then cannot answer the lookup.
            string org = "O" + DateTime.Now.Ticks;
            var saved = new JArray(new JObject { { "UnbagOrgCode", org }, { "UnbagOrgName", "南京网点" }, { "PackageType", "1" }, { "ProductType", "2" }, { "PackageName", "包" }, { "KeyData", "K" }, { "PrintNum", 3 } });
            // The page gets the string "true", not a boolean.
            Assert.Equal("true", Page("obj_LocalData_Core", "saveBagPrintNumberRecord", "[" + saved + "]"));

            var asked = new JArray(new JObject { { "UnbagOrgCode", org }, { "PackageType", "1" }, { "ProductType", "2" } });
            var found = JArray.Parse((string)Page("obj_LocalData_Core", "findBagPrintNumberRecord", "[" + asked + "]"));
            Assert.Equal(3, (int)found[0]["PrintNum"]);
        }

        [Fact]
        public void ThePageGetsAFileOfTheProgramFolderInBase64()
        {
            string name = "lannozo-" + Guid.NewGuid().ToString("N") + ".txt";
            File.WriteAllText(Path.Combine(Application.StartupPath, name), "标定");
            try
            {
                // The path is relative to Application.StartupPath and starts with a separator.
                var base64 = (string)Page("obj_File_Core", "getFile", new JArray(Path.DirectorySeparatorChar + name).ToString());
                // A leading byte-order mark in the returned bytes is dropped before comparing.
                Assert.Equal("标定", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64)).TrimStart('\uFEFF'));
            }
            finally
            {
                File.Delete(Path.Combine(Application.StartupPath, name));
            }
        }

        [Fact]
        public void ACalibrationRecordReachesTheMonitorGateway()
        {
            // A unique waybill, so Last() below is this test's upload.
            string waybill = "BDFM" + DateTime.Now.Ticks;
            var answer = JObject.Parse((string)Page("obj_bdfm_core", "saveCalibrateScaleRecord", new JArray("{\"waybillNo\":\"" + waybill + "\",\"weight\":\"1.25\"}").ToString()));

            Assert.Equal("000", (string)answer["respcode"]);
            var stored = screen.Gateway.UploadsOf("/Norrarel_MonitorGateway/device/saveCalibrateScaleRecord").Last();
            Assert.Equal(waybill, (string)stored.Body["waybillNo"]);
            // A requestId is filled in even though the page gave none.
            Assert.False(string.IsNullOrEmpty((string)stored.Body["requestId"]));
        }

        [Fact]
        public void ACalibrationRecordKeepsTheRequestIdGivenAndAnEmptyOneGetsANewId()
        {
            Func<string, string> save = id =>
            {
                Page("obj_bdfm_core", "saveCalibrateScaleRecord", new JArray(new JObject { { "waybillNo", "BDFM1" }, { "weight", "1.25" }, { "requestId", id } }.ToString()).ToString());
                return (string)screen.Gateway.UploadsOf("/Norrarel_MonitorGateway/device/saveCalibrateScaleRecord").Last().Body["requestId"];
            };
            Assert.Equal("R-0002", save("R-0002"));
            // An empty id is replaced by 32 lowercase hex digits, the shape of a GUID in "N"
            // format.
            Assert.Matches("^[0-9a-f]{32}$", save(""));
        }

        // 003's form as its Main makes it after the screen start (the fixture's); type 1 lists the stand-in's $THRIDLIBRAY_DEVICES.
        [Fact]
        public void ACameraSearchListsOnlyTheCamerasOfTheTypeAsked()
        {
            string file = Path.Combine(Path.GetTempPath(), "thridlibray_" + Guid.NewGuid().ToString("N") + ".txt");
            // One device per line, fields split by '|'. The last field, "Left", is the name that
            // searchCamera reports.
            File.WriteAllText(file, "Huaray Technology:A3600MG000(00112233)|A3600MG000|Left\n");
            Environment.SetEnvironmentVariable("THRIDLIBRAY_DEVICES", file);
            var view = new NorrarelWebView(WebAddress.GetCameraApply());
            try
            {
                // The form is disposed at the end of the block. The searches run while it is
                // alive.
                using (new CameraApply.Form1(view))
                {
                    Func<string, JArray> search = type => JArray.Parse((string)view.webBrowser.JavascriptObjectRepository.Invoke("obj_CameraApplyCore", "searchCamera", new JArray(type).ToString()));
                    Assert.Equal("Left", (string)search("1").Single()["name"]);
                    Assert.Empty(search("0"));
                }
            }
            finally
            {
                // Cleared in finally, so later tests do not see this device file.
                Environment.SetEnvironmentVariable("THRIDLIBRAY_DEVICES", null);
                File.Delete(file);
            }
        }

        // A batch none of whose items names a printer has no pool: the page gets "no printer", and a start of it still runs.
        [Fact]
        public void ABatchWithNoPrinterIsAnsweredNoPrinterAndCanStillBeStarted()
        {
            var printer = new PrinterCore();
            // A batch with no items has no printer either. Each key is made unique so no earlier
            // pool is found.
            Assert.Equal("no printer", printer.PrintMultiple(new object[0], "empty" + Guid.NewGuid().ToString("N")));

            string key = "unknown" + Guid.NewGuid().ToString("N");
            var item = new Dictionary<string, object> { { "printData", "[{\"a\":\"1\"}]" }, { "templatePath", "NoSuchTemplate.frx" }, { "printerName", "NoSuchPrinter" + key } };
            Assert.Equal("no printer", printer.PrintMultiple(new object[] { item }, key));
            // Starting a key that has no pool answers "" instead of throwing.
            Assert.Equal("", printer.StartPrint(key));
        }
    }
}
