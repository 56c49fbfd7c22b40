using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TcpPlugin;
using Xunit;

namespace Norrarel.Tests
{
    public class TcpPluginTests
    {
        // Calls the plug-in as the Electron host does: p.data is JSON text, p.callback receives each script.
        private static async Task<List<string>> Run(TcpClientPlugin plugin, object data)
        {
            var calls = new List<string>();
            dynamic p = new ExpandoObject();
            p.data = JsonConvert.SerializeObject(data);
            p.callback = (Func<object, Task<object>>)(o => { calls.Add((string)o); return Task.FromResult<object>(null); });
            await plugin.Execute(p);
            return calls;
        }

        [Fact]
        public async Task InitSendCloseAgainstLoopbackListener()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var echo = Task.Run(async () =>
            {
                using (var c = await listener.AcceptTcpClientAsync())
                {
                    var s = c.GetStream();
                    var buf = new byte[256];
                    int n = await s.ReadAsync(buf, 0, buf.Length);
                    var reply = Encoding.ASCII.GetBytes("ACK:" + Encoding.ASCII.GetString(buf, 0, n) + "#");
                    await s.WriteAsync(reply, 0, reply.Length);
                    await Task.Delay(500);
                }
            });
            var init = new { Host = "127.0.0.1", Port = port, TimeoutMs = 10000, Retry = 3 };
            var plugin = new TcpClientPlugin();

            var r = await Run(plugin, new { OpType = "Init", InitCallback = "onInit", TcpInitParam = init });
            Assert.Contains("window[\"onInit\"]", r[0]);
            Assert.Contains("\"success\":true", r[0]);

            r = await Run(plugin, new { OpType = "Send", SendCallback = "onSend", TcpInitParam = init,
                TcpExecParam = new { Data = "PING", EndSym = "#", WaitMs = 10000 } });
            Assert.Contains("\"data\":\"ACK:PING#\"", r[0]);

            r = await Run(plugin, new { OpType = "Close", CloseCallback = "onClose", TcpInitParam = init });
            Assert.Contains("\"success\":true", r[0]);
            await echo;
            listener.Stop();
        }

        [Fact]
        public async Task InitWithRetryZeroStillConnects()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var init = new { Host = "127.0.0.1", Port = port, TimeoutMs = 10000, Retry = 0 };
            var plugin = new TcpClientPlugin();

            var r = await Run(plugin, new { OpType = "Init", InitCallback = "onInit", TcpInitParam = init });
            Assert.Contains("\"success\":true", r[0]);
            r = await Run(plugin, new { OpType = "IsConnected", ConnectCallback = "onConn", TcpInitParam = init });
            Assert.Contains("\"data\":true", r[0]);
            await Run(plugin, new { OpType = "Close", TcpInitParam = init });
            listener.Stop();
        }

        [Fact]
        public async Task ReplyWithoutItsEndSymIsATimeout()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var device = Task.Run(async () =>
            {
                using (var c = await listener.AcceptTcpClientAsync())
                {
                    var reply = Encoding.ASCII.GetBytes("ACK");
                    await c.GetStream().WriteAsync(reply, 0, reply.Length);
                    await Task.Delay(1500);
                }
            });
            var init = new { Host = "127.0.0.1", Port = port, TimeoutMs = 10000, Retry = 1 };
            var plugin = new TcpClientPlugin();
            await Run(plugin, new { OpType = "Init", TcpInitParam = init });

            var r = await Run(plugin, new { OpType = "Send", SendCallback = "onSend", TcpInitParam = init,
                TcpExecParam = new { Data = "PING", EndSym = "#", WaitMs = 300 } });
            Assert.Contains("\"success\":false", r[0]);
            Assert.Contains("\"code\":\"TIMEOUT\"", r[0]);
            await Run(plugin, new { OpType = "Close", TcpInitParam = init });
            await device;
            listener.Stop();
        }

        [Fact]
        public async Task SendOnUnknownConnectionAnswersError()
        {
            var r = await Run(new TcpClientPlugin(), new { OpType = "Send", SendCallback = "cb",
                TcpInitParam = new { Host = "127.0.0.1", Port = 1 }, TcpExecParam = new { Data = "x" } });
            Assert.Contains("\"success\":false", r[0]);
            Assert.Contains("\"code\":\"ERROR\"", r[0]);
        }
    }
}
