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
using Xunit;

namespace Norrarel.Tests
{
    // The camera-fed scan screens (009, 020, 034, 060) as their Main starts them (081 ScreenStart), against the
    // gateway and device-service stand-ins in-process; codes come from the code-reader feed file.
    [Collection("Station state")]
    public class ScanScreensTests : IClassFixture<ScanScreensTests.Station>
    {
        public class Station : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly DeviceServiceServer Device;
            public readonly string Feed;
            private readonly StationGateway gateway;
            /// <summary>
            /// The process-wide HKSocket is held in this static field; clearing it makes the next
            /// GetHKSocket build a new one.
            /// </summary>
            private static readonly FieldInfo Socket = typeof(HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static);

            public Station()
            {
                gateway = new StationGateway();
                Gateway = gateway.Gateway;
                var config = ToolsSystemConfig.GetConfig();
                // The sort query's address is read from the settings once; other tests point it elsewhere.
                HttpTransport.MyHttpTransport.RefreshServerIpAndPort();
                Device = new DeviceServiceServer(int.Parse(config.DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
                Device.Start();
                // The code reader reads the feed file named when it is first made: the one CodeReaderTests names.
                Feed = (string)typeof(CodeReaderTests).GetField("Feed", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // The reader needs the file to exist; an empty one has no codes in it.
                if (!File.Exists(Feed)) File.WriteAllText(Feed, "");
                Environment.SetEnvironmentVariable("VSLB_FEED", Feed);
                // Made now, so the reader reads this feed and not one named later in the process.
                Camera.CodeReader.GetInstance();
            }

            public void Dispose()
            {
                Device.Stop();
                gateway.Dispose();
                // HKSocket is one per process: one made here for this stand-in is forgotten, so later tests make their own.
                if (gateway.SavedDevicePort != null)
                {
                    ToolsSystemConfig.GetConfig().DwsTcpConfig.DWStcpPort = gateway.SavedDevicePort;
                    Socket.SetValue(null, null);
                }
            }
        }

        private readonly Station station;

        public ScanScreensTests(Station station)
        {
            this.station = station;
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            // Polls every 20 ms while pumping messages; returns false only on timeout.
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

        /// <summary> Runs the screen as its Main does, shown, then closes it. </summary>
        private static void WithScreen(Func<NorrarelWebView, Form> createForm, Action<Form, NorrarelWebView> test)
        {
            NorrarelWebView view = null;
            // view is set when ScreenStart calls the factory, so it is non-null once Start
            // returns.
            Form form = ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetBaseUrl(), url => createForm(view = new NorrarelWebView(url)));
            try
            {
                form.Show();
                test(form, view);
            }
            finally
            {
                // Closed in a finally block so a failing test leaves no form hooked to HKSocket.
                Close(form);
            }
        }

        /// <summary> Closes the screen and takes its handler off the process's device link. </summary>
        private static void Close(Form form)
        {
            // A screen's device handler is the public method taking (object,
            // ReceiveDataEventArgs); screens without one have nothing to take off.
            var receive = form.GetType().GetMethods().FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(object), typeof(ReceiveDataEventArgs) }));
            if (receive != null)
            {
                // A delegate built from the same form and method compares equal to the one added,
                // so -= removes it.
                HKSocket.GetHKSocket().OnReceiveData -= (EventHandler<ReceiveDataEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<ReceiveDataEventArgs>), form, receive);
            }
            form.Close();
            form.Dispose();
            // Run after the form is gone so its links are not left open for the next screen.
            StationGateway.StopScreenLinks();
        }

        private static object Page(NorrarelWebView view, string name, string method, string jsonArguments = "[]")
        {
            return view.webBrowser.JavascriptObjectRepository.Invoke(name, method, jsonArguments);
        }

        private static List<PageCall> PageCalls(NorrarelWebView view, string function)
        {
            lock (view.webBrowser.PageCalls)
            {
                return view.webBrowser.PageCalls.Where(c => c.Name == function).ToList();
            }
        }

        private void Read(string code)
        {
            File.AppendAllText(station.Feed, "code 192.168.7.41 " + code + "\n");
        }

        /// <summary> A camera code reaches the page once; after the page pauses listening, none does. </summary>
        private void CodesReachThePageOnceWhileListening(Func<NorrarelWebView, Form> createForm, string coreName, bool pauseWith)
        {
            WithScreen(createForm, (form, view) =>
            {
                // The page's reader callback is named "onCode" so the checks below can find it.
                Page(view, "obj_CodeReader_Core", "registerJavaScriptCallback", "[\"CodeReaderSetPackageData\", \"onCode\"]");
                // The page load is what starts listening for codes.
                Page(view, coreName, "vueLoaded");
                // Listening asked for again while already listening.
                form.GetType().GetMethod("LoadCameraEvent").Invoke(form, new object[] { !pauseWith });

                string code = "YT" + DateTime.Now.Ticks;
                Read(code);
                Assert.True(WaitFor(() => PageCalls(view, "onCode").Any(c => c.Json.Contains(code))), "the code did not reach the page");
                // A plain 300 ms wait with messages flowing; the result is ignored. Enough time
                // for a doubled forward to show, which Assert.Single would catch.
                WaitFor(() => false, 300);
                Assert.Single(PageCalls(view, "onCode").Where(c => c.Json.Contains(code)));

                // pauseWith is the argument that pauses listening; !pauseWith above asked to
                // listen.
                form.GetType().GetMethod("LoadCameraEvent").Invoke(form, new object[] { pauseWith });
                string later = "YT" + DateTime.Now.Ticks;
                Read(later);
                // Time for a late forward to show before its absence is checked.
                WaitFor(() => false, 500);
                Assert.DoesNotContain(PageCalls(view, "onCode"), c => c.Json.Contains(later));
            });
        }

        [Fact]
        public void DisCardScreenForwardsEachChipCodeToThePageAndPausesOnRequest()
        {
            CodesReachThePageOnceWhileListening(v => new ScanForDisCard.Form_ScanForDisCard(v), "obj_ScanFroDiscard", true);
        }

        [Fact]
        public void RepairScreenForwardsEachCodeOnceAndPausesOnRequest()
        {
            CodesReachThePageOnceWhileListening(v => new ScanForRepairAndSupply.Form_ScanForRepairAndSupply(v), "obj_ScanForRepairAndSupply", true);
        }

        [Fact]
        public void BackFlowScreenForwardsEachCodeOnceAndPausesOnRequest()
        {
            CodesReachThePageOnceWhileListening(v => new ScanForBackFlow.Form_ScanForBackFlow(v), "obj_ScanForBackFlow", true);
        }

        [Fact]
        public void TransferWarehouseScreenUploadsAScannedWaybillAndRefusesOtherCodes()
        {
            WithScreen(v => new ScanForTranWhs.ScanForTranWshForm(v), (form, view) =>
            {
                Page(view, "obj_scanforTranWhs", "registerJavaScriptCallback", "[\"UploadItem\", \"onItem\"]");
                Page(view, "obj_scanforTranWhs", "registerJavaScriptCallback", "[\"SetErrorMessage\", \"onError\"]");

                // With no car sign set, a waybill must be refused with 车签不能为空.
                Read("YT1000000002");
                Assert.True(WaitFor(() => PageCalls(view, "onError").Any(c => c.Json.Contains("车签不能为空"))), "a code without a car sign was not refused");

                Page(view, "obj_scanforTranWhs", "setForm", "[{\"carSignNo\":\"9000000001\",\"currentwhs\":\"A01\",\"to_whs\":\"B02\"}]");
                // This code is read after the car sign is set and must never be listed; only the
                // waybill read after it is.
                Read("9000000002");
                Read("YT1000000002");
                Assert.True(WaitFor(() => PageCalls(view, "onItem").Any(c => c.Json.Contains("YT1000000002"))), "the waybill was not listed");
                Assert.True(WaitFor(() => station.Gateway.UploadsOf("/Norrarel_BusiGateway/client/tranWhs").Any(u => u.Body.ToString().Contains("YT1000000002"))), "the transfer was not uploaded");
                Assert.DoesNotContain(PageCalls(view, "onItem"), c => c.Json.Contains("9000000002"));
            });
        }

        [Fact]
        public void WeighbridgeWeighsATruckTareFromTheScaleAndUploadsIt()
        {
            WithScreen(v => new ScanForWeighbridge.Form_ScanForWeighbridge(v), (form, view) =>
            {
                foreach (var regist in new[] { "regist_errormsgcallback", "regist_updateformdata", "regist_datahistorycallback", "regist_choosewhichcartype" })
                {
                    // Each page function is registered under the name of the method that registers
                    // it.
                    Page(view, "obj_ScanForWeighbridgeTare", regist, "[\"" + regist + "\"]");
                }
                // Chooses the tare page before the scale is read.
                Page(view, "obj_ScanForWeighbridge", "sendPageIndexToNet", "[\"tare\"]");
                Assert.True(WaitFor(() => station.Device.ClientCount >= 1), "HKSocket is not connected");
                // Set only once the link is up, so the weight read for the next query is 8.6.
                station.Device.ScaleWeight = "8.6";

                Page(view, "obj_ScanForWeighbridgeTare", "queryFacade", "[{\"input_ScanCode\":\"沪A12345\"}]");
                Assert.True(WaitFor(() => PageCalls(view, "regist_updateformdata").Any(c => c.Json.Contains("\"input_TareWeight\":\"8.6\""))), "the scale's weight did not reach the page");
                var form1 = JArray.Parse(PageCalls(view, "regist_updateformdata").Last(c => c.Json.Contains("\"input_TareWeight\":\"8.6\"")).Json)[0];
                Assert.Equal("9000000001", (string)form1["input_CarSign"]);

                Page(view, "obj_ScanForWeighbridgeTare", "upload", new JArray(form1).ToString());
                Assert.True(WaitFor(() => station.Gateway.UploadsOf("/Norrarel_BusiGateway/client/loadometer/uploadTareWeight").Any(u => u.Body.ToString().Contains("沪A12345"))), "the tare was not uploaded");
                Assert.True(WaitFor(() => PageCalls(view, "regist_datahistorycallback").Any(c => c.Json.Contains("沪A12345"))), "the history does not show the truck");
            });
        }

        [Fact]
        public void WeighbridgeWeighsATrucksGrossFromTheScaleAndUploadsIt()
        {
            WithScreen(v => new ScanForWeighbridge.Form_ScanForWeighbridge(v), (form, view) =>
            {
                foreach (var regist in new[] { "regist_errormsgcallback", "regist_updateformdata", "regist_datahistorycallback" })
                {
                    Page(view, "obj_ScanForWeighbridgeItem", regist, "[\"" + regist + "\"]");
                }
                Page(view, "obj_ScanForWeighbridge", "sendPageIndexToNet", "[\"item\"]");
                Assert.True(WaitFor(() => station.Device.ClientCount >= 1), "HKSocket is not connected");
                station.Device.ScaleWeight = "30.5";

                Page(view, "obj_ScanForWeighbridgeItem", "cQQueryFacade", "[{\"input_ScanCode\":\"沪B67890\",\"input_IoStatus\":\"2\"}]");
                // The net weight 18.5 is the gross 30.5 less a tare of 12.
                Func<PageCall> weighed = () => PageCalls(view, "regist_updateformdata").LastOrDefault(c => c.Json.Contains("\"input_RoughWeight\":\"30.5\"") && c.Json.Contains("\"input_SuttleWeight\":\"18.5\""));
                Assert.True(WaitFor(() => weighed() != null), "the scale's gross weight and the net weight did not reach the page");
                var form1 = JArray.Parse(weighed().Json)[0];
                Assert.Equal("9000000002", (string)form1["input_CQ"]);

                Page(view, "obj_ScanForWeighbridgeItem", "upload", new JArray(form1).ToString());
                Assert.True(WaitFor(() => station.Gateway.UploadsOf("/Norrarel_BusiGateway/client/loadometer/uploadWeight").Any(u => GatewayServer.Find(u.Body, "carNumber") == "沪B67890" && GatewayServer.Find(u.Body, "roughWeight") == "30.5")), "the gross weighing was not uploaded");
                Assert.True(WaitFor(() => PageCalls(view, "regist_datahistorycallback").Any(c => c.Json.Contains("9000000002"))), "the history does not show the truck");
            });
        }

        [Fact]
        public void WeighbridgeListsATrucksWeighingsFromTheGateway()
        {
            WithScreen(v => new ScanForWeighbridge.Form_ScanForWeighbridge(v), (form, view) =>
            {
                string serial = "W" + DateTime.Now.Ticks;
                // Stored straight into the gateway, as if an earlier weighing had been uploaded.
                station.Gateway.Store("/Norrarel_BusiGateway/client/loadometer/uploadWeight", new JObject
                {
                    { "containerNo", "9000000001" }, { "carNumber", "沪A12345" }, { "ioStatus", "3" }, { "roughWeight", "20.5" }, { "tareWeight", "8.5" },
                    { "suttleWeight", "12" }, { "serialNumber", serial }, { "status", "1" }
                });
                Page(view, "obj_ScanForWeighbridgeList", "regist_datahistorycallback", "[\"onList\"]");

                // The range is today to today, so the query finds a record stored today.
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                Assert.True((bool)Page(view, "obj_ScanForWeighbridgeList", "queryWeightRecord", new JArray(new JObject { { "input_CarLabel", "9000000001" }, { "input_DateRange", new JArray(today, today) } }).ToString()));

                Assert.True(WaitFor(() => PageCalls(view, "onList").Any(c => c.Json.Contains(serial))), "the weighing was not listed");
                var listed = JArray.Parse(PageCalls(view, "onList").Last(c => c.Json.Contains(serial)).Json)[0].First(r => (string)r["serialNumber"] == serial);
                // A stored ioStatus of 3 must be listed as 串行回磅 and a status of 1 as 已上传.
                Assert.Equal(("串行回磅", "已上传", "12"), ((string)listed["ioStatusText"], (string)listed["statusText"], (string)listed["suttleWeight"]));
            });
        }

        /// <summary> The numbers of the jobs the printers (CUPS) have finished. </summary>
        private static List<int> PrintedJobs()
        {
            // lpstat lists completed jobs one per line, each starting "printer-number".
            using (var lpstat = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("lpstat", "-W completed -o") { RedirectStandardOutput = true, UseShellExecute = false }))
            {
                string output = lpstat.StandardOutput.ReadToEnd();
                lpstat.WaitForExit();
                // The job number is the text after the last '-' of the first word; blank lines are
                // skipped.
                return output.Split('\n').Where(l => l.Trim().Length > 0).Select(l => int.Parse(l.Split(' ')[0].Split('-').Last())).ToList();
            }
        }

        [Fact]
        public void WeighbridgePrintsAWeighingTicketAndATareTicketOnTheDefaultPrinter()
        {
            WithScreen(v => new ScanForWeighbridge.Form_ScanForWeighbridge(v), (form, view) =>
            {
                // The highest job number before printing, or 0 if no job has finished yet.
                int last = PrintedJobs().DefaultIfEmpty(0).Max();

                var weighing = new JObject { { "ioStatus", "2" }, { "containerNo", "9000000002" }, { "carNumber", "沪B67890" }, { "roughWeight", "30.5" }, { "tareWeight", "12" }, { "suttleWeight", "18.5" } };
                Page(view, "obj_ScanForWeighbridge", "printTicket", new JArray("item", weighing.ToString()).ToString());
                var tare = new JObject { { "carNumber", "沪A12345" }, { "carSign", "9000000001" }, { "tareWeight", "8.6" } };
                Page(view, "obj_ScanForWeighbridge", "printTicket", new JArray("tare", tare.ToString()).ToString());

                // Exactly two jobs newer than last must finish; any other job printed meanwhile
                // fails the count.
                Assert.True(WaitFor(() => PrintedJobs().Count(id => id > last) == 2), "the two tickets were not printed");
            });
        }

        [Fact]
        public void SixScanGetsTheChuteOfAScannedCodeToTheDeviceAndUploadsItsDrop()
        {
            NorrarelWebView view = null;
            Form form = ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetScanForSixScanFrm(), url => new ScanForSixScan.Form_ScanForSixScan(view = new NorrarelWebView(url)));
            try
            {
                form.Show();
                foreach (var regist in new[] { "regist_ranklistupdate", "regist_getdevicestate", "regist_updateformdata", "regist_errormsgcallback", "regist_datahistorycallback", "regist_statisticaldata", "regist_setnewcount" })
                {
                    Page(view, "obj_ScanForSixScan", regist, "[\"" + regist + "\"]");
                }
                Assert.True(WaitFor(() => station.Device.ClientCount >= 1), "HKSocket is not connected");

                // The chute for the code must come back to the device as a command holding
                // "code|".
                station.Device.Send(901, new JObject { { "DataType", "SixCodeData" }, { "code", "YT1000000001" }, { "weight", "1.20" } });
                Assert.True(WaitFor(() => station.Device.Commands.ToList().Any(c => c.Contains("YT1000000001|"))), "no chute went back to the device");

                // A NOREAD drop is sent first and must never be uploaded; only the coded drop
                // after it is.
                station.Device.Send(13, new JObject { { "code", "NOREAD" }, { "latticeNo", "3" }, { "car", "C01" } });
                station.Device.Send(13, new JObject { { "code", "YT1000000001" }, { "latticeNo", "3" }, { "car", "C01" }, { "schemeId", "1" } });
                string drops = "/Norrarel_BusiGateway/cloud/process/1";
                Assert.True(WaitFor(() => station.Gateway.UploadsOf(drops).Any(u => u.Body.ToString().Contains("YT1000000001"))), "the drop was not uploaded");
                Assert.DoesNotContain(station.Gateway.UploadsOf(drops), u => u.Body.ToString().Contains("NOREAD"));
            }
            finally
            {
                Close(form);
            }
        }
    }
}
