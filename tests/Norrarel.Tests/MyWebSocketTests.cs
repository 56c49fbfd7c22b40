using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BizEntity;
using common;
using Gateway;
using HttpTransport;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model.HttpModel;
using Xunit;

namespace Norrarel.Tests
{
    // The gateway links (010) against the gateway stand-in, started in-process on free ports. The
    // gateway settings, the server flags, the screen hooks, the station's mac and the working folder
    // are static: one collection with the other tests that touch them.
    [Collection("Station state")]
    public class MyWebSocketTests : IDisposable
    {
        private readonly StationGateway station;
        private readonly GatewayServer gateway;
        private readonly int port;
        /// <summary>
        /// Field initialisers run for each test instance, so every test gets its own pair of TCP
        /// ports for the monitor and WCS channels.
        /// </summary>
        private readonly int monitorTcpPort = StationGateway.FreePort();
        private readonly int wcsTcpPort = StationGateway.FreePort();
        private readonly List<MyWebSocketClass> clients = new List<MyWebSocketClass>();

        public MyWebSocketTests()
        {
            station = new StationGateway(devicePort: false);
            gateway = station.Gateway;
            port = station.Port;
            // The TCP listeners must be up before a test starts a TCP channel against these ports.
            gateway.StartTcp(monitorTcpPort, wcsTcpPort);
            // The transport's server address and the monitor address are static; they are
            // refreshed once this test's gateway is running so they take its port.
            MyHttpTransport.RefreshServerIpAndPort();
            ServiceConfigHelper.InitServerMonitorIP();
        }

        public void Dispose()
        {
            // The client keeps its heartbeat and probe timers for good: stop them so they do not
            // reach into the next test's gateway.
            foreach (var client in clients)
            {
                StationGateway.StopTimers(client);
            }
            station.Dispose();
            // The reconnect test drives the server state through other values; it is put back so
            // the next test starts with it at 1.
            ToolsSystemConfig.GetConfig().ServerConfig.ServerState = 1;
            // The screen hooks are static: clear them so a later test's pushes never land in a
            // finished test's collection.
            MyWebSocketClass.DisplayUnloader = null;
            MyWebSocketClass.WebSocketDataSend = null;
            MyWebSocketClass.DisplayOrder = null;
            MyWebSocketClass.DisplayRankList = null;
        }

        /// <summary>
        /// Clients must be made here so that Dispose can stop their timers.
        /// </summary>
        private MyWebSocketClass NewClient()
        {
            var client = new MyWebSocketClass();
            clients.Add(client);
            return client;
        }

        private string Url(string mac, int gatewayType = 1)
        {
            // Type 3 goes to the monitor gateway, any other type to the business gateway. For
            // example, mac AA-04 with type 3 gives
            // ".../Norrarel_MonitorGateway/client/ws/AA-04/3", the upload path checked below.
            return string.Format("ws://127.0.0.1:{0}/{1}/client/ws/{2}/{3}", port, gatewayType == 3 ? "Norrarel_MonitorGateway" : "Norrarel_BusiGateway", mac, gatewayType);
        }

        private static void WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            // The condition is checked once before any deadline test, so it passes at once if it
            // already holds; otherwise it is polled every 20 ms until it holds or the test fails.
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(20);
            }
        }

        private GatewayServer.ClientSocket Socket(string mac, int gatewayType = 1)
        {
            GatewayServer.ClientSocket socket = null;
            // The newest matching socket is taken, since probes and reconnects leave older sockets
            // with the same mac in the list.
            WaitFor(() => (socket = gateway.Sockets.LastOrDefault(s => s.Mac == mac && s.GatewayType == gatewayType)) != null);
            return socket;
        }

        private static T Take<T>(BlockingCollection<T> items)
        {
            // Waits at most 5 s, so a missing push fails the test instead of blocking it.
            Assert.True(items.TryTake(out var item, 5000), "nothing arrived");
            return item;
        }

        [Fact]
        public void BusinessGatewayHeartbeatCarriesTheSessionTheGatewayAnswered()
        {
            var states = new BlockingCollection<int>();
            var client = NewClient();
            client.RegisterConnectCallBack(states.Add);
            client.StartWebSocket(Url("AA-01"), "AA-01");
            var socket = Socket("AA-01");

            // The timer handler is called directly with null arguments rather than waiting for the
            // heartbeat timer.
            client.QueryJGConnectState(null, null);
            WaitFor(() => socket.Heartbeats == 1);
            // Before any answer the heartbeat carries no session of its own.
            Assert.Equal("", socket.LastHeartbeat.Value<string>("sessionId"));
            // The answer (type 2) reports the link up and gives the session id for the next heartbeat.
            Assert.Equal(0, Take(states));
            Assert.Equal(0, Take(states));
            client.QueryJGConnectState(null, null);
            WaitFor(() => socket.Heartbeats == 2);

            Assert.Equal(socket.SessionId, socket.LastHeartbeat.Value<string>("sessionId"));
            Assert.Equal("AA-01", socket.LastHeartbeat.Value<string>("mac"));
            Assert.Equal(1, socket.LastHeartbeat.Value<int>("gatewayType"));
        }

        [Fact]
        public void ChuteAndSoundFloorOfACodeCheckArePushedToTheRegisteredCallbacks()
        {
            var chutes = new BlockingCollection<Return_Port_Websocket>();
            var layers = new BlockingCollection<VoiceLayerInfo>();
            var client = NewClient();
            client.RegisterPortCallBack(chutes.Add);
            client.RegisterVoiceLayerCallBack(layers.Add);
            client.StartWebSocket(Url("AA-02"), "AA-02");
            // Wait until the gateway holds the link; a push made before that has no socket to go
            // to.
            Socket("AA-02");

            // The code check goes over HTTP, while the chute and the sound floor come back
            // separately as pushes on the socket of the same mac.
            var answer = new HttpFacade().DwsSortQueryNew(new BaseRequest<DwsSortQueryRequest> { devMac = "AA-02", devType = "0", body = new DwsSortQueryRequest { wayBillNo = "YT1000000001" } });

            Assert.Equal("000", answer.respcode);
            var chute = Take(chutes);
            Assert.Equal(3, chute.type);
            Assert.Equal("YT1000000001", chute.data.wayBillNo);
            Assert.Equal(12, chute.data.latticeNo);
            Assert.Equal("苏-南京", chute.data.daTouBi);
            var layer = Take(layers);
            Assert.Equal("YT1000000001", layer.wayBillNo);
            Assert.Equal("1", layer.soundFloor);
        }

        [Fact]
        public void RankAfterAnOperationAndKickOutAfterALoginElsewhereReachTheirCallbacks()
        {
            var ranks = new BlockingCollection<RankInfo>();
            var kickOuts = new BlockingCollection<KickOutResult>();
            string mac = "AA-07";
            // The station's mac is static and shared with the other tests of the collection.
            Global.GlobalConfig.LocalMac = mac;
            var client = NewClient();
            client.RegisterRankCallBack(ranks.Add);
            client.RegisterKickOutCallback(kickOuts.Add);
            client.StartWebSocket(Url(mac), mac);
            Socket(mac);
            var facade = new HttpFacade();

            facade.HttpPostCommon<BaseRequest<JObject>, BaseResponse<JObject>>(new BaseRequest<JObject> { devMac = mac, devType = "0", body = new JObject { { "waybillNo", "YT1000000001" }, { "opCode", "131" }, { "userName", "zhangsan" } } }, ServiceInterfaceEnum.Aboard);
            var rank = Take(ranks);
            Assert.Equal(1, rank.sumTotal);
            Assert.Equal(1, rank.rank);
            Assert.Equal("zhangsan", rank.clientName);

            Assert.True(facade.Login(new BaseRequest<LoginRequest> { devMac = mac, devType = "0", body = new LoginRequest { userName = "zhangsan", password = "123456", mac = mac } }).isSuccess);
            // The same user logging in on a second mac makes the gateway send a kick-out to the
            // first. BB-99 has no link of its own.
            Assert.True(facade.Login(new BaseRequest<LoginRequest> { devMac = "BB-99", devType = "0", body = new LoginRequest { userName = "zhangsan", password = "123456", mac = "BB-99" } }).isSuccess);
            var kickOut = Take(kickOuts);
            Assert.Equal(mac, kickOut.mac);
            Assert.Equal("BB-99", kickOut.data.deviceNo);
        }

        [Fact]
        public void ThreeSegmentCodeLinkKeepsItsSessionAndTakesTheChute()
        {
            var states = new BlockingCollection<int>();
            var chutes = new BlockingCollection<Return_Port_Websocket>();
            var client = NewClient();
            client.RegisterThreeSegmentCodeConnectCallBack(states.Add);
            client.ThreeSegmentCodeRegisterPortCallBack(chutes.Add);
            // The three-segment link uses gateway type 2 on the business gateway.
            client.StartThreeSegmentCodeWebSocket(Url("AA-08", 2), "AA-08");
            var socket = Socket("AA-08", 2);

            client.ThreeSegmentCodeQueryJGConnectState(null, null);
            Assert.Equal(0, Take(states));
            client.ThreeSegmentCodeQueryJGConnectState(null, null);
            WaitFor(() => socket.Heartbeats == 2);
            Assert.Equal(socket.SessionId, socket.LastHeartbeat.Value<string>("sessionId"));
            Assert.Equal(2, socket.LastHeartbeat.Value<int>("gatewayType"));

            new HttpFacade().DwsSortQueryNew(new BaseRequest<DwsSortQueryRequest> { devMac = "AA-08", devType = "0", body = new DwsSortQueryRequest { wayBillNo = "YT1000000002" } });
            var chute = Take(chutes);
            Assert.Equal("YT1000000002", chute.data.wayBillNo);
            Assert.Equal(21, chute.data.latticeNo);
        }

        [Fact]
        public void ScreenPushOfTheMonitorGatewayShowsOrdersAndTheRanking()
        {
            var orders = new BlockingCollection<string>();
            var rankings = new BlockingCollection<Tuple<NORRAREL.Automation.Model.BusinessModel.RankingListEntity, string>>();
            MyWebSocketClass.DisplayOrder = orders.Add;
            MyWebSocketClass.DisplayRankList = (entity, field) => rankings.Add(Tuple.Create(entity, field));
            var client = NewClient();
            client.RegisterDeviceMonitorConnectCallBack(connected => { });
            client.StartDeviceMonitorWebSocket(Url("AA-09", 3), "AA-09");
            Socket("AA-09", 3);

            // Type 8 carries the order line under key "0". The ranking fields are named by
            // electronicScreenFieldValue, which is handed on with the entity.
            gateway.Push("AA-09", 0, new JObject
            {
                { "mac", "AA-09" }, { "type", 8 }, { "electronicScreenFieldValue", "avgEfficiency" },
                { "data", new JObject { { "0", "1号口 苏-南京 12件" }, { "avgEfficiency", "320" }, { "avgEfficiencyRank", "3" }, { "wholeTopEfficiency", "oops" } } }
            }, 3);

            Assert.Equal("1号口 苏-南京 12件", Take(orders));
            var ranking = Take(rankings);
            Assert.Equal(320, ranking.Item1.avgEfficiency);
            Assert.Equal(3, ranking.Item1.avgEfficiencyRank);
            // A value that is no number leaves only its own field empty.
            Assert.Equal(0, ranking.Item1.wholeTopEfficiency);
            Assert.Equal("avgEfficiency", ranking.Item2);
        }

        [Fact]
        public void BusinessGatewayIsReconnectedAfterTheGatewayRestarts()
        {
            var states = new BlockingCollection<int>();
            var refreshes = new BlockingCollection<int>();
            var client = NewClient();
            client.RegisterConnectCallBack(states.Add);
            client.ServerRefreshCallBack(refreshes.Add);
            client.StartWebSocket(Url("AA-03"), "AA-03");
            // Starting the link reports 1 on the refresh callback before any socket exists on the
            // gateway.
            Assert.Equal(1, Take(refreshes));
            Socket("AA-03");

            gateway.Stop();
            // The gateway is restarted on the same port so the client's URL still points at it;
            // the old sockets are gone.
            gateway.Start(port);
            // A heartbeat that fails more than 14 s after the last answer drops the link; the
            // probe then finds the main gateway up again and reconnects.
            Thread.Sleep(15000);
            client.QueryJGConnectState(null, null);
            Assert.Equal(2, Take(states));
            Assert.Equal(0, Take(refreshes));
            // The probe timer handler is called directly; it finds the gateway up again and
            // reconnects.
            client.MonitorWebSocket(null, null);

            Assert.Equal(1, Take(refreshes));
            Assert.Equal(1, ToolsSystemConfig.GetConfig().ServerConfig.ServerState);
            // The probes leave their own sockets open beside the new link: the heartbeat goes on one of them.
            client.QueryJGConnectState(null, null);
            WaitFor(() => gateway.Sockets.Any(s => s.Mac == "AA-03" && s.Heartbeats == 1));
        }

        [Fact]
        public void DeviceStatusQueuedByAScreenIsSentOnTheMonitorSocket()
        {
            var connected = new BlockingCollection<bool>();
            var status = new CameraInfoRequest
            {
                mac = "AA-04", type = "1",
                body = new MyWebSocket.CameraInfo
                {
                    compMac = "AA-04", devType = "1", curTime = 1765600000000, extend1 = "", extend2 = "", extend3 = "",
                    camList = new List<CameraDetailInfo> { new CameraDetailInfo { camMac = "CC-01", camStatus = "1", camErrCode = "0" } },
                    armList = new List<ArmDetailInfo>()
                }
            };
            // The status queue is static and is filled before the client starts; nothing goes out
            // until the monitor gateway first answers.
            DeviceMonitorDataUpload.DeviceStatusInfoEnqueue(status);
            var client = NewClient();
            client.RegisterDeviceMonitorConnectCallBack(connected.Add);
            client.StartDeviceMonitorWebSocket(Url("AA-04", 3), "AA-04");
            Socket("AA-04", 3);

            // The first answer from the monitor gateway sends the queued status.
            client.DeviceMonitorQueryJGConnectState(null, null);

            Assert.True(Take(connected));
            string path = "/Norrarel_MonitorGateway/client/ws/AA-04/3";
            WaitFor(() => gateway.UploadsOf(path).Count == 1);
            var sent = gateway.UploadsOf(path)[0].Body;
            Assert.Equal("AA-04", sent.Value<string>("mac"));
            // curTime passes through unchanged as a millisecond count.
            Assert.Equal(1765600000000, sent["body"].Value<long>("curTime"));
            Assert.Equal("CC-01", sent["body"]["camList"][0].Value<string>("camMac"));
        }

        [Fact]
        public void LogNamesAndTheChosenLogsAreUploadedWhenTheMonitorGatewayAsks()
        {
            // A unique file name keeps repeated runs from meeting an old log of the same name.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "upload-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(log, "a log line");
            string cwd = Environment.CurrentDirectory;
            // The program runs in its own folder; the log folders are named relative to it.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                var client = NewClient();
                client.RegisterDeviceMonitorConnectCallBack(connected => { });
                client.StartDeviceMonitorWebSocket(Url("AA-06", 3), "AA-06");
                Socket("AA-06", 3);

                // Status 1 asks for the list of log names; status 2 asks for a zip of the
                // comma-separated fileNames.
                gateway.Push("AA-06", 0, new JObject { { "mac", "AA-06" }, { "type", 11 }, { "data", new JObject { { "status", "1" } } } }, 3);
                WaitFor(() => gateway.UploadsOf("/Norrarel_MonitorServer/log/uploadNames").Count == 1);
                // The second name lies outside the log folder and must not reach the zip.
                gateway.Push("AA-06", 0, new JObject { { "mac", "AA-06" }, { "type", 11 }, { "data", new JObject { { "status", "2" }, { "fileNames", log + ",/etc/passwd" } } } }, 3);
                WaitFor(() => gateway.UploadsOf("/Norrarel_MonitorServer/log/uploadZip").Count == 1);

                var names = gateway.UploadsOf("/Norrarel_MonitorServer/log/uploadNames")[0].Body;
                Assert.Contains(Path.GetFileName(log), names.Value<string>("fileNames"));
                var zip = gateway.UploadsOf("/Norrarel_MonitorServer/log/uploadZip")[0].Body;
                Assert.Equal("1", zip.Value<string>("deviceType"));
                Assert.Equal("logs.zip", zip["file"].Value<string>("fileName"));
                // Only files of the log listing go into the zip.
                Assert.Single(zip["file"]["entries"]);
                Assert.EndsWith(Path.GetFileName(log), zip["file"]["entries"][0].Value<string>());
            }
            finally
            {
                // The current directory belongs to the whole process, so it is restored even when
                // an assertion fails.
                Environment.CurrentDirectory = cwd;
                File.Delete(log);
            }
        }

        [Fact]
        public void MonitorTcpChannelShowsTheUnloadersAndSendsMessages()
        {
            var states = new BlockingCollection<int>();
            var unloaders = new BlockingCollection<List<string>>();
            MyWebSocketClass.DisplayUnloader = unloaders.Add;
            var client = NewClient();
            client.RegisterMonitorTcpChannelStateCallback(states.Add);
            client.StartMonitorTcpChannel("127.0.0.1", monitorTcpPort);
            // The channel reports 0 once it has connected.
            Assert.Equal(0, Take(states));

            // Sent once the gateway has taken the connection.
            WaitFor(() => gateway.PushTcp(monitorTcpPort, new JObject { { "mty", "8616" }, { "userCode", "10001" }, { "userName", "张三" } }) == 1);
            gateway.PushTcp(monitorTcpPort, new JObject { { "mty", "8616" }, { "userCode", "10002" }, { "userName", "李四" } });
            // Repeating a user code with a bindingEndTime removes that unloader. Each push hands
            // on the whole current list, so the three pushes give one, two, then one name.
            gateway.PushTcp(monitorTcpPort, new JObject { { "mty", "8616" }, { "userCode", "10001" }, { "userName", "张三" }, { "bindingEndTime", "2026-12-13 18:00:00" } });
            // What the client sends on the channel is recorded under "tcp:" plus the port.
            client.SendMonitorTcpMessageAsync(new { mty = "8614", mac = "AA-05" });

            Assert.Equal(new[] { "张三" }, Take(unloaders));
            Assert.Equal(new[] { "张三", "李四" }, Take(unloaders));
            Assert.Equal(new[] { "李四" }, Take(unloaders));
            WaitFor(() => gateway.UploadsOf("tcp:" + monitorTcpPort).Count == 1);
            Assert.Equal("AA-05", gateway.UploadsOf("tcp:" + monitorTcpPort)[0].Body.Value<string>("mac"));
        }

        [Fact]
        public void WcsTcpWeightIsPassedOnAsARealTimeMessage()
        {
            var states = new BlockingCollection<int>();
            var sent = new BlockingCollection<string>();
            MyWebSocketClass.WebSocketDataSend = sent.Add;
            var client = NewClient();
            client.RegisterWcsTcpChannelStateCallback(states.Add);
            client.StartWcsTcpChannel("127.0.0.1", wcsTcpPort);
            Assert.Equal(0, Take(states));

            // A weight message (mty 8103) is handed on as a type "9" message. The weight stays the
            // string "1.20" and is not reparsed as a number.
            WaitFor(() => gateway.PushTcp(wcsTcpPort, new JObject { { "mty", "8103" }, { "waybillNo", "YT1000000001" }, { "weight", "1.20" } }) == 1);

            var message = JObject.Parse(Take(sent));
            Assert.Equal("9", message.Value<string>("type"));
            Assert.Equal("YT1000000001", message["data"].Value<string>("waybillNo"));
            Assert.Equal("1.20", message["data"].Value<string>("weight"));
        }
    }
}
