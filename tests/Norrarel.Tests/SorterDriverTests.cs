using AlteFen;
using common;
using SorterController;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Norrarel.Tests
{
    // The serial sorter drivers against the controller stand-in (stubs/SorterController) on a socat pty pair; the
    // test host runs with the pty ioctl shim (obj/pty.runsettings, written by the build). One class: the drivers share
    // VoiceLayerHelper.PlaySoundFloorEnd, the driver registry and their open ports.
    public class SorterDriverTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        static SorterDriverTests()
        {
            // CommonTests writes the settings file before the settings are first read (052 reads Customer from them).
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            // The screens' start registers the drivers (078 GaldaLorService.Init).
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(LannoZo.ScreenStart).TypeHandle);
        }

        // The controller on the far end of a pty pair whose near end is linked at `port`.
        private sealed class Controller : IDisposable
        {
            private readonly Process socat;
            private readonly FileStream line;
            public readonly SorterControllerDevice Device = new SorterControllerDevice { Log = null };

            public Controller(string port)
            {
                var far = port + ".ctl";
                socat = Process.Start(new ProcessStartInfo("socat", $"PTY,link={port},raw,echo=0 PTY,link={far},raw,echo=0") { UseShellExecute = false });
                // Until socat has made both links (slow on a loaded machine).
                for (int i = 0; i < 3000 && !(File.Exists(port) && File.Exists(far)) && !socat.HasExited; i++) Thread.Sleep(20);
                line = new FileStream(far, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                new Thread(() => Device.Run(line, line)) { IsBackground = true }.Start();
            }

            public List<string> WaitFor(int count)
            {
                for (int i = 0; i < 1500 && Device.Commands.Count < count; i++) Thread.Sleep(20);
                lock (Device.Commands) return Device.Commands.ToList();
            }

            public void Dispose()
            {
                DeviceStandIns.Stop(socat);
                line.Dispose();
            }
        }

        private static string ReadLog(string name)
        {
            using (var s = new FileStream(Path.Combine(Bin, "Logs", name + ".log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(s)) return r.ReadToEnd();
        }

        // The status panel's page function: each driver state pushed to it.
        internal sealed class PageStates : CefSharp.IJavascriptCallback
        {
            public readonly List<string> Calls = new List<string>();
            public long Id => 1;
            public bool CanExecute => true;
            public bool IsDisposed => false;
            public System.Threading.Tasks.Task<CefSharp.JavascriptResponse> ExecuteAsync(params object[] parms)
            {
                lock (Calls) Calls.Add(string.Join(" ", parms));
                return System.Threading.Tasks.Task.FromResult(new CefSharp.JavascriptResponse { Success = true });
            }
            public void Dispose() { }
        }

        internal static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Runs the window messages (the drivers' status timers) until the condition holds.
        internal static bool Pump(Func<bool> done)
        {
            for (int i = 0; i < 1500 && !done(); i++) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(10); }
            return done();
        }

        private static int Count(string text, string part) => text.Split(new[] { part }, StringSplitOptions.None).Length - 1;

        [Fact]
        public void MotorDriverStartsFromTheRegistryAndSendsTheChannelsMoves()
        {
            // The shipped Config/124.json with 智物达 for supplier: the one-to-four box on /dev/ttyUSB8, floor 3 on channel 3.
            var path = Path.Combine(Bin, "Config", "124.json");
            var shipped = File.ReadAllText(path);
            File.WriteAllText(path, shipped.Replace("\"自研\"", "\"智物达\""));
            try
            {
                Assert.Equal("/dev/ttyUSB8", FsConfig.ReadConfig().ComName);
                // No box on the port: Open throws out of Init to the caller.
                Assert.ThrowsAny<IOException>(() => DriverService.Init());

                using (var box = new Controller("/dev/ttyUSB8"))
                {
                    DriverService.Init();
                    VoiceLayerHelper.PlaySoundFloor("3");
                    Assert.Equal(new[]
                    {
                        "set 85-01-3C-00-32-04-00-0B motor 1 forward speed 60 pause 0",
                        "run 8A-01-00-00-00-00-00-01 motors 01",
                        "set 85-43-3C-00-32-04-00-49 motor 3 reverse speed 60 pause 0",
                        "run 8A-04-00-00-00-00-00-04 motors 04",
                    }, box.WaitFor(4));

                    // Customer on ([MotorDriverConfig] of the settings): the floor's own commands, a pause between.
                    NorrarelSetting.Instance.Set("MotorDriverConfig", "Customer", "True");
                    NorrarelSetting.Instance.Set("MotorDriverConfig", "F1", "85 01 3C 00 32 04 00 0B,20,8A 01 00 00 00 00 00 01");
                    try { VoiceLayerHelper.PlaySoundFloor("1"); }
                    finally { NorrarelSetting.Instance.Set("MotorDriverConfig", "Customer", "False"); }
                    Assert.Equal(new[]
                    {
                        "set 85-01-3C-00-32-04-00-0B motor 1 forward speed 60 pause 0",
                        "run 8A-01-00-00-00-00-00-01 motors 01",
                    }, box.WaitFor(6).Skip(4));
                }
            }
            finally { File.WriteAllText(path, shipped); }
        }

        [Fact]
        public void GarvoVelSendsSetAndRunForTheFloorsChannel()
        {
            var config = FsConfig.ReadConfig();
            config.SupplierType = "星辰";
            config.ComName = "/dev/ttyUSB82";
            // No sorter on the port: [AutoCatch] logs the failed open.
            var errors = Count(ReadLog("Error"), "Drivers.Init 异常");
            GarvoVel.Drivers.Init(config);
            Assert.Equal(errors + 1, Count(ReadLog("Error"), "Drivers.Init 异常"));

            using (var sorter = new Controller("/dev/ttyUSB82"))
            {
                GarvoVel.Drivers.Init(config);
                VoiceLayerHelper.PlaySoundFloor("2");
                Assert.Equal(new[]
                {
                    "set 85-41-3C-00-3C-00-00-41 motor 1 reverse speed 60 pause 0",
                    "run 8A-1F-00-00-00-00-00-1F motors 1F",
                }, sorter.WaitFor(2));
            }
        }
    
        [Fact]
        public void RollerScaleTurnsAndRunsOnEachFloor()
        {
            var mode = ToolsSystemConfig.GetConfig().ModeInfo;
            var saved = (mode.ModeAdd_Type, mode.CommunicationMode, mode.RollWeightCom, mode.RollWeightBaudrate);
            mode.ModeAdd_Type = BizEntity.ModeAddType.直联动态地磅;
            mode.CommunicationMode = "1";
            mode.RollWeightCom = "/dev/ttyUSB83";
            mode.RollWeightBaudrate = "9600";
            try
            {
                // No roller on the port: Load throws, and a drive is only logged.
                Assert.ThrowsAny<IOException>(() => RollerWeightHelper.Module.Load());
                var refused = Count(ReadLog("Log"), "串口初始化失败，请检查串口配置");
                RollerWeightHelper.RollerWeight.DriveRun();
                Assert.Equal(refused + 1, Count(ReadLog("Log"), "串口初始化失败，请检查串口配置"));

                using (var roller = new Controller("/dev/ttyUSB83"))
                {
                    RollerWeightHelper.Module.Load();
                    VoiceLayerHelper.PlaySoundFloor("1");
                    Assert.Equal(new[]
                    {
                        "set 85-01-3C-00-3C-00-00-01 motor 1 forward speed 60 pause 0",
                        "run 8A-1F-00-00-00-00-00-1F motors 1F",
                    }, roller.WaitFor(2));
                    // Module/direction.txt beside the program turns it the other way.
                    var marker = Path.Combine(System.Windows.Forms.Application.StartupPath, "Module", "direction.txt");
                    Directory.CreateDirectory(Path.GetDirectoryName(marker));
                    File.WriteAllText(marker, "");
                    try { VoiceLayerHelper.PlaySoundFloor("1"); }
                    finally { File.Delete(marker); }
                    Assert.Equal("set 85-41-3C-00-3C-00-00-41 motor 1 reverse speed 60 pause 0", roller.WaitFor(4)[2]);
                }
            }
            finally
            {
                (mode.ModeAdd_Type, mode.CommunicationMode, mode.RollWeightCom, mode.RollWeightBaudrate) = saved;
            }
        }

        [Fact]
        public void NorvoVelSendsSettingsOnConnectRunForTheFloorsChannelAndShowsTheLink()
        {
            var config = FsConfig.ReadConfig();
            config.SupplierType = "自研";
            config.ServerPort = FreePort();
            config.NorrarelSettingItems = new[] { new NorrarelSettingItem { DelayTime = 0, OperationTime = 50, RunningSpeed = 50 } };
            var panel = new LannoZo.DeviceItemsCore();
            var states = new PageStates();
            panel.RegisterJavaScriptCallback("DeviceAddOrUpdateDriver", states);
            NorvoVel.Drivers.DrivderStatusControl = panel;
            var announce = VoiceLayerHelper.PlaySoundFloorEnd;
            // The driver's accept loop runs on the thread pool, which other tests' blocked receivers may hold.
            ThreadPool.GetMinThreads(out var workers, out var ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 64), ports);
            // As a screen's load starts it: on the window thread, whose messages run its status timer.
            NorvoVel.Drivers.Init(config);
            try
            {
                var controller = new SorterControllerDevice { Log = null };
                using (controller.Connect(config.ServerPort))
                {
                    Assert.True(Pump(() => controller.Commands.Count >= 1));
                    VoiceLayerHelper.PlaySoundFloor("2");
                    Assert.True(Pump(() => controller.Commands.Count >= 2));
                    Assert.Equal(new[]
                    {
                        "settings 0A-0B-53-00-32-32-0D-0A",
                        "run 0A-0B-59-02-0D-0A channel 2",
                    }, controller.Commands);
                    Assert.True(Pump(() => { lock (states.Calls) return states.Calls.LastOrDefault() == "快递一分几Tcp True"; }));
                }
                // The controller lost: the panel shows the link down.
                Assert.True(Pump(() => { lock (states.Calls) return states.Calls.LastOrDefault() == "快递一分几Tcp False"; }));
            }
            finally
            {
                VoiceLayerHelper.PlaySoundFloorEnd = announce;
                ThreadPool.SetMinThreads(workers, ports);
                NorvoVel.Drivers.DrivderStatusControl = null;
            }
        }
    }
}
