using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using BizEntity;
using common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Norrarel.SyncConfig;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Norrarel.Tests
{
    // 076's settings sync over the monitor gateway's websocket, the gateway played in-process on a free loopback port.
    // It rewrites the station's settings: one collection with the other tests that touch them.
    [Collection("Station state")]
    public class SyncConfigTests
    {
        // The monitor gateway's end: sends what the test gives, keeps what the station answers.
        public class MonitorEnd : WebSocketBehavior
        {
            public static readonly BlockingCollection<string> Answers = new BlockingCollection<string>();
            public static MonitorEnd Current;
            protected override void OnOpen() => Current = this;
            protected override void OnMessage(MessageEventArgs e) => Answers.Add(e.Data);
            public void Push(string data) => Send(data);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ServersGatewayConfigIsAnsweredAndApplied()
        {
            var config = ToolsSystemConfig.GetConfig();
            var saved = (config.ServerConfig.ServerIP, config.ServerConfig.ServerPort, config.ServerConfig.ServerBackIP, config.ServerConfig.ServerBackPort, config.WscConfig.WcsIP, config.WscConfig.WcsPort);
            var port = FreePort();
            var server = new WebSocketServer(IPAddress.Loopback, port, false);
            server.AddWebSocketService<MonitorEnd>("/monitor");
            server.Start();
            var socket = new WebSocket($"ws://127.0.0.1:{port}/monitor");
            try
            {
                // As MonitorSocketInitEvent hooks the monitor socket (InitEvent).
                socket.OnMessage += MonitorReceiverMessageParse.OnReceiverMessage;
                socket.Connect();
                for (int i = 0; i < 1500 && MonitorEnd.Current == null; i++) System.Threading.Thread.Sleep(10);
                var gateway = JsonConvert.SerializeObject(new
                {
                    Business = new { url = "127.0.0.1", port = 18001 },
                    BackBusiness = new { url = "127.0.0.1", port = 18002 },
                    ThreeSegmentcode = new { url = "127.0.0.1", port = 18003 },
                });
                MonitorEnd.Current.Push(JsonConvert.SerializeObject(new
                {
                    msgType = "getDeviceData", type = "syncConfig", mac = "00-11-22-33-44-55", uuid = "u1",
                    gateway = new { type = "gateway", visionConfig = gateway },
                }));
                Assert.True(MonitorEnd.Answers.TryTake(out var answer, 15000));
                var reply = JObject.Parse(answer);
                Assert.Equal(("00-11-22-33-44-55", "u1", true, 3), ((string)reply["mac"], (string)reply["uuid"], (bool)reply["data"], (int)reply["type"]));

                MonitorReceiverMessageParse.SyncConfigFromServer();
                var applied = ToolsSystemConfig.GetConfig();
                Assert.Equal(("18001", "18002", "18003"), (applied.ServerConfig.ServerPort, applied.ServerConfig.ServerBackPort, applied.WscConfig.WcsPort));
            }
            finally
            {
                socket.Close();
                server.Stop();
                config = ToolsSystemConfig.GetConfig();
                (config.ServerConfig.ServerIP, config.ServerConfig.ServerPort, config.ServerConfig.ServerBackIP, config.ServerConfig.ServerBackPort, config.WscConfig.WcsIP, config.WscConfig.WcsPort) = saved;
                ToolsSystemConfig.SaveConfig(config);
            }
        }
    }
}
