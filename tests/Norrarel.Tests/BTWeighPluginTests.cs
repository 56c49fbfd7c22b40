using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BTWeighPlugin;
using Xunit;

namespace Norrarel.Tests
{
    // The BLE scale is the Windows stand-in (stubs/Windows): present while $BLE_SCALE names a file; its last line is the weight.
    public class BTWeighPluginTests
    {
        // Scans, connects and returns the first notification (hex text) the scale sends, with every message type seen.
        private static string ReceiveFrame(string scaleLine, List<BluetoothInfo.MsgTypes> seen)
        {
            // A scale file of this call's own: no other run's or test's weight reaches it.
            var file = Path.Combine(Path.GetTempPath(), "ble_scale_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, scaleLine + "\n");
            // The stub scale reads this variable to find its file.
            Environment.SetEnvironmentVariable("BLE_SCALE", file);
            string frame = null;
            // WinForms needs an STA thread; there is no Application.Run, so DoEvents pumps the
            // messages.
            var t = new Thread(() =>
            {
                var form = new Form();
                // Reading Handle creates the window, which a control needs before calls can be
                // marshalled onto this thread.
                var handle = form.Handle;
                var ble = new HCBleBluetooth(form);
                string id = null;
                ble.SetListener((type, str, data) =>
                {
                    seen.Add(type);
                    if (type == BluetoothInfo.MsgTypes.BluetoothDevice) id = (string)data;
                    // Notifications come every 100 ms; only the first is kept.
                    if (type == BluetoothInfo.MsgTypes.BluetoothData && frame == null) frame = (string)data;
                });
                Func<Func<bool>, bool> pump = done =>
                {
                    // Up to 1000 × 10 ms, about 10 s; returns whether the condition finally holds.
                    for (int i = 0; i < 1000 && !done(); i++) { Application.DoEvents(); Thread.Sleep(10); }
                    return done();
                };
                // Clears the static adapter so the wait below sees this FindAdapter's result, not
                // an earlier test's.
                HCBleBluetooth.mBluetoothAdapter = null;
                ble.FindAdapter();
                pump(() => HCBleBluetooth.mBluetoothAdapter != null);
                Thread.Sleep(50);
                ble.StartBleDeviceWatcher();
                // If no device shows up within about 10 s, frame stays null.
                if (pump(() => id != null))
                {
                    ble.StopBleDeviceWatcher();
                    ble.Connect(id);
                    pump(() => frame != null);
                    ble.DisConnectedDevice();
                    // Waits for the disconnect so no notification arrives after the form is
                    // disposed.
                    pump(() => !ble.BleConn);
                }
                form.Dispose();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            File.Delete(file);
            return frame;
        }

        [Fact]
        public void ScaleWeightArrivesAndParsesStable()
        {
            var seen = new List<BluetoothInfo.MsgTypes>();
            var hex = ReceiveFrame("12.45", seen);
            // The 11-byte frame the stub scale sends for the line "12.45".
            Assert.Equal("3D 35 34 2E 32 31 66 44 41 31 AA", hex);
            var weigh = ManagerHelper.Parse(hex, WeighSettingData.Default());
            Assert.Equal(12.45m, weigh.Weight);
            Assert.True(weigh.Stable);
            Assert.Equal("A1", weigh.Name);
            Assert.Contains(BluetoothInfo.MsgTypes.BluetoothStatus, seen);
        }

        /// <summary>
        /// Private fields are read by name; renaming a designer field breaks these tests. dynamic
        /// lets PerformClick be called without a cast.
        /// </summary>
        private static dynamic Field(object o, string name)
            => o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);

        // As the user does on the plug-in's form: 搜索蓝牙 → 开始搜索 → pick the scale → 确定 → 连接称重仪; then GetWeigh.
        [Fact]
        public void WeighFormConnectsAndGetsStableWeight()
        {
            var file = Path.Combine(Path.GetTempPath(), "ble_scale_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "3.5\n");
            Environment.SetEnvironmentVariable("BLE_SCALE", file);
            WeighResult weigh = null;
            Exception error = null;
            var t = new Thread(() =>
            {
              try {
                HCBleBluetooth.mBluetoothAdapter = null;
                var form = new BTWeighForm();
                form.Show();
                // Up to 300 × 10 ms, about 3 s, for the adapter.
                for (int i = 0; i < 300 && HCBleBluetooth.mBluetoothAdapter == null; i++) { Application.DoEvents(); Thread.Sleep(10); }
                Thread.Sleep(50);
                bool started = false;
                // A timer drives the search dialog because the click on searchbt does not return
                // while the dialog is open; ticks keep firing in its message loop.
                var ui = new System.Windows.Forms.Timer { Interval = 50 };
                ui.Tick += (s, e) =>
                {
                    var search = Application.OpenForms.OfType<BTSearchForm>().FirstOrDefault();
                    if (search == null) return;
                    // The first tick starts the search; later ticks wait for a row in the grid.
                    if (!started) { started = true; Field(search, "startsearch").PerformClick(); return; }
                    DataGridView grid = Field(search, "devicegrid");
                    if (grid.Rows.Count == 0) return;
                    ui.Stop();
                    grid.Rows[0].Selected = true;
                    Field(search, "okbtn").PerformClick();
                };
                ui.Start();
                Field(form, "searchbt").PerformClick();
                Field(form, "linkbtn").PerformClick();
                // Up to about 10 s for a stable weight.
                for (int i = 0; i < 1000 && !form.GetWeigh().Stable; i++) { Application.DoEvents(); Thread.Sleep(10); }
                weigh = form.GetWeigh();
                form.Dispose();
              } catch (Exception ex) { error = ex; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            File.Delete(file);
            Assert.Null(error);
            Assert.True(weigh.Stable);
            Assert.Equal(3.5m, weigh.Weight);
        }

        [Fact]
        public void ShortFrameGivesNoWeight()
        {
            // Only three bytes, too short for Parse, which gives null.
            var hex = ReceiveFrame("3D 35 34", new List<BluetoothInfo.MsgTypes>());
            Assert.Equal("3D 35 34", hex);
            Assert.Null(ManagerHelper.Parse(hex, WeighSettingData.Default()));
        }
    }
}
