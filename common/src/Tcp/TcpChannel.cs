using Newtonsoft.Json;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace common.Tcp
{
    public class ChannelDataArrivedEventArgs : EventArgs
    {
        /// <summary>One whole message (a JSON text).</summary>
        public string Data { get; set; }
    }

    public class ChannelStateChangedEventArgs : EventArgs
    {
        public bool Connected { get; set; }
    }

    public class ChannelHeartbeatEventArgs : EventArgs
    {
        /// <summary>The text to send as the heartbeat; nothing is sent while it stays empty.</summary>
        public string Heartbeat { get; set; }
    }

    /// <summary>
    /// A TCP link to a gateway that keeps itself up: Connect() starts a background loop that
    /// connects, reads whole messages, reconnects after a drop and sends the heartbeat the
    /// Heartbeat handler gives every HeartbeatSpan milliseconds. Messages are UTF-8 JSON texts,
    /// each ended by a newline when HasNewLine is set, back to back otherwise.
    /// </summary>
    public class TcpChannel
    {
        private readonly string ip;
        private readonly int port;
        private readonly object sendLock = new object();
        private TcpClient client;
        private Thread thread;

        public TcpChannel(string ip, int port, string name)
        {
            this.ip = ip;
            this.port = port;
            Name = name;
        }

        public string Name { get; set; }

        public bool HasNewLine { get; set; } = true;

        /// <summary>Milliseconds between heartbeats.</summary>
        public int HeartbeatSpan { get; set; } = 30000;

        /// <summary>Milliseconds to wait before connecting again after a failure or a drop.</summary>
        public int ReconnectSpan { get; set; } = 3000;

        /// <summary>
        /// client is replaced by the Run thread at any time, so this is only a snapshot.
        /// </summary>
        public bool Connected => client?.Connected == true;

        public event EventHandler<ChannelHeartbeatEventArgs> Heartbeat;
        public event EventHandler<ChannelStateChangedEventArgs> StateChanged;
        public event EventHandler<ChannelDataArrivedEventArgs> DataArrived;

        /// <summary>
        /// Only the first call starts the threads; later calls do nothing. Both threads are
        /// background threads and run until the process ends.
        /// </summary>
        public void Connect()
        {
            if (thread != null)
            {
                return;
            }
            thread = new Thread(Run) { IsBackground = true, Name = Name };
            thread.Start();
            new Thread(SendHeartbeats) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sends the object as JSON; throws when the link is down.
        /// </summary>
        public void SendObject(object message)
        {
            // A string is sent as it is rather than as a JSON string literal, so a heartbeat text
            // goes out raw.
            var text = message as string ?? JsonConvert.SerializeObject(message);
            var bytes = Encoding.UTF8.GetBytes(HasNewLine ? text + "\n" : text);
            // The lock keeps messages from the heartbeat thread and from callers from interleaving
            // on the stream.
            lock (sendLock)
            {
                // A local copy is needed because Run may set client to null between the check and
                // the write.
                var c = client;
                if (c == null || !c.Connected)
                {
                    throw new InvalidOperationException(Name + " 未连接");
                }
                c.GetStream().Write(bytes, 0, bytes.Length);
            }
        }

        private void Run()
        {
            while (true)
            {
                try
                {
                    using (var c = new TcpClient())
                    {
                        c.Connect(ip, port);
                        // client is set only after the connect succeeds, so SendObject throws
                        // while a connection is still being made.
                        client = c;
                        LogHelper.WriteLog($"{Name}tcp连接成功：{ip}:{port}");
                        StateChanged?.Invoke(this, new ChannelStateChangedEventArgs { Connected = true });
                        // Returns when the peer closes the link; a read error or an exception from
                        // a DataArrived handler throws instead. Either way the loop reconnects.
                        Receive(c.GetStream());
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"{Name}tcp连接异常：{ip}:{port} {ex.Message}");
                }
                // Disconnected is raised only after a Connected was raised, so failed attempts
                // raise nothing.
                if (client != null)
                {
                    client = null;
                    StateChanged?.Invoke(this, new ChannelStateChangedEventArgs { Connected = false });
                }
                Thread.Sleep(ReconnectSpan);
            }
        }

        private void Receive(NetworkStream stream)
        {
            // One decoder is kept across reads, so a multi-byte character split between two reads
            // still decodes correctly.
            var decoder = Encoding.UTF8.GetDecoder();
            var buffer = new byte[8192];
            // Sized for the largest possible decode of a full buffer, so GetChars cannot overflow
            // it.
            var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            var pending = new StringBuilder();
            // This parse state lives across reads, so an object split over several packets is put
            // back together.
            int depth = 0;
            bool inString = false, escaped = false;
            int n;
            while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                int count = decoder.GetChars(buffer, 0, n, chars, 0);
                for (int i = 0; i < count; i++)
                {
                    char ch = chars[i];
                    if (HasNewLine)
                    {
                        if (ch == '\n')
                        {
                            Deliver(pending);
                        }
                        else
                        {
                            pending.Append(ch);
                        }
                        continue;
                    }
                    // Without line ends a message is one whole JSON object: count its braces.
                    if (depth == 0 && ch != '{')
                    {
                        // Anything between objects, such as whitespace or commas, is dropped.
                        continue;
                    }
                    pending.Append(ch);
                    // Braces inside string literals do not count. An escaped quote does not end
                    // the string.
                    if (inString)
                    {
                        if (escaped)
                        {
                            escaped = false;
                        }
                        else if (ch == '\\')
                        {
                            escaped = true;
                        }
                        else if (ch == '"')
                        {
                            inString = false;
                        }
                        continue;
                    }
                    if (ch == '"')
                    {
                        inString = true;
                        escaped = false;
                    }
                    else if (ch == '{')
                    {
                        depth++;
                    }
                    else if (ch == '}' && --depth == 0)
                    {
                        Deliver(pending);
                    }
                }
            }
        }

        private void Deliver(StringBuilder pending)
        {
            // Trimming removes the '\r' of CRLF line ends. Empty messages, such as blank lines,
            // are not delivered.
            var text = pending.ToString().Trim('\r', ' ');
            pending.Clear();
            if (text.Length > 0)
            {
                // Handlers run on the receive thread: a slow one delays reading, and one that
                // throws drops the connection.
                DataArrived?.Invoke(this, new ChannelDataArrivedEventArgs { Data = text });
            }
        }

        private void SendHeartbeats()
        {
            while (true)
            {
                // The first heartbeat comes one HeartbeatSpan after Connect. While the link is
                // down, heartbeats are skipped rather than queued.
                Thread.Sleep(HeartbeatSpan);
                if (!Connected)
                {
                    continue;
                }
                try
                {
                    var e = new ChannelHeartbeatEventArgs();
                    Heartbeat?.Invoke(this, e);
                    if (!string.IsNullOrEmpty(e.Heartbeat))
                    {
                        SendObject(e.Heartbeat);
                    }
                }
                catch (Exception ex)
                {
                    // A failed send is only logged; Run finds out about the drop through its own
                    // read.
                    LogHelper.WriteLog($"{Name}tcp心跳发送失败：{ex.Message}");
                }
            }
        }
    }
}
