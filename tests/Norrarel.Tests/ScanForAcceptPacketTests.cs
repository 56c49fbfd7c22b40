using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BizEntity;
using CefSharp;
using common;
using DeviceService;
using Gateway;
using Global;
using LannoZo;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorrarelControl;
using ScanForAcceptPacket;
using Xunit;

namespace Norrarel.Tests
{
    // 057's 揽收 screen started as its Program starts it (LannoZo.ScreenStart with Program.RegisterCallBacks) against
    // the gateway and device-service stand-ins in-process; the page's calls go through the CefSharp stand-in, the
    // device's messages through the device-service stand-in. One screen for the class, in the station's collection.
    [Collection("Station state")]
    public class ScanForAcceptPacketTests : IClassFixture<ScanForAcceptPacketTests.Screen>
    {
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly DeviceServiceServer Device;
            public readonly Form_ScanForAcceptPacket Form;
            public readonly NorrarelWebView View;
            private readonly string savedScale;
            private readonly StationGateway station;
            private readonly int savedScanSystem;

            public Screen()
            {
                station = new StationGateway(data =>
                {
                    foreach (var n in Enumerable.Range(1, 9))
                    {
                        ((JArray)data["waybills"]).Add(new JObject { { "waybillNo", "YT57000000" + n.ToString("00") }, { "destOrgCode", "320100" }, { "customerCode", "C001" }, { "employeeCode", "10002" }, { "weight", "1.20" } });
                    }
                });
                Gateway = station.Gateway;
                var config = ToolsSystemConfig.GetConfig();
                // HKSocket is made once per process, for the port in the settings then: the device service goes there.
                if (!station.NewSocket)
                {
                    var made = typeof(HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    config.DwsTcpConfig.DWStcpPort = typeof(common.Tcp.TcpChannel).GetField("port", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(typeof(HKSocket).GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(made)).ToString();
                }
                Device = new DeviceServiceServer(int.Parse(config.DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
                Device.Start();
                // The station is a receiving scanner (scan system 1: scale or typed weight), here with no scale.
                savedScanSystem = GlobalConfig.ScanSystemType;
                // The saved type is restored in Dispose.
                GlobalConfig.ScanSystemType = 1;

                // RegisterCallBacks is private and static on Program. It is bound here by
                // reflection so the screen gets the same callbacks Program gives it.
                var register = (Action<MyWebSocketClass, Form>)Delegate.CreateDelegate(typeof(Action<MyWebSocketClass, Form>),
                    typeof(Form_ScanForAcceptPacket).Assembly.GetType("ScanForAcceptPacket.Program").GetMethod("RegisterCallBacks", BindingFlags.NonPublic | BindingFlags.Static));
                Form = (Form_ScanForAcceptPacket)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetScanForAcceptPacketFrm(),
                    url => new Form_ScanForAcceptPacket(new NorrarelWebView(url)), register, "揽收");
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
                savedScale = GlobalConfig.WeighConfig.PortName;
                // A port name with no device behind it; restored in Dispose.
                GlobalConfig.WeighConfig.PortName = "/dev/norrarel-no-scale";
                // HKSocket reconnects every 3 s: the device commands of the tests need the link up.
                WaitFor(() => Device.ClientCount >= 1 && HKSocket.GetHKSocket().IsConnected(), 15000);
            }

            public void Dispose()
            {
                // The page leaving: the screen's camera handlers come off the process's code reader.
                Form.core.LoadCameraEvent(false);
                Form.Close();
                Form.Dispose();
                StationGateway.StopScreenLinks();
                (typeof(ScanForAcceptPacketCore).GetField("webSocketServer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form.core) as WebSocketSharp.Server.WebSocketServer)?.Stop();
                Device.Stop();
                station.Dispose();
                GlobalConfig.ScanSystemType = savedScanSystem;
                GlobalConfig.WeighConfig.PortName = savedScale;
            }
        }

        private readonly Screen screen;

        public ScanForAcceptPacketTests(Screen screen)
        {
            this.screen = screen;
            // xUnit makes a new instance for each test, so the page callbacks are registered again
            // before every test.
            Page("regist_errormsgcallback", "[\"onError\"]");
            Page("regist_updateformdata", "[\"onScanArea\"]");
            Page("regist_datahistorycallback", "[\"onHistory\"]");
            Page("regist_statisticaldata", "[\"onStatistics\"]");
            Page("registerJavaScriptCallback", "[\"DWSReceiveDataSetPackageData\", \"onDws\"]", "obj_DWS_Core");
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

        private object Page(string method, string jsonArguments = "[]", string name = "obj_ScanForAcceptPacket")
        {
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke(name, method, jsonArguments);
        }

        /// <summary> The first argument of each call the page got under that name. </summary>
        private List<JToken> Pushed(string function)
        {
            lock (screen.View.webBrowser.PageCalls)
            {
                // Only the first argument of each call is kept.
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).Select(c => JArray.Parse(c.Json).First).ToList();
            }
        }

        private bool Uploaded(string waybillNo, string text = null)
        {
            lock (screen.Gateway.Uploads)
            {
                // Bodies are written without formatting, and the waybill and the optional text may
                // appear anywhere in them.
                return screen.Gateway.Uploads.Any(u => u.Body.ToString(Formatting.None).Contains(waybillNo) && (text == null || u.Body.ToString(Formatting.None).Contains(text)));
            }
        }

        private bool DeviceGot(int command, string text)
        {
            lock (screen.Device.Commands)
            {
                // Matches "\"SendDataType\":" followed by the number, which needs compact JSON
                // with no space after the colon.
                return screen.Device.Commands.Any(c => c.Contains("\"SendDataType\":" + command) && c.Contains(text));
            }
        }

        /// <summary>
        /// Gives the page's arguments: the scan form, then the callback name "onScanned".
        /// </summary>
        private static string ScanArea(string code, string weight, bool overWeightPromot = false)
        {
            return new JArray(new JObject
            {
                { "input_ScanCode", code }, { "input_PersonNow", "10002|李四" }, { "input_LineFrequencyNo", "1" },
                { "input_PutInWeight", weight }, { "input_WeighWeight", "0" }, { "input_VolumeWeight", "0" },
                { "input_Length", "0" }, { "input_Width", "0" }, { "input_Height", "0" }, { "input_TakingEffectiveTime", "1" },
                { "checked_OverWeightPromot", overWeightPromot }
            }, "onScanned").ToString();
        }

        private static string Texts(Control control)
        {
            // Joins the text of the control and all of its children, so the notice's text is found
            // wherever the box puts it.
            return control.Text + "|" + string.Join("|", control.Controls.Cast<Control>().Select(Texts));
        }

        /// <summary> Runs a page call that shows the notice box on its own thread; gives the notice's text after OK. </summary>
        private static string Notice(Action call)
        {
            string text = null;
            // The notice box is modal and blocks the call until OK. The timer ticks on the box's
            // own message loop on this thread, reads the text, then clicks OK. WinForms needs the
            // thread to be STA.
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var frm = Application.OpenForms.OfType<MessageFrm>().FirstOrDefault();
                    if (frm != null && frm.Visible)
                    {
                        timer.Stop();
                        text = Texts(frm);
                        ((Button)frm.Controls["OkBtn"]).PerformClick();
                    }
                };
                timer.Start();
                // An exception becomes the text, so the failing assert shows it.
                try { call(); } catch (Exception ex) { text = ex.ToString(); }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(20000), "the notice box did not close");
            return text;
        }

        [Fact]
        public void AHandScannedCodeGetsItsChuteAndIsUploadedAsACollection()
        {
            Page("scanArea_Click", ScanArea("YT5700000001", "1.5"));

            Assert.True(WaitFor(() => DeviceGot(20002, "YT5700000001|12")), "the chute did not reach the device");
            Assert.True(DeviceGot(10001, "1"), "the parcel was not passed");
            Assert.True(WaitFor(() => Pushed("onHistory").Any(h => h.ToString().Contains("YT5700000001"))), "no history row");
            Assert.Contains(Pushed("onStatistics"), s => s.ToString(Formatting.None).Contains("totalScanCount"));
            Assert.True(WaitFor(() => Uploaded("YT5700000001", "0330")), "the collection was not uploaded");
            // The upload's result comes back to the page.
            Assert.True(WaitFor(() => Pushed("onDws").Any(d => d.ToString().Contains("YT5700000001") && d.ToString().Contains("已上传"))), "no upload result");
        }

        [Fact]
        public void AnOverWeightParcelIsRefusedWithANotice()
        {
            // A weight of 5 with the over-weight check turned on.
            var text = Notice(() => Page("scanArea_Click", ScanArea("YT5700000002", "5", true)));

            Assert.True(text != null && text.Contains("重量超过3KG无法揽收"), text + string.Join(",", Pushed("onError")));
            // Gives a late chute command or upload time to arrive before checking that none came.
            Thread.Sleep(300);
            Assert.False(DeviceGot(20002, "YT5700000002"));
            Assert.False(Uploaded("YT5700000002"));
        }

        [Fact]
        public void AnUnknownCodeIsShownAsRefused()
        {
            Page("scanArea_Click", ScanArea("YT5799999999", "1.5"));

            Assert.Contains(Pushed("onError"), e => e.ToString().Contains("YT5799999999"));
            Assert.False(Uploaded("YT5799999999"));
        }

        [Fact]
        public void WithTheGatewayDownTheChuteRequestFailsAndNothingIsQueued()
        {
            var config = ToolsSystemConfig.GetConfig();
            string saved = config.ServerConfig.ServerPort;
            // A free port that nothing listens on. InitServerIP rereads the settings so the change
            // takes effect, and again after the old port is put back.
            config.ServerConfig.ServerPort = StationGateway.FreePort().ToString();
            ServiceConfigHelperInit();
            try
            {
                Page("scanArea_Click", ScanArea("YT5700000003", "1.5"));
            }
            finally
            {
                config.ServerConfig.ServerPort = saved;
                ServiceConfigHelperInit();
            }

            Assert.Contains(Pushed("onError"), e => e.ToString().Contains("YT5700000003"));
            Assert.False(DeviceGot(20002, "YT5700000003"));
            Assert.False(Uploaded("YT5700000003"));
        }

        private static void ServiceConfigHelperInit()
        {
            HttpTransport.ServiceConfigHelper.InitServerIP();
        }

        [Fact]
        public void FiveFailedUploadsInARowBlockTheNextParcel()
        {
            var fail = new NORRAREL.Automation.Model.BusinessModel.ExpWayBillCheckCallBackEntity
            {
                IsSuccess = false,
                Request = new NORRAREL.Automation.Model.BusinessModel.ExpWayBillCheckQueueEntity { WaybillNo = "YT5700000004" },
                Response = new BizEntity.Return_Common { respcode = "999", respMessage = "失败" }
            };
            // The private counter is reset to 0 in finally, so later tests' parcels are not
            // blocked.
            var counter = typeof(ScanForAcceptPacketCore).GetField("nCollectOnlyFailCount", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                // Five failed results fed straight to the core, with no real upload behind them.
                for (int i = 0; i < 5; i++)
                {
                    screen.Form.core.DataUploadCallBack(fail);
                }
                Assert.True(Pushed("onDws").Any(d => d.ToString().Contains("上传失败")));

                bool accepted = true;
                // setPackageData shows a notice and gives back whether it took the parcel.
                var text = Notice(() => accepted = (bool)Page("setPackageData", "[{\"code\":\"YT5700000004\",\"weight\":\"1.2\"}]"));

                Assert.False(accepted);
                Assert.Contains("揽收数据异常", text);
            }
            finally
            {
                counter.SetValue(screen.Form.core, 0);
            }
        }

        [Fact]
        public void DeletingAHistoryRowCancelsTheCollectionOnTheGateway()
        {
            Page("scanArea_Click", ScanArea("YT5700000005", "1.5"));
            Assert.True(WaitFor(() => Pushed("onHistory").Any(h => h.ToString().Contains("YT5700000005"))), "no history row");

            // The row as it stands in the history, state 已上传, followed by the callback for the
            // result.
            Page("deletedatahistory", "[{\"code\":\"YT5700000005\",\"state\":\"已上传\"}, \"onDeleted\"]");

            Assert.True(Uploaded("YT5700000005", "DELETE"), "the cancellation was not uploaded");
            Assert.Single(Pushed("onDeleted"));
            Assert.DoesNotContain("YT5700000005", Pushed("onHistory").Last().ToString());
        }

        [Fact]
        public void AParcelFromTheDeviceServiceInTsModeEndsAsAnUpload()
        {
            bool savedTs = GlobalConfig.TsMode;
            int savedType = GlobalConfig.CurrentDeviceType;
            GlobalConfig.TsMode = true;
            // Both settings are restored in finally, as the screen is shared.
            GlobalConfig.CurrentDeviceType = 8;
            try
            {
                Assert.True(WaitFor(() => screen.Device.ClientCount == 1), "HKSocket is not connected");
                // The form alone, without a callback name: an empty scan sends the screen's
                // settings.
                Page("sendformdataaction", new JArray(JArray.Parse(ScanArea("", "0"))[0]).ToString());

                // The device asks for a code check, and the chute comes back as command 70003.
                screen.Device.Send((int)ReceiveDataType.条码校验结果, new JObject { { "code", "YT5700000006" } });
                Assert.True(WaitFor(() => DeviceGot(70003, "YT5700000006")), "the chute did not reach the device");

                screen.Device.SendScan("YT5700000006", "1.25", "30", "20", "10", "CAM01");

                Assert.True(WaitFor(() => Uploaded("YT5700000006", "0330")), "the parcel was not uploaded");
                // The page's record carries the same chute, 12, that the device was given.
                Assert.Contains(Pushed("onDws"), d => d.ToString().Contains("YT5700000006") && d.ToString().Contains("\"sortingPort\":\"12\""));

                // The chute drop the device reports is uploaded with the lattice's three-segment code.
                screen.Device.Send((int)ReceiveDataType.溜槽信息, new JObject { { "code", "YT5700000006" }, { "latticeNo", "12" }, { "car", "7" }, { "data", new JObject { { "success", "1" } } } });
                Assert.True(WaitFor(() => Uploaded("YT5700000006", "8624")), "the drop was not uploaded");
                Assert.True(Uploaded("YT5700000006", "320-01-12"));
            }
            finally
            {
                GlobalConfig.TsMode = savedTs;
                GlobalConfig.CurrentDeviceType = savedType;
            }
        }

        [Fact]
        public void ACameraCodeIsWeighedToldToWcsAndSentToThePageWebsocket()
        {
            // The code reader is one per process, fed through CodeReaderTests' feed file.
            var feed = (string)typeof(CodeReaderTests).GetField("Feed", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            typeof(CodeReaderTests).GetMethod("Reader", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // Feed lines are "online <camera>" and "code <camera> <code>".
            File.AppendAllText(feed, "online 192.168.57.1\n");
            Assert.True(WaitFor(() => Camera.CodeReader.GetInstance().WorkingCameras.Any(c => c.CameraKey == "192.168.57.1" && c.OK)), "no camera");
            Page("registerJavaScriptCallback", "[\"DeviceStateRefreshState\", \"onDevices\"]", "obj_DeviceItems_Core");

            Page("vueLoaded");

            // The page's camera list.
            Assert.True(WaitFor(() => Pushed("onDevices").Count > 0), "no camera list");

            var wcs = new List<JObject>();
            bool savedWcs = GlobalConfig.IsCommunicateWithWcsForTcp;
            // WCS over TCP is switched on, and its messages are caught by swapping the send
            // action. Both are put back in finally.
            GlobalConfig.IsCommunicateWithWcsForTcp = true;
            screen.Form.SetWcsTcpMessageAction(m => { lock (wcs) wcs.Add((JObject)m); });
            var received = new List<string>();
            // Connects to the screen's local websocket as the page would.
            using (var page = new WebSocketSharp.WebSocket("ws://127.0.0.1:40988/"))
            {
                page.OnMessage += (s, e) => { lock (received) received.Add(e.Data); };
                page.Connect();
                try
                {
                    File.AppendAllText(feed, "code 192.168.57.1 YT5700000007\n");

                    Assert.True(WaitFor(() => { lock (received) return received.Any(r => r.Contains("CodeReaderSetPackageData") && r.Contains("YT5700000007")); }), "the page websocket got nothing");
                    lock (wcs) Assert.Contains(wcs, m => (string)m["mty"] == "8100" && (string)m["waybillNo"] == "YT5700000007");
                }
                finally
                {
                    GlobalConfig.IsCommunicateWithWcsForTcp = savedWcs;
                    screen.Form.SetWcsTcpMessageAction(ScreenStart.WebSocket.SendWcsTcpMessageAsync);
                }
            }
        }

        [Fact]
        public void ThePageLooksUpUsersOrgsLinesCustomersAndCollectionWays()
        {
            Page("getPdaUserListByPage", "[10, 1, \"\", \"onUsers\"]");
            Page("getOrgCodeListByPage", "[10, 1, \"\", \"onOrgs\"]");
            Page("getLineListByPage", "[10, 1, \"\", \"onLines\"]");
            Page("getsendcustomernum", "[\"c001\", \"onCustomer\"]");
            Page("getOpFrequency", "[\"onOpFrequency\"]");

            // Single: each of these callback names is used by this call only.
            Assert.Contains("张三", Pushed("onUsers").Single().ToString());
            Assert.Contains("320100", Pushed("onOrgs").Single().ToString());
            Assert.NotEmpty(Pushed("onLines").Single().ToString());
            Assert.Equal("C001|示例电商一", (string)Pushed("onCustomer").Single());
            Assert.Contains("上门揽收", Pushed("onOpFrequency").Single().ToString());
        }

        [Fact]
        public void AnAbnormalParcelReportReachesTheGateway()
        {
            Page("abnormalMovingPartUpload", "[\"YT5700000008\", \"无格口号\", \"1.5\", \"-3\"]");

            Assert.True(WaitFor(() => Uploaded("YT5700000008", "无格口号")), "no abnormal report");
        }

        [Fact]
        public void ANeedCodeErrorMakesTheNextScanTheSupplementCode()
        {
            // setErrorCode returns true and tells the page "需要补码".
            Assert.Equal(true, Page("setErrorCode", "[{\"errorCode\":\"" + (int)ErrorCode.NEEDCODE + "\"}]"));
            Assert.Equal("需要补码", (string)Pushed("onError").Last());

            Page("scanArea_Click", ScanArea("YT5700000009", "1.5"));

            Assert.True(WaitFor(() => DeviceGot(10002, "YT5700000009")), "the supplement code did not reach the device");
            Assert.False(Uploaded("YT5700000009"));
        }

        [Fact]
        public void TheWcsTcpCodeCheckWaitsForItsAnswer()
        {
            // Answers each request from the thread pool, apart from the caller, with chute 12 for
            // the asked waybill.
            screen.Form.RegeditSendActionForTcp(message =>
            {
                var request = (JObject)message;
                ThreadPool.QueueUserWorkItem(_ => screen.Form.RegeditGetActionForTcp(JObject.FromObject(new HttpTransport.BaseResponseNew<NORRAREL.Automation.Model.HttpModel.ScanForOutboundGetOffTcpModeNewResponse>
                {
                    code = "000",
                    msg = "成功",
                    data = new NORRAREL.Automation.Model.HttpModel.ScanForOutboundGetOffTcpModeNewResponse { WaybillNo = (string)request["waybillNo"], LatticeNo = "12", ConsumeTime = "5" }
                })));
            });

            // setCodeCheckForTcpSync returns the answer as a JSON string.
            var answer = JObject.Parse((string)Page("setCodeCheckForTcpSync", "[\"YT5700000001\", \"1.5\", 3000, \"\"]"));

            Assert.True("000" == (string)answer["respcode"], answer.ToString());
            Assert.Contains("\"12\"", answer["data"].ToString());
        }
    }
}
