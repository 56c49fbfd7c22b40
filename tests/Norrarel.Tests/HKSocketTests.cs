using System;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BizEntity;
using common;
using DeviceService;
using MyTcpSocket;
using Xunit;

namespace Norrarel.Tests
{
    /// <summary>
    /// HKSocket against the device-service stand-in. HKSocket is one instance per process, so every
    /// test of it is in this class, which shares one stand-in.
    /// </summary>
    public class HKSocketTests : IClassFixture<HKSocketTests.Service>
    {
        public class Service : IDisposable
        {
            public readonly DeviceServiceServer Server;
            public readonly HKSocket Socket;

            public Service()
            {
                // Port 0 makes the OS pick a free port. The probe is stopped so the server can
                // bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // A screen's test may have made the one HKSocket already (its delivery thread may still be held by a
                // closed screen's handler): these tests make their own, on their own port.
                typeof(HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Server = new DeviceServiceServer(port) { Log = TextWriter.Null };
                Server.Start();
                // The port is written before GetHKSocket so that the new link connects to this
                // server.
                ToolsSystemConfig.GetConfig().DwsTcpConfig.DWStcpPort = port.ToString();
                // A link a screen test made earlier (to its own stand-in) is forgotten: this one is made for this stand-in.
                typeof(HKSocket).GetField("hkSocket", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                Socket = HKSocket.GetHKSocket();
            }

            public void Dispose()
            {
                // Only the server is stopped. HKSocket stays the process's single instance.
                Server.Stop();
            }
        }

        private readonly Service service;

        public HKSocketTests(Service service)
        {
            this.service = service;
            // This runs before every test, so each test starts on a live link with exactly one
            // client, including after LinkLostAndRegained.
            Assert.True(WaitFor(() => service.Socket.IsConnected() && service.Server.ClientCount == 1, 10000), "HKSocket did not connect");
        }

        /// <summary>
        /// Polls every 20 ms and returns false once ms milliseconds have passed without the
        /// condition holding.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// The handler is attached before the trigger, so a reply that arrives quickly is not
        /// missed. It is detached in finally so later messages cannot overwrite another test's
        /// result.
        /// </summary>
        private ReceiveDataEventArgs Receive(Action trigger)
        {
            ReceiveDataEventArgs got = null;
            var done = new ManualResetEventSlim();
            EventHandler<ReceiveDataEventArgs> handler = (s, e) => { got = e; done.Set(); };
            service.Socket.OnReceiveData += handler;
            try
            {
                trigger();
                Assert.True(done.Wait(5000), "no message arrived");
                return got;
            }
            finally
            {
                service.Socket.OnReceiveData -= handler;
            }
        }

        [Fact]
        public void ScanTypedIntoTheServiceArrivesAsPackageData()
        {
            // A scan line gives the code, weight, dimensions as LxWxH, and camera mac.
            var e = Receive(() => Assert.True(service.Server.Feed("scan YT1000000001 1.25 30x20x10 CAM01")));

            Assert.Equal(ReceiveDataType.PackageData, e.ReceiveDataType);
            // This passes together with the previous assert only while both names stand for the
            // same enum value.
            Assert.Equal(ReceiveDataType.收件, e.ReceiveDataType);
            Assert.Equal("YT1000000001", e.JsonObj["code"].ToString());
            var package = Newtonsoft.Json.JsonConvert.DeserializeObject<Package_Data>(e.JsonData);
            Assert.Equal("1.25", package.weight);
            Assert.Equal(new[] { "30", "20", "10" }, new[] { package.length, package.width, package.height });
            Assert.Equal("CAM01", package.mac);
            // The whole frame carries the body under "data" (057 reads data.* from it).
            Assert.Equal("YT1000000001", Newtonsoft.Json.Linq.JObject.Parse(e.ReceiveContentText)["data"]["code"].ToString());
        }

        [Fact]
        public void CommandIsSentAndAcknowledged()
        {
            // Commands builds up over the whole class, so only the entries after this count are
            // checked.
            int before = service.Server.Commands.Count;

            Assert.True(service.Socket.SynSendDataCallBack(SendDataType.GetOffCarPass, "1"));
            Assert.True(service.Socket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, "YT1000000001|12", null));

            var sent = service.Server.Commands.Skip(before).Select(Newtonsoft.Json.Linq.JObject.Parse).ToList();
            // On the wire, GetOffCarPass is 10001 and 走E线_串口发送扫码信息 is 20002.
            Assert.Equal(10001, (int)sent[0]["SendDataType"]);
            Assert.Equal("1", (string)sent[0]["data"]);
            Assert.Equal(20002, (int)sent[1]["SendDataType"]);
            Assert.Equal("YT1000000001|12", (string)sent[1]["data"]);
        }

        /// <summary>
        /// A synchronous send made inside the receive handler must complete and not block the
        /// thread that delivers messages.
        /// </summary>
        [Fact]
        public void HandlerCanSendACommandWhileHandlingAMessage()
        {
            // 001 answers a calibration-box message from inside its OnReceiveData handler.
            bool? acknowledged = null;
            var done = new ManualResetEventSlim();
            EventHandler<ReceiveDataEventArgs> handler = (s, e) =>
            {
                acknowledged = service.Socket.SynSendDataCallBack(SendDataType.sendtexttoserver, e.JsonObj["code"] + "|001");
                done.Set();
            };
            service.Socket.OnReceiveData += handler;
            try
            {
                service.Server.Feed("send 3 {\"DataType\":\"CodeCheck\",\"code\":\"BD0001\"}");
                Assert.True(done.Wait(5000));
                Assert.True(acknowledged);
            }
            finally
            {
                service.Socket.OnReceiveData -= handler;
            }
        }

        [Fact]
        public void WeighRequestIsAnsweredWithTheScaleWeight()
        {
            // The weight is fed first, so the Weigh request is answered with 15300.
            service.Server.Feed("weight 15300");
            var e = Receive(() => service.Socket.SynSendDataCallBack(SendDataType.Weigh, "DEFAULT0001"));

            Assert.Equal(ReceiveDataType.PackageData, e.ReceiveDataType);
            Assert.Equal("DEFAULT0001", e.JsonObj["code"].ToString());
            Assert.Equal("15300", e.JsonObj["weight"].ToString());
        }

        [Fact]
        public void HeartbeatIsAnsweredWithTheDeviceStatus()
        {
            // A scan from CAM07 makes that camera known. The pause lets it register before the
            // heartbeat.
            service.Server.Feed("scan YT1000000003 1 1x1x1 CAM07");
            Thread.Sleep(200);
            ReceiveDataEventArgs e;
            do
            {
                e = Receive(() => service.Socket.DeviceHeartbeat());
            }
            while (e.ReceiveDataType != ReceiveDataType.CameraState);

            var state = Newtonsoft.Json.JsonConvert.DeserializeObject<Camera_State>(e.JsonData);
            Assert.Contains(state.cameraState.camList, c => c.camMac == "CAM07" && c.camStatus == "1");
        }

        [Fact]
        public void LinkLostAndRegained()
        {
            int connects = 0;
            Action onConnected = () => Interlocked.Increment(ref connects);
            service.Socket.Connected += onConnected;
            try
            {
                service.Server.Stop();
                Assert.True(WaitFor(() => !service.Socket.IsConnected(), 5000), "the drop was not seen");
                // A send on a dropped link returns false.
                Assert.False(service.Socket.SynSendDataCallBack(SendDataType.GetOffCarPass, "1"));

                service.Server.Start();
                // Exactly one Connected event is expected for the single restart.
                Assert.True(WaitFor(() => connects == 1 && service.Server.ClientCount == 1, 10000), "did not reconnect");

                // A scan line with only a code and a weight is still accepted.
                var e = Receive(() => service.Server.Feed("scan YT1000000004 2"));
                Assert.Equal("YT1000000004", e.JsonObj["code"].ToString());
                Assert.True(service.Socket.SynSendDataCallBack(SendDataType.HK10002, "YT1000000004"));
            }
            finally
            {
                service.Socket.Connected -= onConnected;
            }
        }
    }
}
