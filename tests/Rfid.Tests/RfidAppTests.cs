using System;
using System.Collections.Concurrent;
using System.IO;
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
using HbdApi;
using MySql.Data.MySqlClient;
using Xunit;

namespace Rfid.Tests
{
    /// <summary>
    /// The RFID app against MariaDB and Redis on this machine (started by .ci/run), a loopback reader and the hbd API
    /// stand-in (on the port of App.config's HbdApiUrl).
    /// One class: the app keeps its state in statics.
    /// </summary>
    public class RfidAppTests
    {
        private static readonly FENBEVIAForm Hub;
        private static readonly HbdApiServer Hbd = new HbdApiServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hbd-data.json"));

        static RfidAppTests()
        {
            DbUtils.InitRedis();
            DbFactory.Init();
            ClientManager.Init();
            Global.GlobalUserInfo["userCode"] = "U01";
            Global.GlobalUserInfo["orgCode"] = Global.siteCode = "S001";
            Global.GlobalUserInfo["token"] = "t1";
            Hub = new FENBEVIAForm();
            Hbd.Start(new Uri(RfidHelper.baseUrl).Port);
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

        /// <summary>The page: a websocket client of a websocket host of its own.</summary>
        private sealed class Page : IDisposable
        {
            private readonly RfidWebSocketHost host = new RfidWebSocketHost(Hub.SocketService);
            private readonly WebSocketSharp.WebSocket socket;
            public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

            public Page()
            {
                Reader(out int port).Stop();
                Assert.True(host.Start(port));
                socket = new WebSocketSharp.WebSocket("ws://127.0.0.1:" + port + "/");
                socket.OnMessage += (s, e) => Received.Add(e.Data);
                socket.Connect();
            }

            /// <summary>Sends the command and gives the first message after it with the given action.</summary>
            public string Ask(string json, string action)
            {
                socket.Send(json);
                return Answer(action);
            }

            public string Answer(string action)
            {
                string message = null;
                Assert.True(WaitFor(() => Received.TryTake(out message, 100) && message.Contains("\"action\":\"" + action + "\"")));
                return message;
            }

            public void Dispose()
            {
                socket.Close();
                host.Stop();
            }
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
        public void TagsWhoseCheckDigitIsSevenOrZeroPass()
        {
            Assert.True(CheckRfidRule.CheckRfId("9820190000100007"));
            Assert.True(CheckRfidRule.CheckRfId("9820190000000010"));
            Assert.False(CheckRfidRule.CheckRfId("9820190000100000"));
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
        public void ReaderConnectedAgainAfterCloseReportsEachTagOnce()
        {
            var listener = Reader(out int port);
            var client = new DalreNo.Sense.SenseRfidClient();
            var reported = new BlockingCollection<string>();
            client.TagsReport += reported.Add;
            try
            {
                Assert.True(client.Connect("127.0.0.1:" + port));
                listener.AcceptSocket().Close();
                client.Close();
                Assert.True(client.Connect("127.0.0.1:" + port));
                using (var reader = listener.AcceptSocket())
                {
                    var tag = NewTag();
                    Send(reader, tag);
                    Assert.True(reported.TryTake(out string first, 10000));
                    Assert.Equal(tag, first);
                    Assert.False(reported.TryTake(out string again, 1000), again);
                }
            }
            finally
            {
                client.Close();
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
            var listener = Reader(out int port);
            try
            {
                using (var page = new Page())
                {
                    Hub.SetIp("127.0.0.1:" + port);
                    Assert.Contains("\"success\":true", page.Ask("{\"action\":\"StartEpc\",\"value\":\"\"}", "StartEpc"));
                    using (var reader = listener.AcceptSocket())
                    {
                        var tag = NewTag();
                        Send(reader, tag);
                        Assert.Contains("\"rfid\":\"" + tag + "\"", page.Answer("setlist"));
                    }
                }
            }
            finally
            {
                Hub.StopEpc();
                listener.Stop();
            }
        }

        [Fact]
        public void StartUploadDataUploadsTheTaskTagsToTheHbdApi()
        {
            var listener = Reader(out int port);
            try
            {
                using (var page = new Page())
                {
                    Hub.SetIp("127.0.0.1:" + port);
                    page.Ask("{\"action\":\"TaskReview\",\"value\":{\"Scan_Type\":23,\"APPLY_ID\":101,\"SITE_CODE\":\"S002\"}}", "TaskReview");
                    page.Ask("{\"action\":\"StartEpc\",\"value\":\"\"}", "StartEpc");
                    var tags = new string[2];
                    using (var reader = listener.AcceptSocket())
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            Send(reader, tags[i] = NewTag());
                            Assert.True(WaitFor(() => Rows(tags[i]) == 1));
                        }
                    }
                    Assert.Contains("\"success\":true", page.Ask("{\"action\":\"StartUploadData\"}", "StartUploadDataEnd"));
                    foreach (var tag in tags)
                    {
                        Assert.Equal("1", DbScan.InsScan.ExecuteScalar("select upLoaded from tab_rfidscan where rfid=@rfid", new MySqlParameter("@rfid", tag)));
                        Assert.Contains(Hbd.Uploads, u => (string)u["scanTaskId"] == "101" && u["uploadDataList"].Any(t => (string)t["tagIfid"] == tag));
                    }
                }
            }
            finally
            {
                Hub.StopEpc();
                listener.Stop();
            }
        }

        [Fact]
        public void TaskListsAnswerTheHbdApiTasks()
        {
            using (var page = new Page())
            {
                var tasks = page.Ask("{\"action\":\"initTaskList\"}", "initTaskList");
                var ids = page.Ask("{\"action\":\"TaskList\"}", "TaskList");
                foreach (var id in new[] { "101", "102", "201" })
                {
                    Assert.Contains("\"APPLY_ID\":" + id, tasks);
                    Assert.Contains("\"" + id + "\"", ids);
                }
            }
        }

        [Fact]
        public void RefusedRecoverHeapIsAnsweredFalseOnce()
        {
            using (var page = new Page())
            {
                var answer = page.Ask("{\"action\":\"recoverHeap\",\"scanType\":\"23\",\"dataCount\":999999,\"timeType\":\"scanTime\","
                    + "\"startTime\":\"2020-01-01\",\"endTime\":\"2030-01-01\",\"packageType\":\"1\",\"heapNumber\":\"H1\"}", "recoverHeap");
                Assert.Contains("\"success\":false", answer);
                Assert.False(page.Received.TryTake(out answer, 1000), answer);
            }
        }

        [Fact]
        public void OlderPageClosingAfterANewerOneConnectedLeavesTheNewerAnswered()
        {
            var older = new Page();
            using (var page = new Page())
            {
                older.Dispose();
                Thread.Sleep(500);
                Assert.Contains("\"data\":\"S001\"", page.Ask("{\"action\":\"initform\"}", "initform"));
            }
        }

        [Fact]
        public void ACommandThatFailsIsLogged()
        {
            var log = new NLog.Targets.MemoryTarget { Layout = "${message} ${exception}" };
            NLog.LogManager.Configuration.AddRuleForOneLevel(NLog.LogLevel.Error, log);
            NLog.LogManager.ReconfigExistingLoggers();
            Hub.SocketService.NewMessageReceived(null, "not json");
            Assert.True(WaitFor(() => log.Logs.Any(l => l.StartsWith("handleraction"))));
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
