using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CommonUserControl;
using ElroLin;
using ElroLin.Aspects;
using Gateway;
using HttpTransport;
using Xunit;

namespace Norrarel.Tests
{
    public class ScaleSettings
    {
        public string PortName { get; set; }
    }

    public static class XmlConfigured
    {
        [XmlConfig("scale.xml")]
        public static ScaleSettings Scale { get; set; }
    }

    // 004: the config-file properties (static caches: one class) and the controls and windows (Mono's
    // Windows Forms runs one message loop at a time reliably: these run apart).
    [Collection("alone")]
    public class CommonUserControlTests
    {
        [Fact]
        public void XmlConfigPropertyIsReadFromItsFileAndReReadAfterTheBasePathChanges()
        {
            string first = Folder("COM1");
            string second = Folder("COM2");
            try
            {
                XmlConfigAttribute.SetBasePath(first);
                Assert.Equal("COM1", XmlConfigured.Scale.PortName);
                XmlConfigAttribute.SetBasePath(second);
                Assert.Equal("COM2", XmlConfigured.Scale.PortName);
            }
            finally
            {
                XmlConfigAttribute.ClearBasePath();
                Directory.Delete(first, true);
                Directory.Delete(second, true);
            }
        }

        [Fact]
        public void DeviceStripShowsEachCameraAndItemState()
        {
            using (var strip = new DeviceStateControl())
            {
                Assert.Null(strip.DeviceState);
                strip.RefreshState(new BizEntity.Camera_State
                {
                    cameraState = new BizEntity.Camera_State_Out
                    {
                        camList = new System.Collections.Generic.List<BizEntity.Camera_State_Body>
                        {
                            new BizEntity.Camera_State_Body { camNo = "0", camStatus = "1" },
                            new BizEntity.Camera_State_Body { camNo = "1", camStatus = "0" },
                        }
                    }
                });
                strip.UpdateSate(1, 1);
                strip.AddOrUpdateDriver("tcp", false);

                Assert.NotNull(strip.DeviceState);
                Assert.Equal(new[] { 0, 1 }, strip.ListItemState);
                var lights = All(strip).OfType<Label>().Select(l => l.Text + ":" + (l.BackColor == System.Drawing.Color.LimeGreen ? "up" : "down")).ToArray();
                Assert.Equal(new[] { "设备1:up", "设备2:down", "1:down", "2:up", "tcp:down" }, lights);
            }
        }

        [Fact]
        public void PagerMadeBeforeItHasAWindowListsItsOnePage()
        {
            using (var pager = new PageSelect())
            {
                var pages = All(pager).OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                Assert.Equal(new[] { "1" }, pages);
            }
        }

        [Fact]
        public void LoadingWindowShowsOnItsOwnThreadAndHides()
        {
            LoadingForm.ShowForm();
            Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.OfType<LoadingForm>().Any(f => f.Visible), 10000), "not shown");
            LoadingForm.HideForm();
            Assert.True(SpinWait.SpinUntil(() => !Application.OpenForms.OfType<LoadingForm>().Any(), 10000), "not hidden");
        }

        [Fact]
        public void PrivacyPolicyShowsTheDatedTextUntilOk()
        {
            string text = null;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var frm = Application.OpenForms.OfType<PrivacyPolicyFrm>().FirstOrDefault();
                    if (frm != null && frm.Visible)
                    {
                        timer.Stop();
                        text = All(frm).OfType<RichTextBox>().Single().Text;
                        All(frm).OfType<Button>().Single(b => b.Name == "btn_OK").PerformClick();
                    }
                };
                timer.Start();
                PrivacyPolicyFrm.NoticeFrmShow();
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(20000), "the privacy policy did not close");
            Assert.Contains("2026年 04 月 08 日", text);
        }

        [Fact]
        public void SerialTestFormShowsAHighSpeedWeightReadOffItsOwnThread()
        {
            var frame = new byte[23];
            frame[0] = 2;
            frame[8] = 1;
            frame[9] = 128;
            System.Text.Encoding.ASCII.GetBytes("0012.5 kg").CopyTo(frame, 12);
            string shown = null;
            bool checks = Control.CheckForIllegalCrossThreadCalls;
            Control.CheckForIllegalCrossThreadCalls = true;
            var thread = new Thread(() =>
            {
                using (var form = new SerialComTestForm("", "9600"))
                {
                    form.Shown += (s, e) => new Thread(() =>
                    {
                        SerialComTestForm.HighSpeedWeightReceive(frame);
                        form.BeginInvoke(new Action(form.Close));
                    }).Start();
                    form.FormClosing += (s, e) => shown = All(form).OfType<TextBox>().Single(b => b.Name == "texTestWeight").Text;
                    form.ShowDialog();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bool closed = thread.Join(20000);
            Control.CheckForIllegalCrossThreadCalls = checks;
            Assert.True(closed, "the serial test form did not close");
            Assert.Equal("0012.5 kg", shown);
        }

        // An open that fails (stop bits 无) leaves no port behind: the next click opens again instead of calling it open.
        [Fact]
        public void SerialTestFormOpensAgainAfterAFailedOpen()
        {
            string log = null;
            var thread = new Thread(() =>
            {
                using (var form = new SerialComTestForm("/dev/ttyS0", "9600"))
                {
                    var controls = All(form).ToList();
                    var com = (ComboBox)controls.Single(c => c.Name == "cbx_com");
                    if (!com.Items.Contains("/dev/ttyS0")) com.Items.Add("/dev/ttyS0");
                    com.SelectedItem = "/dev/ttyS0";
                    ((ComboBox)controls.Single(c => c.Name == "cbx_stopBit")).SelectedItem = "无";
                    var open = (Button)controls.Single(c => c.Name == "WeightTestBtn");
                    form.Shown += (s, e) =>
                    {
                        open.PerformClick();
                        open.PerformClick();
                        log = controls.Single(c => c.Name == "txtDetail").Text;
                        form.Close();
                    };
                    form.ShowDialog();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(20000), "the serial test form did not close");
            Assert.DoesNotContain("串口已打开", log);
            Assert.Equal(2, log.Split(new[] { "串口打开失败" }, StringSplitOptions.None).Length - 1);
        }

        // Closed by Close() (not its close picture) with the port open: the port is closed and the reader told to stop.
        [Fact]
        public void SerialTestFormClosesItsOpenPortWhenClosedOtherwise()
        {
            string link = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ttySerialTest");
            var device = DeviceStandIns.StartSerialDevice(link, "EXEC:cat");
            System.IO.Ports.SerialPort port = null;
            try
            {
                var thread = new Thread(() =>
                {
                    using (var form = new SerialComTestForm(link, "9600"))
                    {
                        var com = (ComboBox)All(form).Single(c => c.Name == "cbx_com");
                        com.SelectedIndex = com.Items.Add(link);
                        form.Shown += (s, e) =>
                        {
                            ((Button)All(form).Single(c => c.Name == "WeightTestBtn")).PerformClick();
                            port = (System.IO.Ports.SerialPort)typeof(SerialComTestForm).GetField("mySerialPort", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                            form.Close();
                        };
                        form.ShowDialog();
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(thread.Join(20000), "the serial test form did not close");
                Assert.False(port.IsOpen);
                Assert.False(SerialComTestForm.isStartReadWeight);
            }
            finally
            {
                SerialComTestForm.isStartReadWeight = false;
                port?.Close();
                DeviceStandIns.Stop(device);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in All(c))
                    yield return d;
            }
        }

        private static string Folder(string port)
        {
            string dir = Path.Combine(Path.GetTempPath(), "xmlconfig-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "scale.xml"), "<ScaleSettings><PortName>" + port + "</PortName></ScaleSettings>");
            return dir;
        }
    }

    // Run apart from (after) the other tests, one at a time: the station settings singleton, the gateway
    // address, the working folder and the windows shown.
    [CollectionDefinition("alone", DisableParallelization = true)]
    public class AloneCollection
    {
    }

    // The settings saved by [AutoSaveConfig]; the line pick-list reading its pages from the gateway
    // (stand-in, with lines given here).
    [Collection("alone")]
    public class SettingsAndPickListTests
    {
        [Fact]
        public void AutoSaveConfigPropertyIsSavedAndReadBack()
        {
            new EditConfig().DwsLineNo = 7;

            string ini = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "NorrarelSetting.ini"));
            Assert.Contains("[EditConfig]", ini);
            Assert.Contains("BaibiPlcType=7", ini);
            Assert.Equal(7, new EditConfig().DwsLineNo);
        }

        [Fact]
        public void LinePickListShowsTheGatewaysLinesAndReturnsThePickedOne()
        {
            string data = Path.Combine(Path.GetTempPath(), "select-lines-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(data, "{\"lines\":[" +
                "{\"lineNo\":\"L0001\",\"lineName\":\"North-South\",\"transType\":\"road\"}," +
                "{\"lineNo\":\"L0002\",\"lineName\":\"East-West\",\"transType\":\"air\"}]}");
            var gateway = GatewayServer.Load(data);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            gateway.Start(port);
            MyHttpTransport.strServerIpAndPort = "127.0.0.1:" + port;
            string[] listed = null;
            DialogResult result = DialogResult.None;
            try
            {
                Exception error = null;
                var thread = new Thread(() =>
                {
                    try
                    {
                    using (var form = new SelectForm("", "Line"))
                    {
                        form.Shown += (s, e) =>
                        {
                            var grid = All(form).OfType<DataGridView>().Single();
                            listed = grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
                            grid.ClearSelection();
                            grid.Rows[1].Selected = true;
                            All(form).OfType<Button>().Single(b => b.Name == "OkBtn").PerformClick();
                        };
                        result = form.ShowDialog();
                    }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(thread.Join(30000), "the pick-list did not close");
                Assert.Null(error);
            }
            finally
            {
                gateway.Stop();
                File.Delete(data);
            }

            Assert.Equal(new[] { "L0001|North-South|road", "L0002|East-West|air" }, listed);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("L0002", common.GlobalCommonConfig.osdDataInfo.GetType().GetProperty("ID").GetValue(common.GlobalCommonConfig.osdDataInfo));
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in All(c))
                    yield return d;
            }
        }
    }
}
