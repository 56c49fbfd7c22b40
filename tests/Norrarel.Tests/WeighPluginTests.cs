using System;
using System.IO;
using Xunit;

namespace Norrarel.Tests
{
    // The scale is stubs/SerialDevice/scale-feed.sh on a socat pty linked as ./COM1, the port of the shipped
    // plugins/weigh/config.json (model H1C: "wn" weight "kg").
    public class WeighPluginTests
    {
        private static string Weigh(string frame)
        {
            // The frame file and the COM1 link sit in the output folder, where scale-feed.sh and
            // the plugin's config are found.
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var frames = Path.Combine(bin, "h1c_frames.txt");
            // The frame file is overwritten on each call, so each test feeds exactly one frame.
            File.WriteAllText(frames, frame + "\n");
            var dev = DeviceStandIns.StartSerialDevice(Path.Combine(bin, "COM1"), "SYSTEM:sh " + Path.Combine(bin, "scale-feed.sh") + " " + frames);
            try
            {
                var r = DeviceStandIns.RunPluginHost("WeighPlugin.dll", "WeighPlugin.Plugin", "{\"WeighCallback\":\"onWeigh\"}");
                // The first line of the host's output is the script call made for the weight.
                return r[0];
            }
            finally { DeviceStandIns.Stop(dev); }
        }

        [Fact]
        public void StableWeightFromScaleIsAnswered()
        {
            // The C# string holds a literal backslash-r backslash-n as text, not CR LF.
            Assert.Equal("window['onWeigh']('12.50')", Weigh("wn12.50kg\\r\\n"));
        }

        [Fact]
        public void UnparsableFrameGivesNoWeight()
        {
            // The comma and the x leave no readable number, so the callback gets an empty weight.
            Assert.Equal("window['onWeigh']('')", Weigh("wn12,5x0kg\\r\\n"));
        }
    }
}
