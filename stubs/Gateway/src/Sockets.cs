// Stand-in for the company gateways: the client websockets (business /1, three-segment-code /2, monitor /3) and the JSON-over-TCP channels (monitor, WCS).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using IPAddress = System.Net.IPAddress;
using IPEndPoint = System.Net.IPEndPoint;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using WebSocketSharp.Net;

namespace Gateway
{
    public partial class GatewayServer
    {
        private static readonly Regex SocketPath = new Regex(@"^/Norrarel_(BusiGateway|MonitorGateway)/client/ws/([^/]*)/(\d+)$", RegexOptions.IgnoreCase);
        private readonly List<ClientSocket> sockets = new List<ClientSocket>();
        private readonly List<TcpListener> tcpListeners = new List<TcpListener>();
        private readonly List<TcpClient> tcpClients = new List<TcpClient>();
        private readonly Dictionary<string, string> loginMacs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary> The port of the HTTP request being answered on this thread. </summary>
        [ThreadStatic]
        private static int requestPort;

        /// <summary> One client websocket: whose (mac), which gateway (1 business, 2 three-segment code, 3 monitor), on which port. </summary>
        public class ClientSocket
        {
            public string Mac { get; set; }
            public int GatewayType { get; set; }
            public int Port { get; set; }
            public string Path { get; set; }
            public string SessionId { get; set; }
            public int Heartbeats { get; set; }
            public JObject LastHeartbeat { get; set; }
            internal WebSocketSharp.WebSocket WebSocket { get; set; }
        }

        /// <summary> The client websockets open now. </summary>
        public List<ClientSocket> Sockets
        {
            get { lock (sockets) return sockets.ToList(); }
        }

        /// <summary>
        /// The pushes that follow an answer: a chute (type 3) and its sound floor (type 7) after a
        /// chute query, the rank (type 5) after an operation, a kick-out (type 11) to the other
        /// station when a user logs in again elsewhere.
        /// </summary>
        private void RegisterSockets()
        {
            After("/dws/transferDwsInfo", PushChute);
            foreach (var path in OperationPaths)
            {
                After(path, (request, answer) => PushRank(path, request, answer));
            }
            After(Busi + "/client/login", PushKickOut);
        }

        private void After(string path, Action<JToken, JObject> push)
        {
            var handler = handlers[path];
            Handle(path, request =>
            {
                var answer = handler(request);
                if (answer.Value<string>("respcode") == "000")
                {
                    push(request, answer);
                }
                return answer;
            });
        }

        private static string MacOf(JToken request)
        {
            return Find(request, "devMac") ?? Find(request, "mac");
        }

        private void PushChute(JToken request, JObject answer)
        {
            string mac = MacOf(request);
            var data = answer["data"];
            if (string.IsNullOrEmpty(data?.Value<string>("LATTICE_NO")))
            {
                return;
            }
            var chute = new JObject { { "wayBillNo", data["WAYBILL_NO"] }, { "latticeNo", data["LATTICE_NO"] }, { "daTouBi", data["DA_TOU_BI"] }, { "extend1", data["EXTEND1"] }, { "extend5", data["EXTEND5"] } };
            Push(mac, requestPort, new JObject { { "mac", mac }, { "type", 3 }, { "data", chute } }, 1, 2);
            if (!string.IsNullOrEmpty(data.Value<string>("SOUND_FLOOR_NO")))
            {
                Push(mac, requestPort, new JObject { { "mac", mac }, { "type", 7 }, { "data", new JObject { { "wayBillNo", data["WAYBILL_NO"] }, { "soundFloor", data["SOUND_FLOOR_NO"] } } } }, 1, 2);
            }
        }

        /// <summary> Rank by the number of operations each station uploaded on this path. </summary>
        private void PushRank(string path, JToken request, JObject answer)
        {
            string mac = MacOf(request);
            if (string.IsNullOrEmpty(mac))
            {
                return;
            }
            var counts = UploadsOf(path).GroupBy(u => MacOf(u.Body) ?? "", StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.Count(), StringComparer.OrdinalIgnoreCase);
            int total = counts.TryGetValue(mac, out var n) ? n : 0;
            var rank = new JObject { { "sumTotal", total }, { "rank", counts.Values.Count(c => c > total) + 1 }, { "clientName", Find(request, "userName") ?? Find(request, "userCode") } };
            Push(mac, requestPort, new JObject { { "mac", mac }, { "type", 5 }, { "data", rank } }, 1);
        }

        private void PushKickOut(JToken request, JObject answer)
        {
            string mac = MacOf(request);
            string user = answer["data"]?.Value<string>("userCode");
            string old;
            lock (loginMacs)
            {
                loginMacs.TryGetValue(user ?? "", out old);
                loginMacs[user ?? ""] = mac;
            }
            if (!string.IsNullOrEmpty(old) && !string.Equals(old, mac, StringComparison.OrdinalIgnoreCase))
            {
                var body = new JObject { { "txId", Guid.NewGuid().ToString("N") }, { "serverTime", Now().ToString() }, { "mac", old }, { "deviceNo", mac }, { "deviceName", mac }, { "loginTime", Now() } };
                Push(old, 0, new JObject { { "mac", old }, { "type", 11 }, { "data", body } }, 1);
            }
        }

        /// <summary>
        /// Sends the message to the station's websockets of those gateway types (all when none
        /// given) on that port (any when 0); gives how many got it.
        /// </summary>
        public int Push(string mac, int port, JToken message, params int[] gatewayTypes)
        {
            var targets = Sockets.Where(s => string.Equals(s.Mac, mac, StringComparison.OrdinalIgnoreCase) && (port == 0 || s.Port == port)
                && (gatewayTypes.Length == 0 || gatewayTypes.Contains(s.GatewayType))).ToList();
            foreach (var socket in targets)
            {
                Send(socket, message);
            }
            return targets.Count;
        }

        /// <summary> Takes a websocket request on a client path or a form upload; false for a JSON request. </summary>
        private bool AcceptSocketOrForm(HttpListenerContext context)
        {
            requestPort = context.Request.Url.Port;
            if ((context.Request.ContentType ?? "").StartsWith("multipart/form-data"))
            {
                AnswerForm(context);
                return true;
            }
            if (!context.Request.IsWebSocketRequest)
            {
                return false;
            }
            var match = SocketPath.Match(context.Request.Url.AbsolutePath);
            if (!match.Success)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return true;
            }
            var socket = new ClientSocket
            {
                Mac = match.Groups[2].Value, GatewayType = int.Parse(match.Groups[3].Value), Port = requestPort,
                Path = context.Request.Url.AbsolutePath, SessionId = Guid.NewGuid().ToString("N"),
                WebSocket = context.AcceptWebSocket(null).WebSocket
            };
            socket.WebSocket.OnMessage += (sender, e) => Received(socket, e.Data);
            socket.WebSocket.OnClose += (sender, e) => { lock (sockets) sockets.Remove(socket); };
            socket.WebSocket.Accept();
            lock (sockets)
            {
                sockets.Add(socket);
            }
            Console.WriteLine("{0:HH:mm:ss.fff} websocket {1}", DateTime.Now, socket.Path);
            return true;
        }

        private JObject HeartbeatAnswer(ClientSocket socket)
        {
            return new JObject { { "mac", socket.Mac }, { "type", 2 }, { "gatewayType", socket.GatewayType }, { "sessionId", socket.SessionId }, { "data", new JObject { { "serverConnectFlag", "1" } } } };
        }

        /// <summary>
        /// A heartbeat (type 2) is answered with the socket's session id, which the client sends
        /// back in its next heartbeat; anything else (device status…) is stored under the socket's path.
        /// </summary>
        private void Received(ClientSocket socket, string text)
        {
            try
            {
                var message = JObject.Parse(text);
                if (message.Value<string>("type") == "2")
                {
                    socket.Heartbeats++;
                    socket.LastHeartbeat = message;
                    Send(socket, HeartbeatAnswer(socket));
                }
                else
                {
                    Store(socket.Path, message);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("websocket message not read: " + ex.Message);
            }
        }

        private static void Send(ClientSocket socket, JToken message)
        {
            try
            {
                socket.WebSocket.Send(message.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                Console.WriteLine("websocket send failed: " + ex.Message);
            }
        }

        private void CloseSockets()
        {
            foreach (var socket in Sockets)
            {
                socket.WebSocket.Close();
            }
            lock (sockets)
            {
                sockets.Clear();
            }
            foreach (var listener in tcpListeners)
            {
                listener.Stop();
            }
            tcpListeners.Clear();
            lock (tcpClients)
            {
                tcpClients.ForEach(c => c.Close());
                tcpClients.Clear();
            }
        }

        /// <summary>
        /// A multipart form upload (the log zip): its fields are stored under the path, a file as
        /// its name, size and, for a zip, the names of the files in it.
        /// </summary>
        private void AnswerForm(HttpListenerContext context)
        {
            var latin1 = Encoding.GetEncoding(28591);
            string boundary = "--" + context.Request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            string text;
            using (var reader = new System.IO.StreamReader(context.Request.InputStream, latin1))
            {
                text = reader.ReadToEnd();
            }
            var form = new JObject();
            foreach (var part in text.Split(new[] { boundary }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--")))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                string head = part.Substring(0, split);
                byte[] content = latin1.GetBytes(part.Substring(split + 4, part.Length - split - 6));
                string name = Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                var file = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (!file.Success)
                {
                    form[name] = Encoding.UTF8.GetString(content);
                    continue;
                }
                var entries = new JArray();
                try
                {
                    using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(content)))
                    {
                        zip.Entries.ToList().ForEach(e => entries.Add(e.FullName));
                    }
                }
                catch (Exception)
                {
                }
                form[name] = new JObject { { "fileName", file.Groups[1].Value }, { "size", content.Length }, { "entries", entries } };
            }
            Store(context.Request.Url.AbsolutePath, form);
            var bytes = Encoding.UTF8.GetBytes(Ok(new JObject { { "serverTime", Now() } }).ToString(Formatting.None));
            context.Response.ContentType = "application/json;charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            Console.WriteLine("{0:HH:mm:ss.fff} form {1} -> 000", DateTime.Now, context.Request.Url.AbsolutePath);
        }

        #region TCP channels
        /// <summary>
        /// Listens on 127.0.0.1 for the client's JSON-over-TCP channels: the monitor heartbeat
        /// (mty 8612) is answered 8613, the WCS heartbeat (8000) 8001; other messages are stored
        /// under "tcp:port". Messages out end with a newline.
        /// </summary>
        public void StartTcp(params int[] ports)
        {
            foreach (var port in ports)
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                tcpListeners.Add(listener);
                new Thread(() => AcceptTcp(listener, port)) { IsBackground = true, Name = "gateway tcp:" + port }.Start();
            }
        }

        /// <summary> Sends the message to every client on that TCP port; gives how many got it. </summary>
        public int PushTcp(int port, JToken message)
        {
            List<TcpClient> targets;
            lock (tcpClients)
            {
                targets = tcpClients.Where(c => ((IPEndPoint)c.Client.LocalEndPoint).Port == port).ToList();
            }
            targets.ForEach(c => SendTcp(c, message));
            return targets.Count;
        }

        private void AcceptTcp(TcpListener listener, int port)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (tcpClients)
                {
                    tcpClients.Add(client);
                }
                Console.WriteLine("{0:HH:mm:ss.fff} tcp client on {1}", DateTime.Now, port);
                new Thread(() => ReadTcp(client, port)) { IsBackground = true }.Start();
            }
        }

        /// <summary> Reads whole JSON objects, with or without line ends between them. </summary>
        private void ReadTcp(TcpClient client, int port)
        {
            var pending = new StringBuilder();
            int depth = 0;
            bool inString = false, escaped = false;
            try
            {
                var decoder = Encoding.UTF8.GetDecoder();
                var stream = client.GetStream();
                var buffer = new byte[8192];
                var chars = new char[buffer.Length];
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    int count = decoder.GetChars(buffer, 0, n, chars, 0);
                    for (int i = 0; i < count; i++)
                    {
                        char ch = chars[i];
                        if (depth == 0 && ch != '{') continue;
                        pending.Append(ch);
                        if (inString)
                        {
                            if (escaped) escaped = false;
                            else if (ch == '\\') escaped = true;
                            else if (ch == '"') inString = false;
                        }
                        else if (ch == '"') inString = true;
                        else if (ch == '{') depth++;
                        else if (ch == '}' && --depth == 0)
                        {
                            ReceivedTcp(client, port, JObject.Parse(pending.ToString()));
                            pending.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("tcp client on {0} gone: {1}", port, ex.Message);
            }
            lock (tcpClients)
            {
                tcpClients.Remove(client);
            }
            client.Close();
        }

        private void ReceivedTcp(TcpClient client, int port, JObject message)
        {
            string mty = message.Value<string>("mty");
            if (mty == "8612")
            {
                SendTcp(client, new JObject { { "mty", "8613" }, { "orderDate", message["orderDate"] }, { "mac", message["mac"] }, { "data", new JObject { { "extend1", "1" } } } });
            }
            else if (mty == "8000")
            {
                SendTcp(client, new JObject { { "mty", "8001" }, { "orderDate", message["orderDate"] }, { "mac", message["mac"] } });
            }
            else
            {
                Store("tcp:" + port, message);
            }
        }

        private static void SendTcp(TcpClient client, JToken message)
        {
            try
            {
                var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
                lock (client)
                {
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("tcp send failed: " + ex.Message);
            }
        }
        #endregion
    }
}
