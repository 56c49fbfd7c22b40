using AlteFen;
using LannoZo;
using SorterController;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TorviVan;
using Xunit;
using static Norrarel.Tests.SorterDriverTests;

namespace Norrarel.Tests
{
    // 074's network drivers (星节 ProtocolService, 君安 ZalraDorServices) against the controller stand-in on loopback,
    // started as a screen's load starts them: on the window thread, whose messages run their status timers.
    public class TorviVanTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        static TorviVanTests()
        {
            // The drivers' accept loops hold thread-pool threads.
            ThreadPool.GetMinThreads(out var workers, out var ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 64), ports);
        }

        private static string ReadLog(string name)
        {
            using (var s = new FileStream(Path.Combine(Bin, "Logs", name + ".log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(s)) return r.ReadToEnd();
        }

        private static PageStates Panel(Action<DeviceItemsCore> set)
        {
            var panel = new DeviceItemsCore();
            var states = new PageStates();
            panel.RegisterJavaScriptCallback("DeviceAddOrUpdateDriver", states);
            set(panel);
            return states;
        }

        private static int Count(string text, string part) => text.Split(new[] { part }, StringSplitOptions.None).Length - 1;

        private static bool Shows(PageStates states, string state) => Pump(() => { lock (states.Calls) return states.Calls.LastOrDefault() == state; });

        [Fact]
        public void XingJieSendsTheSettingsOnConnectAndRunForTheFloorAndLosesTheLinkOnASend()
        {
            // The shipped Config/124.json for the 星节 controller: the code's three default settings.
            var config = FsConfig.ReadConfig();
            config.SupplierType = "星节";
            config.ServerPort = FreePort();
            var states = Panel(p => ProtocolService.DrivderStatusControl = p);
            ProtocolService.Init(config);

            var controller = new SorterControllerDevice { Log = null, Supplier = "星节" };
            using (controller.Connect(config.ServerPort))
            {
                Assert.True(Pump(() => controller.Commands.Count >= 1));
                // The page's floor for a code (081 VoiceLayerCore), as the gateway's voice floor goes.
                new VoiceLayerCore().onPlaySoundFloor("2");
                Assert.True(Pump(() => controller.Commands.Count >= 2));
                Assert.Equal(new[] { "settings 53-00-32-32-32-32-32-32-32-32", "run 59-02 channel 2" }, controller.Commands);
                Assert.True(Shows(states, "星节TCP True"));
            }
            // The controller lost: a send fails out of the floor call, and the panel shows the link down.
            Assert.True(Pump(() =>
            {
                try { new VoiceLayerCore().onPlaySoundFloor("2"); return false; }
                catch (System.Net.Sockets.SocketException) { return true; }
            }));
            Assert.True(Shows(states, "星节TCP False"));
        }

        [Fact]
        public void ZalraDorSendsItsCommandForEachPassOrderAndReportsTheLostController()
        {
            var config = FsConfig.ReadConfig();
            config.SupplierType = "君安";
            config.ServerPort = FreePort();
            config.ZalraDorControlCmd = "RUN1";
            var states = Panel(p => ZalraDorServices.DrivderStatusControl = p);
            ZalraDorServices.Init(config);
            // A second start (the page's driver init) keeps the first listener.
            ZalraDorServices.Init(config);

            var controller = new SorterControllerDevice { Log = null, Supplier = "君安" };
            using (controller.Connect(config.ServerPort))
            {
                Assert.True(Pump(() => ZalraDorServices.dic_ClientSocket.Count == 1));
                // A pass order from the page (081 ZalradorServiceCore).
                new ZalradorServiceCore().ZalradorPassOrder("YT1000000001", 1.25);
                Assert.True(Pump(() => controller.Commands.Count >= 1));
                Assert.Equal(new[] { "command 52-55-4E-31 \"RUN1\"" }, controller.Commands);
                // 057, 058 and 064 send theirs through the same hook.
                Assert.Equal(ZalradorServiceCore.PassOrder, ScanForAcceptPacket.ScanForAcceptPacketCore.PassOrder);
                Assert.Equal(ZalradorServiceCore.PassOrder, ScanForAcceptPacketGetOn.C_ScanForAcceptPacketGetOn.PassOrder);
                Assert.Equal(ZalradorServiceCore.PassOrder, ScanForOutbound_GetOff.ScanForOutboundGetOffCore.PassOrder);
                Assert.True(Shows(states, "君安TCP True"));
            }
            // The controller lost: dropped from the clients, the panel shows the link down, a pass order finds none.
            Assert.True(Pump(() => ZalraDorServices.dic_ClientSocket.Count == 0));
            Assert.True(Shows(states, "君安TCP False"));
            int none = Count(ReadLog("SerialPort"), "当前无客户端连接！");
            new ZalradorServiceCore().ZalradorPassOrder("YT1000000002", 1.25);
            Assert.Contains("开始发送单号至plc，单号:YT1000000002", ReadLog("SerialPort"));
            Assert.Equal(none + 1, Count(ReadLog("SerialPort"), "当前无客户端连接！"));
        }
    }
}
