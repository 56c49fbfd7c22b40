using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BizEntity;
using common;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using System.Text;
using common.Tcp;
using Xunit;

namespace Norrarel.Tests
{
    // Static state (log files, settings singletons, clock offset): all in one class.
    [Collection("Station state")]
    public class CommonTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        static CommonTests()
        {
            // The station settings file as a site would have it: a subject with one of its keys set.
            File.WriteAllText(Path.Combine(Bin, "Config", "NorrarelSetting.ini"), "[Norrarel]\nExpWayBillCheckRetainDay=7\n[StationConfig]\nName=fromfile\n");
            // Read afresh even when a test before this one has opened the settings.
            typeof(NorrarelSetting).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        public class StationConfig
        {
            [NorrarelSetting]
            public string Name { get; set; } = "default";

            [NorrarelSetting]
            public int Port { get; set; } = 47000;
        }

        private static string ReadLog(string name)
        {
            using (var s = new FileStream(Path.Combine(Bin, "Logs", name + ".log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(s))
                return r.ReadToEnd();
        }

        [Fact]
        public void LogLinesGoToTheFileOfTheirKind()
        {
            var tag = Guid.NewGuid().ToString("N");
            LogHelper.WriteLog("plain " + tag);
            LogHelper.WriteLog("task " + tag, "-task");
            LogHelper.PrintWriteLog("print " + tag);
            LogHelper.Error("failed " + tag, new InvalidOperationException("boom"));
            LogHelper.SerialPortInfo.LogDebug("port " + tag);

            Assert.Contains("plain " + tag, ReadLog("Log"));
            Assert.Contains("task " + tag, ReadLog("Log-task"));
            Assert.DoesNotContain("task " + tag, ReadLog("Log"));
            Assert.Contains("print " + tag, ReadLog("Print"));
            var error = ReadLog("Error");
            Assert.Contains("failed " + tag, error);
            Assert.Contains("boom", error);
            Assert.Contains("port " + tag, ReadLog("SerialPort"));
        }

        [AutoCatch]
        private static int Throws(string tag)
        {
            throw new InvalidOperationException(tag);
        }

        [Fact]
        public void AutoCatchLogsTheExceptionAndReturnsTheDefault()
        {
            var tag = Guid.NewGuid().ToString("N");
            Assert.Equal(0, Throws(tag));
            Assert.Contains(tag, ReadLog("Error"));
        }

        [Fact]
        public void CommonConfigSavedIsReadBackFromItsFile()
        {
            Assert.Equal("127.0.0.1", NorrarelCommonConfig.Default.ElectronicScreenIp);
            NorrarelCommonConfig.Default.CompName = "station-7";
            NorrarelCommonConfig.Default.GetBeforeWeightCount = 3;
            NorrarelCommonConfig.Default.Save();

            using (var s = File.OpenRead(Path.Combine(Bin, "Config", "NorrarelCommonConfig.xml")))
            {
                var read = (NorrarelCommonConfig)new XmlSerializer(typeof(NorrarelCommonConfig)).Deserialize(s);
                Assert.Equal("station-7", read.CompName);
                Assert.Equal(3, read.GetBeforeWeightCount);
                Assert.Equal(5005, read.ElectronicScreenPort);
            }
        }

        [Fact]
        public void SystemConfigLoadsTheShippedFileAndSavesChanges()
        {
            var config = ToolsSystemConfig.GetConfig();
            Assert.Same(config, ToolsSystemConfig.GetConfig(null));
            Assert.Equal("127.0.0.1", config.ServerConfig.ServerIP);
            Assert.Equal("9600", config.ModeInfo.WeigthInfo.WeightBaudrate);
            Assert.True(ToolsSystemConfig.IsMainServerOnline);

            config.ServerConfig.ServerState = 2;
            Assert.False(ToolsSystemConfig.IsMainServerOnline);
            config.ServerConfig.ServerState = 1;

            var old = config.ModeInfo.WeigthInfo.WeightCom;
            config.ModeInfo.WeigthInfo.WeightCom = "/dev/ttyUSB3";
            ToolsSystemConfig.SaveConfig(config);
            config.ModeInfo.WeigthInfo.WeightCom = old;
            var copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.Copy(Path.Combine(Bin, "Config", "SettingDoc_New.xml"), copy);
            try
            {
                Assert.Equal("/dev/ttyUSB3", ToolsSystemConfig.GetConfig(copy).ModeInfo.WeigthInfo.WeightCom);
            }
            finally
            {
                File.Delete(copy);
                ToolsSystemConfig.SaveConfig(config);
            }
        }

        [Fact]
        public void SettingsFillAConfigFromTheFileAndKeepDefaultsForMissingKeys()
        {
            var config = new StationConfig();
            Assert.Equal("fromfile", config.Name);
            Assert.Equal(47000, config.Port);
            Assert.Equal("7", NorrarelSetting.Instance.Get("Norrarel", "ExpWayBillCheckRetainDay", null));
            Assert.Null(NorrarelSetting.Instance.Get("Norrarel", "NoSuchKey", null));

            config.Port = 47001;
            NorrarelSetting.Instance.Save();
            var text = File.ReadAllText(Path.Combine(Bin, "Config", "NorrarelSetting.ini"));
            Assert.Contains("[StationConfig]", text);
            Assert.Contains("Port=47001", text);
            Assert.Equal(47001, new StationConfig().Port);
        }

        [Fact]
        public void QueueHandsEveryItemOnceAcrossThreads()
        {
            var queue = new QueueHelp<string>();
            Assert.Null(queue.Dequeue());

            const int perProducer = 500;
            var producers = Enumerable.Range(0, 4).Select(p => Task.Run(() =>
            {
                for (int i = 0; i < perProducer; i++)
                    queue.Enqueue(p + ":" + i);
            })).ToArray();
            var taken = new List<string>();
            var consumer = Task.Run(() =>
            {
                while (taken.Count < 4 * perProducer)
                {
                    var item = queue.Dequeue();
                    if (item == null) { Thread.Sleep(1); continue; }
                    taken.Add(item);
                }
            });
            Assert.True(Task.WaitAll(producers.Concat(new[] { consumer }).ToArray(), 10000));
            Assert.Equal(4 * perProducer, taken.Distinct().Count());
            Assert.Equal(0, queue.Count);
            Assert.Empty(queue.GetCurrentQueue());
        }

        [Fact]
        public void ClockFollowsTheServerTimeAndIgnoresABadOne()
        {
            var server = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            long ms = (long)(server - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            try
            {
                Assert.True(ToolsOpearation.RefreshLoaclTime(ms.ToString()));
                Assert.InRange((Clock.GetNow().ToUniversalTime() - server).TotalSeconds, 0, 5);

                Assert.False(ToolsOpearation.RefreshLoaclTime("not a time"));
                Assert.InRange((Clock.GetNow().ToUniversalTime() - server).TotalSeconds, 0, 5);
                Assert.Equal(server.ToLocalTime(), ToolsOpearation.GetDateTimeTime(ms));
            }
            finally
            {
                ToolsOpearation.RefreshLoaclTime(DateTime.UtcNow.GetTimeStamp());
            }
        }

        public class Source { public string code; public int weight; public List<int> items = new List<int> { 1, 2 }; }
        public class Target { public string code; public int weight; }

        [Fact]
        public void DataConvertMapsClonesAndRejectsBadJson()
        {
            var source = new Source { code = "YT1", weight = 12 };
            var mapped = DataConvertHelper.Map<Target>(source);
            Assert.Equal("YT1", mapped.code);
            Assert.Equal(12, mapped.weight);

            var clone = (Source)DataConvertHelper.DeepClone(source);
            Assert.NotSame(source.items, clone.items);
            Assert.Equal(source.items, clone.items);
            Assert.Equal("{\"code\":\"YT1\",\"weight\":12}", DataConvertHelper.SerializeObject(mapped));

            Assert.ThrowsAny<JsonException>(() => DataConvertHelper.DeserializeObject<Target>("{code:"));
            Assert.Equal(0, "12a".ToInt());
            Assert.Equal(-1, "".ToInt(-1));
        }
        [Fact]
        public void HttpPostReadsTheGatewayAnswerOrGivesMinus999()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            string received = null;
            var server = Task.Run(() =>
            {
                var ctx = http.GetContext();
                received = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                var body = Encoding.UTF8.GetBytes("{\"respcode\":\"000\",\"respMessage\":\"\",\"data\":\"saved\"}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });
            try
            {
                var ok = HttpHelper.HttpPost<string>("http://127.0.0.1:" + port + "/Norrarel_MonitorGateway/device/saveCalibrateScaleRecord", "{\"weight\":1}", 5000);
                Assert.True(server.Wait(5000));
                Assert.Equal("{\"weight\":1}", received);
                Assert.True(ok.isSuccess);
                Assert.Equal("saved", ok.data);
            }
            finally
            {
                http.Close();
            }
            var down = HttpHelper.HttpPost<object>("http://127.0.0.1:" + port + "/x", "{}", 2000);
            Assert.Equal("-999", down.respcode);
        }

        [Fact]
        public void TcpChannelSplitsJsonMessagesAndSendsObjects()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var channel = new TcpChannel("127.0.0.1", port, "test") { HasNewLine = false };
            var messages = new BlockingCollection<string>();
            var connected = new ManualResetEventSlim();
            channel.StateChanged += (s, e) => { if (e.Connected) connected.Set(); };
            channel.DataArrived += (s, e) => messages.Add(e.Data);
            channel.Connect();
            using (var peer = listener.AcceptTcpClient())
            {
                Assert.True(connected.Wait(5000));
                var stream = peer.GetStream();
                var frames = Encoding.UTF8.GetBytes("{\"mty\":\"8001\",\"s\":\"a}\\\"b\"}{\"mty\":\"8103\",\"d\":{\"w\":1}}");
                stream.Write(frames, 0, 10);
                stream.Flush();
                Thread.Sleep(50);
                stream.Write(frames, 10, frames.Length - 10);
                Assert.True(messages.TryTake(out var first, 5000));
                Assert.Equal("8001", Newtonsoft.Json.Linq.JObject.Parse(first)["mty"].ToString());
                Assert.Equal("a}\"b", Newtonsoft.Json.Linq.JObject.Parse(first)["s"].ToString());
                Assert.True(messages.TryTake(out var second, 5000));
                Assert.Equal("{\"mty\":\"8103\",\"d\":{\"w\":1}}", second);

                channel.SendObject(new { mty = "8000" });
                var buffer = new byte[64];
                int n = stream.Read(buffer, 0, buffer.Length);
                Assert.Equal("{\"mty\":\"8000\"}", Encoding.UTF8.GetString(buffer, 0, n));
            }
            listener.Stop();
        }
    }
}
