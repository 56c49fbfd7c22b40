// Stand-in for the LED board (electronic screen) the station drives over UDP or TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LedBoard
{
    /// <summary>
    /// Reads the board's frames from TCP connections and UDP datagrams on one port and keeps, for each, the line
    /// telling what it shows (Frames; also written to Log):
    /// KLB text frames "KLB0001000000570010" area(2) colour(1) "000" count(4) "KLE00" → "order area 01 colour 2 count 57",
    /// other KLB frames → "klb ..."; the 7E 08 00 02 pages (length byte, content, XOR of all bytes before it):
    /// add page 08 → "page 4 add: text(colour) | ...", delete page 07 → "page 6 delete", a wrong XOR → "bad ...";
    /// the 211-byte 55 AA template → "template: line 0 /@CG 0057 | ..." (colour code and count of its three lines);
    /// a single 00 byte is the heartbeat → "heartbeat".
    /// </summary>
    public class LedBoardDevice
    {
        private static readonly Encoding Gb2312 = Encoding.GetEncoding("gb2312");
        private static readonly Encoding Ascii = Encoding.ASCII;
        private TcpListener tcp;
        private UdpClient udp;

        public TextWriter Log { get; set; }

        public List<string> Frames { get; } = new List<string>();

        public int Port { get; private set; }

        /// <summary> Listens on TCP and UDP 127.0.0.1:port (0: a free port, then read Port). </summary>
        public void Start(int port)
        {
            tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Start();
            Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(UdpLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            try { tcp.Stop(); } catch { }
            try { udp.Close(); } catch { }
        }

        /// <summary> Waits until a frame line starting with prefix has come; gives it, or null after the timeout. </summary>
        public string WaitFor(string prefix, int timeoutMs = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                lock (Frames)
                {
                    var f = Frames.FirstOrDefault(l => l.StartsWith(prefix));
                    if (f != null) return f;
                }
                Thread.Sleep(20);
            }
            return null;
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = tcp.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        private void Serve(TcpClient client)
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        pending.AddRange(buffer.Take(n));
                        Parse(pending);
                    }
                }
            }
            catch (Exception)
            {
                // connection dropped
            }
        }

        private void UdpLoop()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    var pending = new List<byte>(udp.Receive(ref from));
                    Parse(pending);
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        /// <summary> Takes every whole frame off the front of pending. </summary>
        private void Parse(List<byte> pending)
        {
            while (pending.Count > 0)
            {
                var data = pending.ToArray();
                int used;
                if (data[0] == 0x00)
                {
                    Record("heartbeat");
                    used = 1;
                }
                else if (StartsWith(data, Ascii.GetBytes("KLB")))
                {
                    var text = Ascii.GetString(data);
                    var end = text.IndexOf("KLE", StringComparison.Ordinal);
                    if (end < 0 || text.Length < end + 5) return;
                    used = end + 5;
                    Record(Klb(text.Substring(0, used)));
                }
                else if (StartsWith(data, new byte[] { 0x7E, 0x08, 0x00, 0x02 }))
                {
                    if (data.Length < 6 || data.Length < 6 + data[4]) return;
                    used = 6 + data[4];
                    Record(Page(data.Take(used).ToArray()));
                }
                else if (StartsWith(data, new byte[] { 0x55, 0xAA }))
                {
                    if (data.Length < 211) return;
                    used = 211;
                    Record(Template(data));
                }
                else
                {
                    Record("bad " + data[0].ToString("X2"));
                    used = 1;
                }
                pending.RemoveRange(0, used);
            }
        }

        private static string Klb(string frame)
        {
            if (frame.StartsWith("KLB0001000000570010") && frame.Length == 34)
            {
                return $"order area {frame.Substring(19, 2)} colour {frame[21]} count {frame.Substring(25, 4).Trim()}";
            }
            return "klb " + frame;
        }

        private static string Page(byte[] frame)
        {
            var hex = BitConverter.ToString(frame);
            byte xor = 0;
            for (int i = 0; i < frame.Length - 1; i++) xor ^= frame[i];
            if (xor != frame[frame.Length - 1])
            {
                return $"bad {hex} (xor {xor:X2})";
            }
            var content = frame.Skip(5).Take(frame[4]).ToArray();
            switch (content[1])
            {
                case 0x07:
                    return $"page {content[2]} delete";
                case 0x08:
                    // page, scroll speed, then items: scroll, x, y, width, colour, text, 0A.
                    var items = new List<string>();
                    int p = 4;
                    while (p + 5 <= content.Length)
                    {
                        int endText = Array.IndexOf(content, (byte)0x0A, p + 5);
                        if (endText < 0) endText = content.Length;
                        items.Add($"{Gb2312.GetString(content, p + 5, endText - p - 5)}({content[p + 4]})");
                        p = endText + 1;
                    }
                    return $"page {content[2]} add: " + string.Join(" | ", items);
                default:
                    return $"command {content[1]:X2} {hex}";
            }
        }

        private static string Template(byte[] frame)
        {
            var lines = new[] { 83, 137, 191 }.Select((at, i) =>
                $"line {i} {Ascii.GetString(frame, at, 4)} {Ascii.GetString(frame, at + 4, 4).Replace('\x14', ' ').Trim()}");
            return "template: " + string.Join(" | ", lines);
        }

        private static bool StartsWith(byte[] data, byte[] head)
        {
            if (data.Length < head.Length) return false;
            for (int i = 0; i < head.Length; i++) if (data[i] != head[i]) return false;
            return true;
        }

        private void Record(string line)
        {
            lock (Frames)
            {
                Frames.Add(line);
            }
            Log?.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + line);
            Log?.Flush();
        }
    }
}
