using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BizEntity;
using Gateway;
using LannoZo;
using MyTcpSocket;
using Newtonsoft.Json.Linq;
using ScanForBubblePackage;
using Xunit;

namespace Norrarel.Tests
{
    // 061's volumetric-weight screen (MainForm on MainViewModel from Unity, as Program starts it through the shared
    // screen start): the device's measure goes through the view models to the gateway stand-in in-process.
    [Collection("Station state")]
    public class ScanForBubblePackageTests : IClassFixture<ScanForBubblePackageTests.Screen>
    {
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly MainForm Form;
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway();
                Gateway = station.Gateway;
                Form = StationGateway.ShowOnWindowThread(() => (MainForm)ScreenStart.Start(new[] { "zhangsan", "123456" }, string.Empty, (string url) => new MainForm()));
            }

            public void Dispose()
            {
                StationGateway.CloseOnWindowThread(Form);
                StationGateway.StopScreenLinks();
                station.Dispose();
            }
        }

        private readonly Screen screen;

        public ScanForBubblePackageTests(Screen screen)
        {
            this.screen = screen;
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

        private void Measure(string code, int length, int width, int height)
        {
            string json = new JObject { { "code", code }, { "length", length }, { "width", width }, { "height", height } }.ToString();
            screen.Form.ReceiveDataEvent(null, new ReceiveDataEventArgs(ReceiveDataType.大票箱扫描通知, json, JObject.Parse(json)));
        }

        [Fact]
        public void AMeasuredParcelIsUploadedWithItsVolumetricWeight()
        {
            Measure("YT1000000001", 30, 50, 20);
            Assert.True(WaitFor(() => screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic").Any(u => GatewayServer.Find(u.Body, "waybillNo") == "YT1000000001")), "no bubble upload reached the gateway");
            var upload = screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic").Last(u => GatewayServer.Find(u.Body, "waybillNo") == "YT1000000001").Body;
            Assert.Equal("179", GatewayServer.Find(upload, "opCode"));
            Assert.Equal("3", GatewayServer.Find(upload, "volumeWeight"));
            Assert.Contains(screen.Form.ViewModel.StatisticsVM.PackageList, p => p.Id == "YT1000000001");
        }

        [Fact]
        public void AMeasureWithoutACodeIsReportedAsAbnormal()
        {
            int before = screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/uploadAbnormalOpRecord").Count;
            Measure("", 30, 50, 20);
            Assert.True(WaitFor(() => screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/uploadAbnormalOpRecord").Count > before), "the empty code was not reported");
            Assert.DoesNotContain(screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic"), u => GatewayServer.Find(u.Body, "opCode") == "179" && GatewayServer.Find(u.Body, "waybillNo") == "");
        }
    }
}
