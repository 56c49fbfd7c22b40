using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Global;
using LannoZo;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Norrarel.Tests
{
    // 076's answers on the monitor gateway's websocket, in a screen started as its Main starts it (081 ScreenStart runs
    // 076 when it is beside the program); the gateway stand-in asks as the monitor admin does (getDeviceData).
    [Collection("Station state")]
    public class SyncConfigTests
    {
        [Fact]
        public void AScreenAnswersTheMonitorGatewaysComListAndSyncConfig()
        {
            using (var station = new StationGateway())
            {
                Form form = ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetBaseUrl(), url => new ScanForDisCard.Form_ScanForDisCard(new NorrarelWebView(url)));
                try
                {
                    for (int i = 0; i < 500 && !station.Gateway.Sockets.Any(s => s.GatewayType == 3); i++) Thread.Sleep(20);
                    JObject Ask(string type) => JObject.Parse(new WebClient().UploadString($"http://127.0.0.1:{station.Port}/stand-in/getDeviceData",
                        new JObject { { "mac", GlobalConfig.LocalMac }, { "type", type } }.ToString()));

                    var comlist = (JObject)Ask("comlist")["data"];
                    Assert.Equal(3, (int)comlist["type"]);
                    Assert.Equal(SerialPort.GetPortNames(), comlist["data"].ToObject<string[]>());
                    var sync = (JObject)Ask("syncConfig")["data"];
                    Assert.Equal((3, true), ((int)sync["type"], (bool)sync["data"]));
                }
                finally
                {
                    form.Dispose();
                    StationGateway.StopScreenLinks();
                }
            }
        }
    }

    // A one-to-X setting the monitor gateway holds for the station (onetox-config), synced from the server, is kept in
    // Config/124.json. A class of its own: 076's Init (which finds the setting on the server) runs once a process.
    [Collection("Station state")]
    public class SyncConfigFromServerTests
    {
        [Fact]
        public void AOneToXSettingFromTheServerIsSavedToTheSorterSettings()
        {
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "124.json");
            string saved = File.ReadAllText(settings);
            string mac = common.ToolsLocalInfo.GetMacAddress(common.ToolsSystemConfig.GetConfig().LocalIP.Address);
            var oneToX = new JObject
            {
                { "protocol", new JObject { { "type", "TCP" }, { "comName", "/dev/ttyUSB3" }, { "tcpPort", 5002 }, { "baudRate", 19200 } } },
                { "device", new JObject { { "type", 1 }, { "supplier", "自研" } } },
                { "timeinterval", 80 },
                { "runinterval", 2 },
                { "sortChannel", new JArray(new JObject { { "channel", "1" }, { "floor", "2" } }) },
            };
            var seed = new JArray(new JObject { { "mac", mac }, { "type", "onetox-config" }, { "visionConfig", oneToX.ToString() } });
            using (var station = new StationGateway(data => data["codeVisionConfigs"] = seed))
            {
                Form form = ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetBaseUrl(), url => new ScanForDisCard.Form_ScanForDisCard(new NorrarelWebView(url)));
                try
                {
                    for (int i = 0; i < 500 && !station.Gateway.Sockets.Any(s => s.GatewayType == 3); i++) Thread.Sleep(20);
                    Assert.Equal(mac, GlobalConfig.LocalMac);
                    new WebClient().UploadString($"http://127.0.0.1:{station.Port}/stand-in/getDeviceData",
                        new JObject { { "mac", mac }, { "type", "syncConfig" } }.ToString());

                    Norrarel.SyncConfig.MonitorReceiverMessageParse.SyncConfigFromServer();

                    var config = AlteFen.FsConfig.ReadConfig();
                    Assert.Equal((5002, "TCP", 19200, 80, "/dev/ttyUSB3", (int?)1, "自研", (byte)2), (config.ServerPort, config.AgreementType, config.BaudRate,
                        config.CmdInterval, config.ComName, config.EquipmentTypeIndex, config.SupplierType, config.RotationInterval));
                    Assert.Equal(("1", "2"), (config.ConfigItems.Single().Channel, config.ConfigItems.Single().Floor));
                }
                finally
                {
                    File.WriteAllText(settings, saved);
                    form.Dispose();
                    StationGateway.StopScreenLinks();
                }
            }
        }
    }

    // A failing sync (here: no Config/124.json, a station without a one-to-X sorter) is logged and the screen opens.
    // A class of its own: 076's Init runs once a process.
    [Collection("Station state")]
    public class SyncConfigStartTests
    {
        [Fact]
        public void AScreenOpensWithoutTheSorterSettings()
        {
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "124.json");
            using (new StationGateway())
            {
                File.Move(settings, settings + ".away");
                Form form;
                try
                {
                    form = ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetBaseUrl(), url => new ScanForDisCard.Form_ScanForDisCard(new NorrarelWebView(url)));
                }
                finally
                {
                    File.Move(settings + ".away", settings);
                }
                Assert.NotNull(form);
                form.Dispose();
                StationGateway.StopScreenLinks();
            }
        }
    }
}
