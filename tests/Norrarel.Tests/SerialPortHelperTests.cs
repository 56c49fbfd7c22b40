using System;
using System.IO;
using common;
using Global;
using SerialPortHelper;
using Xunit;

namespace Norrarel.Tests
{
    // 011 scale: stubs/SerialDevice/scale-feed.sh on a socat pty writes "=" frames with the digits reversed
    // ("=0054.21" is 12.45 kg); the weigher opens GlobalConfig.WeighConfig's port and keeps it open.
    [Collection("Station state")]
    public class SerialPortHelperTests : IDisposable
    {
        // The settings file and the local store the program opens are made by their own tests' set-up first.
        static SerialPortHelperTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AutomationStoreTests).TypeHandle);
        }

        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string frames = Path.Combine(Bin, "weigh_frames.txt");
        private readonly System.Diagnostics.Process scale;

        public SerialPortHelperTests()
        {
            File.WriteAllText(frames, "=0054.21\n");
            var link = Path.Combine(Bin, "ttyWeigh");
            scale = DeviceStandIns.StartSerialDevice(link, "SYSTEM:sh " + Path.Combine(Bin, "scale-feed.sh") + " " + frames);
            GlobalConfig.WeighConfig = new WeighSerialConfigModel { PortName = link, BaudRate = 9600, WaitTime = 2000, SampleCount = 3 };
            GlobalCommonConfig.currentCode = null;
        }

        public void Dispose() => DeviceStandIns.Stop(scale);

        [Fact]
        public void StableWeightIsReadAndStoredForTheCode()
        {
            Assert.Equal(12.45, Weigh.GetStableWeight("YT1000000001"));
            Assert.Equal(12.45, CommonData.Weights["YT1000000001"]);

            // A frame that is no weight gives none: the weigh times out (frames read before it are dropped).
            var before = NorrarelCommonConfig.Default.GetBeforeWeightCount;
            NorrarelCommonConfig.Default.GetBeforeWeightCount = 0;
            File.AppendAllText(frames, "=00x4,21\n");
            System.Threading.Thread.Sleep(300);
            try { Assert.Equal(-1.0, Weigh.GetStableWeight("YT1000000002")); }
            finally { NorrarelCommonConfig.Default.GetBeforeWeightCount = before; }
        }
    }
}
