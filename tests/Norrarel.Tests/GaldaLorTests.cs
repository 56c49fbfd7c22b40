using AlteFen;
using common;
using LannoZo;
using SorterController;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static Norrarel.Tests.SorterDriverTests;

namespace Norrarel.Tests
{
    // 078's driver start as the program joins it: the screens' start (081 ScreenStart) registers the drivers and hooks
    // the screens' loads; the page's driver init (081 GaldaLorCore) starts the one Config/124.json names.
    public class GaldaLorTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        static GaldaLorTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScreenStart).TypeHandle);
            // The driver's accept loop holds a thread-pool thread.
            ThreadPool.GetMinThreads(out var workers, out var ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 64), ports);
        }

        private static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        [Fact]
        public void ThePagesDriverInitStartsTheConfiguredControllerOutsideModel2And3OrWhenOpen124IsOn()
        {
            // The shipped Config/124.json (the 自研 controller), on a free port.
            var path = Path.Combine(Bin, "Config", "124.json");
            var shipped = File.ReadAllText(path);
            int port = FreePort();
            File.WriteAllText(path, shipped.Replace("\"serverPort\": 5001", "\"serverPort\": " + port));
            var mode = ToolsSystemConfig.GetConfig().ModeInfo;
            var saved = mode.Mode_Type;
            try
            {
                Assert.Equal("自研", FsConfig.ReadConfig().SupplierType);
                // In Model2 the driver start waits for [Norrarel124CommonConfig] Open124=1.
                mode.Mode_Type = BizEntity.ModeType.Model2;
                new GaldaLorCore().GaldaLorInitDriver();
                Assert.False(Listening(port));
                NorrarelSetting.Instance.Set("Norrarel124CommonConfig", "Open124", "1");
                // Started from the window thread, as the page's call is run.
                new GaldaLorCore().GaldaLorInitDriver();

                var controller = new SorterControllerDevice { Log = null };
                using (controller.Connect(port))
                {
                    Assert.True(Pump(() => controller.Commands.Count >= 1));
                    VoiceLayerHelper.PlaySoundFloor("3");
                    Assert.True(Pump(() => controller.Commands.Count >= 2));
                    Assert.Equal(new[] { "settings 0A-0B-53-00-32-32-32-32-32-32-32-32-0D-0A", "run 0A-0B-59-03-0D-0A channel 3" }, controller.Commands);
                }
            }
            finally
            {
                mode.Mode_Type = saved;
                NorrarelSetting.Instance.Set("Norrarel124CommonConfig", "Open124", "");
                File.WriteAllText(path, shipped);
            }
        }
    }
}
