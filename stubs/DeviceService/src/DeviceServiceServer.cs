// Stand-in for the DWS/camera service program beside the client: a TCP server on 127.0.0.1 speaking HKSocket's wire format.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceService
{
    /// <summary>
    /// One line of UTF-8 JSON per message. To the client: {"ReceiveDataType":n,"data":{...}}; from the
    /// client: commands {"SendDataType":n,"id":k,"data":"...","other":...}, each logged and answered
    /// {"reply":k,"SendDataType":n,"ok":true}, and heartbeats {"heartbeat":...}, answered with the
    /// device status (message 0, the cameras named in the scans sent so far).
    /// </summary>
    public class DeviceServiceServer
    {
        /// <summary> Message numbers (the client's ReceiveDataType). </summary>
        public const int CameraState = 0, PackageData = 1;

        /// <summary> Command numbers (the client's SendDataType) the log names. </summary>
        public static readonly Dictionary<int, string> CommandNames = new Dictionary<int, string>
        {
            { 10001, "pass" }, { 10002, "supplement code" }, { 20002, "set chute" }, { 70003, "set chute (port data)" },
            { 16, "set chute (with three-part code)" }, { 0, "intercept" }, { 8, "site info" }, { 10, "mode" },
            { 11, "stop" }, { 901, "camera window" }, { 902, "monitor clear" }, { 903, "device type" },
            { 904, "text to server" }, { 905, "calibration box status" }, { 906, "PDA" }, { 907, "weigh" },
        };

        private readonly object clientsLock = new object();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly List<string> cameras = new List<string>();
        private TcpListener listener;
        private Thread acceptThread;

        public DeviceServiceServer(int port)
        {
            Port = port;
            Log = Console.Out;
        }

        /// <summary> The port listened on (the free port picked when 0 was given). </summary>
        public int Port { get; private set; }

        /// <summary> Where commands and events are logged. </summary>
        public TextWriter Log { get; set; }

        /// <summary> The scale's weight, sent back on a weigh command. </summary>
        public string ScaleWeight { get; set; } = "0";

        /// <summary> Every command received, as its JSON line, in order. </summary>
        public List<string> Commands { get; } = new List<string>();

        public int ClientCount
        {
            get { lock (clientsLock) { return clients.Count; } }
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            acceptThread.Start();
            Write("listening on 127.0.0.1:" + Port);
        }

        /// <summary> Stops listening and drops every client. </summary>
        public void Stop()
        {
            listener?.Stop();
            lock (clientsLock)
            {
                foreach (var c in clients)
                {
                    c.Close();
                }
                clients.Clear();
            }
            Write("stopped");
        }

        /// <summary> A scan event: waybill code, weight (kg), volume (cm) and the camera that read it. </summary>
        public void SendScan(string code, string weight, string length, string width, string height, string camera)
        {
            if (!string.IsNullOrEmpty(camera) && !cameras.Contains(camera))
            {
                cameras.Add(camera);
            }
            Send(PackageData, new JObject
            {
                { "DataType", PackageData.ToString() }, { "code", code }, { "weight", weight },
                { "length", length }, { "width", width }, { "height", height }, { "mac", camera }
            });
        }

        /// <summary> Any message to every connected client. </summary>
        public void Send(int receiveDataType, JObject data)
        {
            var line = new JObject { { "ReceiveDataType", receiveDataType }, { "data", data } }.ToString(Formatting.None);
            Write("send " + line);
            SendLine(line, null);
        }

        /// <summary>
        /// One line typed or read from a file: "scan CODE [WEIGHT] [LxWxH] [CAMERA]", "send TYPE {json}",
        /// "weight KG" (the scale's weight), "#..." a comment. Returns false for a line it does not know.
        /// </summary>
        public bool Feed(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            var parts = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0].ToLowerInvariant())
            {
                case "scan":
                    var args = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (args.Length < 2)
                    {
                        return false;
                    }
                    var size = (args.Length > 3 ? args[3] : "0x0x0").Split('x', 'X', '*');
                    SendScan(args[1], args.Length > 2 ? args[2] : "0", size[0], size.Length > 1 ? size[1] : "0", size.Length > 2 ? size[2] : "0", args.Length > 4 ? args[4] : "");
                    return true;
                case "send":
                    if (parts.Length < 3)
                    {
                        return false;
                    }
                    Send(int.Parse(parts[1]), JObject.Parse(parts[2]));
                    return true;
                case "weight":
                    if (parts.Length < 2)
                    {
                        return false;
                    }
                    ScaleWeight = parts[1];
                    return true;
            }
            return false;
        }

        private void AcceptLoop()
        {
            var l = listener;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (clientsLock)
                {
                    clients.Add(client);
                }
                Write("client connected");
                new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
            }
        }

        private void ReadLoop(TcpClient client)
        {
            try
            {
                var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        Handle(line.Trim(), client);
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (clientsLock)
            {
                clients.Remove(client);
            }
            client.Close();
            Write("client disconnected");
        }

        private void Handle(string line, TcpClient client)
        {
            JObject message;
            try
            {
                message = JObject.Parse(line);
            }
            catch (Exception)
            {
                Write("unreadable " + line);
                return;
            }
            if (message["heartbeat"] != null)
            {
                Write("heartbeat " + message["heartbeat"]);
                var camList = new JArray(cameras.Select((c, i) => new JObject { { "camMac", c }, { "camNo", (i + 1).ToString() }, { "camModel", "" }, { "camStatus", "1" } }));
                SendLine(new JObject { { "ReceiveDataType", CameraState }, { "data", new JObject { { "DataType", CameraState.ToString() }, { "cameraState", new JObject { { "camList", camList } } } } } }.ToString(Formatting.None), client);
                return;
            }
            int type = message.Value<int>("SendDataType");
            string name;
            CommandNames.TryGetValue(type, out name);
            lock (Commands)
            {
                Commands.Add(line);
            }
            Write("command " + type + " (" + (name ?? "?") + ") " + message["data"] + (message["other"] != null ? " other=" + message["other"].ToString(Formatting.None) : ""));
            SendLine(new JObject { { "reply", message["id"] }, { "SendDataType", type }, { "ok", true } }.ToString(Formatting.None), client);
            if (type == 907)
            {
                // The weighbridge answers a weigh request with the package data for that waybill.
                Send(PackageData, new JObject { { "DataType", PackageData.ToString() }, { "code", (string)message["data"] }, { "weight", ScaleWeight } });
            }
        }

        private void SendLine(string line, TcpClient only)
        {
            var bytes = Encoding.UTF8.GetBytes(line + "\n");
            List<TcpClient> targets;
            lock (clientsLock)
            {
                targets = only != null ? new List<TcpClient> { only } : clients.ToList();
            }
            foreach (var c in targets)
            {
                try
                {
                    lock (c)
                    {
                        c.GetStream().Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception ex)
                {
                    Write("send failed: " + ex.Message);
                }
            }
        }

        private void Write(string text)
        {
            var log = Log;
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
                    log.Flush();
                }
            }
        }
    }
}
