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
using ScanForBubblePackage.Model;
using Xunit;

namespace Norrarel.Tests
{
    // 061's volumetric-weight screen (MainForm on MainViewModel from Unity, as Program starts it through the shared
    // screen start): the device's messages and the form's entry and delete go through the view models to the gateway
    // stand-in in-process.
    [Collection("Station state")]
    public class ScanForBubblePackageTests : IClassFixture<ScanForBubblePackageTests.Screen>
    {
        /// <summary>
        /// One form and gateway serve the whole class, so every test sees what earlier tests left.
        /// Each test therefore uses its own waybill code, or counts from a value taken before it
        /// acts.
        /// </summary>
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly MainForm Form;
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway();
                Gateway = station.Gateway;
                // The factory ignores the url it is handed, and the empty string is passed as that
                // url.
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

        /// <summary>
        /// Returns false on timeout instead of throwing, so each caller's Assert.True carries its
        /// own message. A condition already met returns at once; otherwise DoEvents keeps this
        /// thread's messages moving between 20 ms polls.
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

        private void Measure(string code, int length, int width, int height)
        {
            Receive(ReceiveDataType.大票箱扫描通知, new JObject { { "code", code }, { "length", length }, { "width", width }, { "height", height } }.ToString());
        }

        /// <summary>
        /// Hands the message straight to the form's handler with a null sender, as the socket
        /// would. The JSON goes in both as text and parsed.
        /// </summary>
        private void Receive(ReceiveDataType type, string json)
        {
            screen.Form.ReceiveDataEvent(null, new ReceiveDataEventArgs(type, json, JObject.Parse(json)));
        }

        /// <summary>
        /// Searches nested controls too. Single throws unless exactly one control has the name, so
        /// names must be unique across the whole form.
        /// </summary>
        private T Control<T>(string name) where T : Control
        {
            return (T)screen.Form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Gives the latest generic upload for the code with that auxOpCode, or null if there is
        /// none. Matching on auxOpCode keeps a NEW and a DELETE of one code apart.
        /// </summary>
        private JToken Upload(string code, string auxOpCode)
        {
            return screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic").LastOrDefault(u => GatewayServer.Find(u.Body, "waybillNo") == code && GatewayServer.Find(u.Body, "auxOpCode") == auxOpCode)?.Body;
        }

        [Fact]
        public void AMeasuredParcelIsUploadedWithItsVolumetricWeight()
        {
            // 30×50×20 = 30000, and the sizes typed in the next test give 60×40×30 = 72000. The
            // expected volume weights 3 and 7.2 both equal these divided by 10000.
            Measure("YT1000000001", 30, 50, 20);
            Assert.True(WaitFor(() => screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic").Any(u => GatewayServer.Find(u.Body, "waybillNo") == "YT1000000001")), "no bubble upload reached the gateway");
            var upload = screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic").Last(u => GatewayServer.Find(u.Body, "waybillNo") == "YT1000000001").Body;
            Assert.Equal("179", GatewayServer.Find(upload, "opCode"));
            Assert.Equal("3", GatewayServer.Find(upload, "volumeWeight"));
            Assert.Equal("10001", GatewayServer.Find(upload, "createUserCode"));
            Assert.Equal("310000", GatewayServer.Find(upload, "createOrgCode"));
            Assert.Contains(screen.Form.ViewModel.StatisticsVM.PackageList, p => p.Id == "YT1000000001");
        }

        [Fact]
        public void AMeasureWithoutACodeIsReportedAsAbnormal()
        {
            // Earlier tests may already have reported something, so the count is compared with its
            // value from before this measure.
            int before = screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/uploadAbnormalOpRecord").Count;
            Measure("", 30, 50, 20);
            Assert.True(WaitFor(() => screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/uploadAbnormalOpRecord").Count > before), "the empty code was not reported");
            Assert.DoesNotContain(screen.Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic"), u => GatewayServer.Find(u.Body, "opCode") == "179" && GatewayServer.Find(u.Body, "waybillNo") == "");
        }

        [Fact]
        public void ACodeTypedWithItsSizesAndSavedIsUploaded()
        {
            screen.Form.Invoke(new Action(() =>
            {
                Control<TextBox>("CodeTxt").Text = "YT1000000002";
                // Each box is focused before its text is set, and Save before the click, so focus
                // moves as it would for a user. Handlers tied to focus changes then run as in use.
                foreach (var size in new[] { "SizeYTxt:60", "SizeXTxt:40", "SizeZTxt:30" }.Select(s => s.Split(':')))
                {
                    Control<TextBox>(size[0]).Focus();
                    Control<TextBox>(size[0]).Text = size[1];
                }
                Control<Button>("SaveBtn").Focus();
                Control<Button>("SaveBtn").PerformClick();
            }));
            Assert.True(WaitFor(() => Upload("YT1000000002", "NEW") != null), "the typed code was not uploaded");
            // SizeYTxt was given 60, so the uploaded length comes from that box.
            Assert.Equal("60", GatewayServer.Find(Upload("YT1000000002", "NEW"), "pkgLength"));
            Assert.Equal("7.2", GatewayServer.Find(Upload("YT1000000002", "NEW"), "volumeWeight"));
        }

        [Fact]
        public void ASelectedRowDeletedIsUploadedAsDelete()
        {
            Measure("YT1000000009", 30, 50, 20);
            // The row is deleted only once its Key is set, which the failure message ties to the
            // upload having gone through.
            Assert.True(WaitFor(() => screen.Form.ViewModel.StatisticsVM.PackageList.Any(p => p.Id == "YT1000000009" && p.Key != null)), "the parcel was not uploaded");
            screen.Form.Invoke(new Action(() =>
            {
                // OfType looks only at the form's own controls, not nested ones, and must find
                // exactly one grid.
                var list = screen.Form.Controls.OfType<DataGridView>().Single();
                list.CurrentCell = list.Rows.Cast<DataGridViewRow>().Single(r => ((PackageModel)r.DataBoundItem).Id == "YT1000000009").Cells[0];
                // 是否确定要删除此数据？ answered OK
                var timer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
                // The click opens a modal confirmation and returns only when it closes. This timer
                // ticks on the window thread inside that modal loop and answers OK every 50 ms. It
                // is disposed once the click has returned.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.OK);
                Control<Button>("DeleteBtn").PerformClick();
                timer.Dispose();
            }));
            Assert.NotNull(Upload("YT1000000009", "DELETE"));
            Assert.DoesNotContain(screen.Form.ViewModel.StatisticsVM.PackageList, p => p.Id == "YT1000000009");
        }

        [Fact]
        public void AnErrorCodeSetsTheWarning()
        {
            Receive(ReceiveDataType.错误代码通知, "{\"errorCode\":\"3\"}");
            // Only the form's own labels are searched, and there must be exactly one.
            var warning = screen.Form.Controls.OfType<Label>().Single();
            // The label is read through Invoke on the window thread. On failure the message shows
            // the view model's WarningInfo.
            Assert.True(WaitFor(() => (string)screen.Form.Invoke(new Func<string>(() => warning.Text)) == "无重量"), screen.Form.ViewModel.WarningInfo);
        }
    }
}
