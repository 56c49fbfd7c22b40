using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DalreNo;
using DalreNo.TcpClient;
using FENBEVIA;
using FENBEVIA.Protocol;
using FENBEVIA.Services;
using MySql.Data.MySqlClient;
using Xunit;

namespace Rfid.Tests
{
    /// <summary>
    /// The RFID app against MariaDB and Redis on this machine (started by .ci/run) and a loopback reader.
    /// One class: the app keeps its state in statics.
    /// </summary>
    public class RfidAppTests
    {
        private static readonly FENBEVIAForm Hub;

        static RfidAppTests()
        {
            DbUtils.InitRedis();
            DbFactory.Init();
            ClientManager.Init();
            Global.GlobalUserInfo["userCode"] = "U01";
            Hub = new FENBEVIAForm();
        }

        private static string NewTag()
        {
            // 97 + 2019 + 10 digits passes CheckRfidRule; unique per run so Redis has not seen it.
            return "972019" + (DateTime.UtcNow.Ticks % 10000000000L).ToString("D10");
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        private static TcpListener Reader(out int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            return listener;
        }

        private static void Send(Socket reader, string tag)
        {
            reader.Send(Encoding.ASCII.GetBytes(tag + "\r\n"));
        }

        private static long Rows(string rfid)
        {
            return Convert.ToInt64(DbScan.InsScan.ExecuteScalar("select count(*) from tab_rfidscan where rfid=@rfid AND del=0",
                new MySqlParameter("@rfid", rfid)));
        }

        [Fact]
        public void TagReadIsStoredAsScanRecord()
        {
            var listener = Reader(out int port);
            try
            {
                Hub.SetIp("127.0.0.1:" + port);
                Assert.True(Hub.StartEpc("").success);
                using (var reader = listener.AcceptSocket())
                {
                    var tag = NewTag();
                    Send(reader, tag);
                    Assert.True(WaitFor(() => Rows(tag) == 1));
                    Send(reader, tag);
                    Thread.Sleep(500);
                    Assert.Equal(1, Rows(tag));
                }
            }
            finally
            {
                Hub.StopEpc();
                listener.Stop();
            }
        }

        [Fact]
        public void HeapIsSavedAndQueriedAndADuplicateRefused()
        {
            var name = "T" + DateTime.UtcNow.Ticks;
            Assert.Equal(1, DbBasic.InsBasic.SaveHeap(name, 500, out string msg));
            var heap = DbBasic.InsBasic.GetListHeap().Single(f => f.u_name == name);
            Assert.Equal(500, heap.u_MaxCount);
            Assert.Equal(500, Convert.ToInt32(DbBasic.InsBasic.GetMaxCount(name)));

            Assert.Equal(-1, DbBasic.InsBasic.SaveHeap(name, 600, out msg));
            Assert.Equal("已存在堆号:" + name + "信息!", msg);
        }

        [Fact]
        public void WebSocketHostPushesAScanToThePage()
        {
            int wsPort;
            var probe = Reader(out wsPort);
            probe.Stop();
            var host = new RfidWebSocketHost(Hub.SocketService);
            Assert.True(host.Start(wsPort));
            var listener = Reader(out int port);
            var received = new BlockingCollection<string>();
            var page = new WebSocketSharp.WebSocket("ws://127.0.0.1:" + wsPort + "/");
            try
            {
                page.OnMessage += (s, e) => received.Add(e.Data);
                page.Connect();
                Hub.SetIp("127.0.0.1:" + port);
                page.Send("{\"action\":\"StartEpc\",\"value\":\"\"}");
                string started = null;
                Assert.True(WaitFor(() => received.TryTake(out started, 100) && started.Contains("\"action\":\"StartEpc\"")));
                Assert.Contains("\"success\":true", started);
                using (var reader = listener.AcceptSocket())
                {
                    var tag = NewTag();
                    Send(reader, tag);
                    string list = null;
                    Assert.True(WaitFor(() => received.TryTake(out list, 100) && list.Contains("setlist")));
                    Assert.Contains("\"rfid\":\"" + tag + "\"", list);
                }
            }
            finally
            {
                page.Close();
                Hub.StopEpc();
                host.Stop();
                listener.Stop();
            }
        }

        [Fact]
        public void ReaderDisconnectIsReportedAndTheSocketReconnects()
        {
            var listener = Reader(out int port);
            int disconnects = 0;
            var tags = new BlockingCollection<string>();
            var socket = new MyTcpSocket(new IpPort { Ip = "127.0.0.1", Port = port.ToString() })
            {
                Title = "TCP-Rfid-Client",
                ReceiveData = tags.Add,
                OnDisconnect = () => Interlocked.Increment(ref disconnects),
            };
            try
            {
                Assert.True(socket.Connect());
                listener.AcceptSocket().Close();
                Assert.True(WaitFor(() => disconnects > 0));
                using (var reader = listener.AcceptSocket())
                {
                    Send(reader, "9720190000000001");
                    Assert.True(tags.TryTake(out string data, 10000));
                    Assert.Equal("9720190000000001\r\n", data);
                }
            }
            finally
            {
                socket.Dispose();
                listener.Stop();
            }
        }
    }
}
