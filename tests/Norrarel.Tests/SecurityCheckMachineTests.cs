using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using common;
using DeviceService;
using LannoZo;
using Newtonsoft.Json.Linq;
using SecurityCheckMachine;
using XRayMachine;
using Xunit;

namespace Norrarel.Tests
{
    // 069 X-ray machine in the six-side scan screen as 067's Program starts it (its IPlugin beside the program): the
    // screen's load takes the NG chute from the WCS gateway stand-in (contrabandLattice 97) and opens the machine's port;
    // a parcel stubs/XRayMachine marks NG goes to that chute.
    [Collection("Station state")]
    public class SecurityCheckMachineTests
    {
        /// <summary>
        /// Polls up to 500 times at 20 ms, about ten seconds, pumping the message loop so the
        /// form's handlers can run on this thread. The last check is returned, so a condition met
        /// on the final try still counts.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void AParcelTheMachineFailsGoesToTheNgChute()
        {
            using (var station = new StationGateway())
            {
                var device = new DeviceServiceServer(int.Parse(ToolsSystemConfig.GetConfig().DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
                device.Start();
                int port = StationGateway.FreePort();
                // The machine's port goes into the settings before the screen starts, because the
                // screen's load is what opens it.
                NorrarelSetting.Instance.Set("Norrarel", "anjjPort", port.ToString());
                var machine = new XRayMachineDevice();
                NorrarelWebView view = null;
                // view is set only inside the create-form callback, so it is null until Start has
                // returned.
                Form form = ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetScanForSixScanFrm(), url => ScanForSixScan.Program.CreateForm(view = new NorrarelWebView(url)));
                try
                {
                    // Each page callback is registered under its own name before the form is
                    // shown.
                    foreach (var regist in new[] { "regist_ranklistupdate", "regist_getdevicestate", "regist_updateformdata", "regist_errormsgcallback", "regist_datahistorycallback", "regist_statisticaldata", "regist_setnewcount" })
                    {
                        view.webBrowser.JavascriptObjectRepository.Invoke("obj_ScanForSixScan", regist, "[\"" + regist + "\"]");
                    }
                    form.Show();
                    machine.Connect("127.0.0.1", port);
                    machine.Feed("ng YT1000000002");
                    Assert.True(WaitFor(() => SecurityCheckMachineService._client != null && device.ClientCount >= 1), "the machine or the device service is not connected");

                    device.Send(901, new JObject { { "DataType", "SixCodeData" }, { "code", "YT1000000002" }, { "weight", "0.80" } });
                    // Each poll searches a ToList copy of the commands. The chute sent for the
                    // code must be the NG chute, 97.
                    Assert.True(WaitFor(() => device.Commands.ToList().Any(c => c.Contains("YT1000000002|97|-9"))), "the NG chute did not go to the device");
                    // The machine must have been asked exactly once about this code.
                    Assert.Equal(new[] { "codes YT1000000002 NG" }, machine.Received.ToArray());
                }
                finally
                {
                    form.Dispose();
                    StationGateway.StopScreenLinks();
                    machine.Close();
                    device.Stop();
                }
            }
        }

        [Fact]
        public void AResultAfterAReplySplitInTwoReadsIsReadOnItsOwn()
        {
            // Each reply travels between a 0x02 byte and a 0x03 byte.
            byte[] Frame(string text) => new byte[] { 0x02 }.Concat(System.Text.Encoding.ASCII.GetBytes(text)).Concat(new byte[] { 0x03 }).ToArray();
            byte[] first = Frame("16,YT1000000011(OK)");
            // The machine's reply comes in a short read and then the rest; the next reply in one read.
            SecurityCheckMachineService.OnDataReceive(first.Take(8).ToArray(), 0);
            // This read ends the cut reply and carries a whole second one in the same buffer.
            SecurityCheckMachineService.OnDataReceive(first.Skip(8).Concat(Frame("16,YT1000000012(OK)")).ToArray(), 0);
            SecurityCheckMachineService.OnDataReceive(Frame("16,YT1000000013(OK)"), 0);

            // Take(8) is 0x02 plus "16,YT10", so the first code is split. It must still be keyed
            // whole, and the reply read on its own after it must also be kept.
            Assert.True(SecurityCheckMachineService.SecurityCheckResult.ContainsKey("YT1000000011"));
            Assert.True(SecurityCheckMachineService.SecurityCheckResult.ContainsKey("YT1000000013"));
        }
    }
}
