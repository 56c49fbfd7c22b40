using AlteFen;
using common;
using LannoZo;
using SorterController;
using System;
using System.Linq;
using System.Threading;
using Xunit;
using static Norrarel.Tests.SorterDriverTests;

namespace Norrarel.Tests
{
    // 078's driver start as the program joins it: the screens' start (081 ScreenStart) registers the drivers and hooks
    // the screens' loads; the page's driver init (081 GaldaLorCore) starts the one Config/124.json names.
    public class GaldaLorTests
    {
        static GaldaLorTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScreenStart).TypeHandle);
            // The driver's accept loop holds a thread-pool thread.
            ThreadPool.GetMinThreads(out var workers, out var ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 64), ports);
        }

        [Fact]
        public void ThePagesDriverInitStartsTheConfiguredControllerWhichTakesTheFloors()
        {
            // The shipped Config/124.json: the 自研 controller, listened for on port 5001.
            var config = FsConfig.ReadConfig();
            Assert.Equal("自研", config.SupplierType);
            // Started from the window thread, as the page's call is run.
            new GaldaLorCore().GaldaLorInitDriver();

            var controller = new SorterControllerDevice { Log = null };
            using (controller.Connect(config.ServerPort))
            {
                Assert.True(Pump(() => controller.Commands.Count >= 1));
                VoiceLayerHelper.PlaySoundFloor("3");
                Assert.True(Pump(() => controller.Commands.Count >= 2));
                Assert.Equal(new[] { "settings 0A-0B-53-00-32-32-32-32-32-32-32-32-0D-0A", "run 0A-0B-59-03-0D-0A channel 3" }, controller.Commands);
            }
        }
    }
}
