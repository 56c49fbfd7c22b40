using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using Gateway;
using LannoZo;
using Newtonsoft.Json.Linq;
using PackageRePrint;
using Xunit;

namespace Norrarel.Tests
{
    // 055's reprint page (#/print/reprint, Form_PackageReprint as Program starts it) through the CefSharp stand-in,
    // against the gateway stand-in in-process.
    [Collection("Station state")]
    public class PackageRePrintTests : IClassFixture<PackageRePrintTests.Screen>
    {
        /// <summary>
        /// One reprint screen and gateway for the whole class: xUnit builds this once and disposes
        /// it after the last test, so every test shares the page's recorded calls.
        /// </summary>
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly Form_PackageReprint Form;
            public readonly NorrarelWebView View;
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway();
                Gateway = station.Gateway;
                // The cast holds because the factory given here is what builds the form, around a
                // web view for the reprint page's address.
                Form = (Form_PackageReprint)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetPackageReprint(), (string url) => new Form_PackageReprint(new NorrarelWebView(url)));
                // Single throws unless the form holds exactly one web view.
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
            }

            public void Dispose()
            {
                Form.Close();
                Form.Dispose();
                StationGateway.StopScreenLinks();
                station.Dispose();
            }
        }

        private readonly Screen screen;

        public PackageRePrintTests(Screen screen)
        {
            this.screen = screen;
        }

        private object Page(string method, string jsonArguments)
        {
            // The arguments go in as one JSON array, as the page would pass them.
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke("obj_PackageReprint", method, jsonArguments);
        }

        private List<PageCall> PageCalls(string function)
        {
            // The matching calls are copied under the list's lock, so the result doesn't change
            // while the test reads it.
            lock (screen.View.webBrowser.PageCalls)
            {
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).ToList();
            }
        }

        /// <summary>
        /// Polls every 20 ms and gives false once the time (10 s by default) is up. DoEvents keeps
        /// the window's messages flowing so work posted to this thread can run.
        /// </summary>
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
            // An accepted code gives "" at once; the bag itself comes later to the named callback.
            Assert.Equal("", Page("searchPrintData", "[[\"HB3100000000001\"], \"onBag\"]"));
            Assert.True(WaitFor(() => PageCalls("onBag").Any()));
            // The callback's first argument is the answer, with the bag under "data".
            var bag = JArray.Parse(PageCalls("onBag").Last().Json)[0];
            Assert.Equal("320100", (string)bag["data"]["takeApartOrgCode"]);
        }

        [Fact]
        public void AnEmptyCodeAndAnUnknownBagAreRefused()
        {
            // An empty code list is refused at once, with the message as the return value.
            Assert.Equal("包签补打:请正确输入条码", Page("searchPrintData", "[[], \"onBag2\"]"));
            // Each test uses its own callback name, as the page calls recorded are shared by the
            // class.
            Page("searchPrintData", "[[\"HB3109999999999\"], \"onBag2\"]");
            Assert.True(WaitFor(() => PageCalls("onBag2").Any()));
            Assert.Equal("404", (string)JArray.Parse(PageCalls("onBag2").Last().Json)[0]["respcode"]);
        }

        // A virtual bag (HB, 15 characters) and an ordinary air bag (template 航空), each from 081's resources.
        [Fact]
        public void BothLookedUpBagsAreReprintedAndUploaded()
        {
            // A fresh directory per run, so only this run's labels are counted.
            string printDir = Path.Combine(Path.GetTempPath(), "rp-" + Guid.NewGuid().ToString("N"));
            // The printed labels are written as text files under this directory.
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", printDir);
            foreach (var code in new[] { "HB3100000000001", "B320000000001" })
            {
                Page("searchPrintData", "[[\"" + code + "\"], \"on" + code + "\"]");
                Assert.True(WaitFor(() => PageCalls("on" + code).Any()));
                // The looked-up "data" goes back unchanged as the first argument, with a callback
                // name as the second.
                Page("submitPrintData", new JArray(JArray.Parse(PageCalls("on" + code).Last().Json)[0]["data"], "onSubmit").ToString());
            }
            // One upload per bag, in the order they were submitted.
            var uploads = screen.Gateway.UploadsOf("/Norrarel_BusiGateway/newPrint/bagPrintUpload").Select(u => GatewayServer.Find(u.Body, "waybillNo"));
            Assert.Equal(new[] { "HB3100000000001", "B320000000001" }, uploads);
            var labels = Directory.GetFiles(printDir, "*.txt", SearchOption.AllDirectories).Select(File.ReadAllText).ToList();
            // The setting is cleared and the directory removed before the label checks, so a
            // failed check leaves neither behind.
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", null);
            Directory.Delete(printDir, true);
            Assert.Single(labels, t => t.Contains("data.WayBillNo=HB3100000000001") && t.Contains("data.UnpackOrgName=南京网点"));
            Assert.Single(labels, t => t.Contains("data.WayBillNo=B320000000001") && t.Contains("data.UnpackOrgName=杭州转运中心"));
        }
    }
}
