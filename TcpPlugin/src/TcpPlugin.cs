/*
 * Keeps a pool of TCP client connections keyed by "host:port" and drives them from JSON requests.
 * Each outcome is reported by handing a JavaScript call string to a host-supplied callback.
 * Execute deserializes the request into TcpDataInfo and dispatches on OpType. Every handler builds
 * the key from TcpInitParam (List excepted), reads or changes the shared dictionary and ends in
 * CallJs with that operation's callback name. TcpConnection owns one socket and its stream,
 * serializes each send-then-read pair with a semaphore, and buffers unreturned reply text between
 * reads. A connection must go through Init before Send can find it.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TcpPlugin
{
    // ==================== 插件入口 ====================
    public class TcpClientPlugin
    {
        private readonly ConcurrentDictionary<string, TcpConnection> _connections = new ConcurrentDictionary<string, TcpConnection>();

        /// <summary>
        /// Expects p.data to hold the request JSON and p.callback, if present, to receive the
        /// script string; without a callback no replies are sent. OpType matching is case-sensitive
        /// and an unknown value does nothing. The return value is always null, so results travel
        /// only through the callback.
        /// </summary>
        public async Task<object> Execute(dynamic p)
        {
            Func<object, Task<object>> callback = p.callback != null ? (Func<object, Task<object>>)p.callback : null;
            string data = (string)p.data;

            TcpDataInfo param = JsonConvert.DeserializeObject<TcpDataInfo>(data);

            switch (param.OpType)
            {
                case "Init":
                    await Init(param, callback);
                    break;

                case "Send":
                    await Send(param, callback);
                    break;

                case "Close":
                    await Close(param, callback);
                    break;

                case "List":
                    await ListConnections(param, callback);
                    break;
                case "IsConnected":
                    await IsConnected(param, callback);
                    break;
            }

            return null;
        }

        // ---------------- Init ----------------
        // 参数: TcpInitParam
        // callback: InitCallback
        private async Task Init(TcpDataInfo param, Func<object, Task<object>> callback)
        {
            TcpInitParam p = param.TcpInitParam;

            string key = $"{p.Host}:{p.Port}";

            // A live entry is reused as it is, so Init with a different TimeoutMs or Retry does
            // not reconnect. A dead entry is closed and dropped before a fresh attempt.
            if (_connections.TryGetValue(key, out var existing))
            {
                if (existing.IsConnected)
                {
                    await CallJs(param.InitCallback, callback, Ok("已存在连接（仍然有效）"));
                    return;
                }
                else
                {
                    existing.Dispose();
                    _connections.TryRemove(key, out _);
                }
            }

            var conn = new TcpConnection(p.Host, p.Port);

            try
            {
                await conn.ConnectAsync(p.TimeoutMs, p.Retry);
                // Stored only after a successful connect, so a failed Init leaves no entry; the
                // indexer overwrites whatever is under the key.
                _connections[key] = conn;

                await CallJs(param.InitCallback, callback, Ok("连接成功 " + key));
            }
            catch (Exception ex)
            {
                // This message comes from ConnectAsync after its last attempt and gives only the
                // attempt count.
                await CallJs(param.InitCallback, callback, Fail(ex.Message));
            }
        }

        // ---------------- Send ----------------
        // 参数: TcpExecParam
        // callback: SendCallback
        private async Task Send(TcpDataInfo param, Func<object, Task<object>> callback)
        {
            TcpExecParam exec = param.TcpExecParam;

            TcpInitParam init = param.TcpInitParam;

            // Send still needs TcpInitParam, but only to find the pooled connection; it never
            // connects or reconnects on its own.
            var key = $"{init.Host}:{init.Port}";

            TcpConnection conn;

            // ---------------- 判断连接是否已断开 ----------------
            if (_connections.TryGetValue(key, out conn))
            {
                if (!conn.IsConnected)
                {
                    await CallJs(param.SendCallback, callback,
                        Fail("连接已断开，请重新连接"));
                    return;
                }
            }
            else
            {
                await CallJs(param.SendCallback, callback,
                    Fail("连接不存在，请重新连接"));
                return;
            }

            // Retry counts extra tries: Retry 0 gives one attempt, 2 gives three, and a negative
            // value is clamped to one.
            int maxTry = Math.Max(1, exec.Retry + 1);
            Exception lastEx = null;

            // Each attempt writes the full payload again before reading.
            for (int i = 1; i <= maxTry; i++)
            {
                try
                {
                    string response = await conn.SendAsync(exec);
                    // Only an exception counts as failure. A read that times out before its
                    // end marker throws; with no end marker it returns what came, as success.
                    await CallJs(param.SendCallback, callback,
                        new
                        {
                            success = true,
                            code = "OK",
                            tryIndex = i,
                            data = response
                        });
                    return;
                }
                catch (Exception ex)
                {
                    lastEx = ex;
                    // WaitMs is both this pause and the read deadline inside SendAsync, and no
                    // pause follows the last attempt. For example, Retry 1 and WaitMs 200 with an
                    // end marker but no reply: 200 ms read, 200 ms pause, 200 ms read, then
                    // TIMEOUT.
                    if (i < maxTry) await Task.Delay(exec.WaitMs);
                }
            }

            // Reached only when every attempt threw; TIMEOUT is the code whatever the exception
            // was, with the last message appended.
            await CallJs(param.SendCallback, callback,
                new
                {
                    success = false,
                    code = "TIMEOUT",
                    message = $"已重试 {exec.Retry} 次仍失败: {lastEx?.Message}"
                });
        }

        // ---------------- Close ----------------
        // 参数: TcpInitParam
        // callback: CloseCallback
        private async Task Close(TcpDataInfo param, Func<object, Task<object>> callback)
        {
            TcpInitParam p = param.TcpInitParam;

            string key = $"{p.Host}:{p.Port}";

            // Success is reported whether or not a connection existed under the key.
            if (_connections.TryRemove(key, out var conn))
            {
                conn.Dispose();
            }

            await CallJs(param.CloseCallback, callback, Ok("连接已关闭"));
        }

        // ---------------- List ----------------
        // callback: ListCallback
        private async Task ListConnections(TcpDataInfo param, Func<object, Task<object>> callback)
        {
            var list = new System.Collections.Generic.List<object>();

            // Enumerating a ConcurrentDictionary does not throw when entries change meanwhile;
            // alive is polled fresh for each entry.
            foreach (var kv in _connections)
            {
                list.Add(new
                {
                    key = kv.Key,
                    alive = kv.Value.IsConnected
                });
            }

            await CallJs(param.ListCallback, callback, new
            {
                success = true,
                code = "OK",
                data = list
            });
        }

        /// <summary>
        /// 服务器调用：判断客户端 IsConnected 是否正常
        /// </summary>
        public async Task IsConnected(TcpDataInfo param, Func<object, Task<object>> callback)
        {
            string ip = param.TcpInitParam.Host;
            int port = param.TcpInitParam.Port;

            var key = $"{ip}:{port}";
            // An unknown key reports data false with success true, and the reply goes to
            // ConnectCallback.
            bool connected = false;

            // 从我们自己的连接池里查
            if (_connections.TryGetValue(key, out var client))
            {
                connected = client.IsConnected;
            }
            await CallJs(param.ConnectCallback, callback, new
            {
                success = true,
                code = "OK",
                data = connected,
            });
        }

        // ==================== 返回与调用 ====================

        private object Ok(string msg) =>
            new { success = true, code = "OK", message = msg };

        /// <summary>
        /// Init and Close reply with this success/code/message shape, while Send, List and
        /// IsConnected build their own objects with a data field.
        /// </summary>
        private object Fail(string msg) =>
            new { success = false, code = "ERROR", message = msg };

        private async Task CallJs(string cbName, Func<object, Task<object>> callback, object data)
        {
            // Without a callback or a name, the result is dropped after the operation has already
            // run.
            if (callback == null || string.IsNullOrWhiteSpace(cbName)) return;

            string json = JsonConvert.SerializeObject(data);
            // Serializing the name yields a quoted, escaped JSON string. So name onInit with
            // Ok("x") becomes window["onInit"]({"success":true,"code":"OK","message":"x"}).
            string name = JsonConvert.SerializeObject(cbName);
            await callback($"window[{name}]({json})");
        }
    }

    // ==================== 连接实现 ====================
    internal class TcpConnection : IDisposable
    {
        /// <summary>
        /// This field and _stream are replaced on each connect attempt and nulled by Dispose; a
        /// null client reads as disconnected.
        /// </summary>
        private TcpClient _client;
        private NetworkStream _stream;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Holds decoded reply text not yet returned, including anything after the last end marker.
        /// It persists across SendAsync calls and is touched only under _sendLock.
        /// </summary>
        private readonly StringBuilder _buffer = new StringBuilder();

        public string Host { get; }
        public int Port { get; }
        /// <summary>
        /// A socket that polls readable with no bytes available has been closed by the peer, so
        /// that case counts as disconnected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // 这是最靠谱的判断方式
                return _client != null
                    && _client.Connected
                    && !(_client.Client.Poll(0, SelectMode.SelectRead) && _client.Client.Available == 0);
            }
        }

        public TcpConnection(string host, int port)
        {
            Host = host;
            Port = port;
        }

        /// <summary>
        /// Tries the connection retry times in all, and at least once, so a Retry of 0 or less
        /// still makes one attempt. Each failed attempt disposes the client before
        /// the next one.
        /// </summary>
        public async Task ConnectAsync(int timeoutMs, int retry)
        {
            int attempts = Math.Max(1, retry);
            for (int i = 0; i < attempts; i++)
            {
                try
                {
                    _client = new TcpClient();
                    var connectTask = _client.ConnectAsync(Host, Port);

                    // On timeout the connect task is not cancelled. The catch disposes this
                    // client, and the next attempt starts at once with a new TcpClient.
                    if (await Task.WhenAny(connectTask, Task.Delay(timeoutMs)) != connectTask)
                        throw new TimeoutException("连接超时");

                    await connectTask;
                    _stream = _client.GetStream();
                    return;
                }
                catch
                {
                    // Timeouts and refusals both land here, and the exception thrown after the
                    // last attempt does not carry the original one.
                    Dispose();
                    if (i == attempts - 1)
                        throw new Exception($"已连接 {attempts} 次仍失败");
                }
            }
        }

        public async Task<string> SendAsync(TcpExecParam param)
        {
            // This check runs before the lock is taken, and its exception counts as a failed
            // attempt in the caller's retry loop.
            if (!IsConnected) throw new Exception("连接已断开");

            // The semaphore covers the write and the read that follows, so overlapping sends on
            // one connection take turns on the receive buffer.
            await _sendLock.WaitAsync();
            try
            {
                byte[] bytes = BuildBytes(param);
                _stream.Write(bytes, 0, bytes.Length);

                return await ReadAsync(param.EndSym, param.WaitMs, param.Encoding);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        private byte[] BuildBytes(TcpExecParam param)
        {
            // Mode is matched case-insensitively and a null Mode means TEXT; unrecognised modes
            // also take the text branch.
            switch ((param.Mode ?? "TEXT").ToUpper())
            {
                case "HEX":
                    // Null Data reaches HexToBytes as null and throws there, which counts as a
                    // failed attempt.
                    return HexToBytes(param.Data?.ToString());

                case "RAW":
                        // A JSON array in the request arrives as a JToken; for example, [1, 2,
                        // 255] converts to three bytes.
                        if (param.Data is JToken token)
                            {
                                return token.ToObject<byte[]>();
                            }

                            if (param.Data is byte[] raw)
                                return raw;

                            throw new Exception("RAW 数据格式错误");

                default:
                    var enc = ResolveEncoding(param.Encoding);
                    // Null Data sends zero bytes. With ASCII, characters outside that range are
                    // sent as '?'.
                    return enc.GetBytes(param.Data?.ToString() ?? "");
            }
        }

        /// <summary>
        /// Polls instead of blocking on a read. Each pass first checks the kept text for the end
        /// marker, so text left from an earlier call can be returned without reading. It then reads
        /// what is available or sleeps 5 ms. Without an end marker it never returns early and
        /// always waits out the full timeout.
        /// </summary>
        private async Task<string> ReadAsync(string end, int timeout, string encoding)
        {
            var enc = ResolveEncoding(encoding);
            var buffer = new byte[1024];
            var cts = new CancellationTokenSource(timeout);

            while (!cts.IsCancellationRequested)
            {
                // 检查缓冲区是否已经包含结束符
                string current = _buffer.ToString();
                if (!string.IsNullOrEmpty(end))
                {
                    int index = current.IndexOf(end);
                    if (index >= 0)
                    {
                        // The returned text includes the marker and the rest stays buffered. For
                        // example, "OK\r\nNEXT" with end "\r\n" returns "OK\r\n" and keeps "NEXT".
                        string msg = current.Substring(0, index + end.Length);
                        _buffer.Remove(0, index + end.Length);
                        return msg; 
                    }
                }

                if (_stream.DataAvailable)
                {
                    int read = await _stream.ReadAsync(buffer, 0, buffer.Length, cts.Token);
                    // Zero bytes after DataAvailable means the peer closed the stream.
                    if (read == 0) throw new System.IO.IOException("远端关闭");

                    // Each chunk of up to 1024 bytes is decoded on its own and appended.
                    _buffer.Append(enc.GetString(buffer, 0, read));
                }
                else
                {
                    await Task.Delay(5);
                }
            }

            // 超时，尽量返回已接收数据
            string rest = _buffer.ToString();
            // Cleared here, so a timed-out reply's text is never seen by the next call.
            _buffer.Clear();
            // With an end marker set, a reply that has not shown it by the deadline is a
            // timeout, so the caller retries or reports TIMEOUT.
            if (!string.IsNullOrEmpty(end)) throw new TimeoutException("等待结束符超时");
            return rest;
        }

        /// <summary>
        /// Only an empty value or ASCII in any letter case selects ASCII; every other name gives
        /// UTF-8.
        /// </summary>
        private Encoding ResolveEncoding(string enc)
            => string.IsNullOrEmpty(enc) || enc.ToUpper() == "ASCII" ? Encoding.ASCII : Encoding.UTF8;


        private byte[] HexToBytes(string hex)
        {
            // Drops spaces and every lowercase 0x, so "0x01 0xFF" becomes "01FF" and yields bytes
            // 0x01 and 0xFF. Uppercase 0X stays, and non-hex digits make Convert.ToByte throw.
            hex = hex.Replace(" ", "").Replace("0x", "");
            if (hex.Length % 2 != 0) throw new Exception("HEX 长度错误");

            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);

            return bytes;
        }

        /// <summary>
        /// Close errors are swallowed and both fields nulled, so IsConnected turns false and a
        /// repeat call has nothing left to close.
        /// </summary>
        public void Dispose()
        {
            try { _stream?.Close(); } catch { }
            try { _client?.Close(); } catch { }
            _stream = null;
            _client = null;
        }
    }

    // -------------------------------------------------
    // Tcp请求数据
    // -------------------------------------------------
    public class TcpDataInfo
    {
        /// <summary>
        /// Matched case-sensitively by Execute, which also accepts List and IsConnected.
        /// </summary>
        public string OpType { get; set; }   // Init / Send / Close

        /// <summary>
        /// 默认_callback: 客户端调用js回调函数参数
        /// </summary>
        public string InitCallback { get; set; }
        /// <summary>
        /// Init reads InitCallback, Send reads SendCallback, Close reads CloseCallback, List reads
        /// ListCallback and IsConnected reads ConnectCallback.
        /// </summary>
        public string SendCallback { get; set; }
        public string CloseCallback { get; set; }
        public string ListCallback { get; set; }
        public string ConnectCallback { get; set; }

        /// <summary>
        /// Supplies the pool key for every operation except List; TcpExecParam is read only by
        /// Send.
        /// </summary>
        public TcpInitParam TcpInitParam { get; set; }
        public TcpExecParam TcpExecParam { get; set; }
    }

    // -------------------------------------------------
    // 建立连接参数
    // -------------------------------------------------
    public class TcpInitParam
    {
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// 服务器端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 默认3000, 连接超时时间，超时即判定连接失败
        /// </summary>
        public int TimeoutMs { get; set; } = 3000;

        /// <summary>
        /// 默认3, 连接失败重试次数
        /// </summary>
        public int Retry { get; set; } = 3;
    }

    // -------------------------------------------------
    // 连接并发送参数
    // -------------------------------------------------
    public class TcpExecParam
    {
        /// <summary>
        /// 根据不同Mode 设置
        /// TEXT => 字符串 (一般选择DeviceName_UI_Out数据类型)
        /// HEX => 16进制数字(一般选择DeviceName_Comm_Out数据类型)
        /// RAW => 字节数组(支持自定义发送数据格式, 作为函数参数解析用)
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 可选项，字符串结尾结束符
        /// </summary>
        public string EndSym { get; set; }
        /// <summary>
        /// 设备无回复时，取消或重试
        /// </summary>
        public int WaitMs { get; set; } = 200;
        /// <summary>
        /// 默认0，根据实际连接情况调整
        /// </summary>
        public int Retry { get; set; } = 0;
        /// <summary>
        /// 默认ASCII，双方统一编码，推荐UTF8
        /// </summary>
        public string Encoding { get; set; } = "ASCII";

        /// <summary>
        /// 默认文本类型，针对字符串-TEXT 16进制-HEX 转字节-RAW（支持自定义数据格式）
        /// </summary>
        public string Mode { get; set; } = "TEXT";   // TEXT / RAW / HEX
    }
}
