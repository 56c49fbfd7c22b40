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
                Form = (Form_PackageReprint)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetPackageReprint(), (string url) => new Form_PackageReprint(new NorrarelWebView(url)));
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
