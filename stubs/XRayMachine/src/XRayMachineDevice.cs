// Stand-in for the X-ray security-check machine on the station's TCP server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace XRayMachine
{
    /// <summary>
    /// Reads the station's frames STX len ',' CODE['&amp;'CODE...] ETX (len: the codes' length + count + 2, in ASCII)
    /// and answers each at once with STX len ',' CODES '(' OK|NG ')' ETX: NG when one of the codes was given as ng.
    /// A code given as bad is answered without its ETX. Each frame is kept in Received ("codes A&amp;B" or "bad ...").
    /// </summary>
    public class XRayMachineDevice
    {
        private readonly HashSet<string> ng = new HashSet<string>();
        private readonly HashSet<string> bad = new HashSet<string>();
        private TcpClient client;

        public TextWriter Log { get; set; }

        public List<string> Received { get; } = new List<string>();

        public void Connect(string host, int port)
        {
            client = new TcpClient();
            client.Connect(host, port);
            new Thread(Read) { IsBackground = true }.Start();
        }

        public void Close()
        {
            client?.Close();
        }

        /// <summary> "ng CODE", "ok CODE" or "bad CODE". </summary>
        public void Feed(string line)
        {
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return;
            lock (ng)
            {
                ng.Remove(parts[1]);
                bad.Remove(parts[1]);
                if (parts[0] == "ng") ng.Add(parts[1]);
                if (parts[0] == "bad") bad.Add(parts[1]);
            }
        }

        private void Read()
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                var stream = client.GetStream();
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.AddRange(buffer.Take(n));
                    int end;
                    while ((end = pending.IndexOf(0x03)) >= 0)
                    {
                        var frame = pending.Take(end).ToArray();
                        pending.RemoveRange(0, end + 1);
                        var answer = Answer(frame);
                        if (answer != null) stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            catch (Exception)
            {
                // link closed
            }
        }

        private byte[] Answer(byte[] frame)
        {
            var text = Encoding.ASCII.GetString(frame);
            int comma = text.IndexOf(',');
            if (frame.Length == 0 || frame[0] != 0x02 || comma < 0)
            {
                Record("bad " + BitConverter.ToString(frame));
                return null;
            }
            var joined = text.Substring(comma + 1);
            var codes = joined.Split('&');
            if (text.Substring(1, comma - 1) != (codes.Sum(c => c.Length) + codes.Length + 2).ToString())
            {
                Record("bad length " + text.Substring(1));
                return null;
            }
            bool isNg, isBad;
            lock (ng)
            {
                isNg = codes.Any(ng.Contains);
                isBad = codes.Any(bad.Contains);
            }
            var verdict = isNg ? "NG" : "OK";
            Record($"codes {joined} {verdict}{(isBad ? " (sent without ETX)" : "")}");
            var body = joined + "(" + verdict + ")";
            var reply = "\x02" + (body.Length + 1) + "," + body + (isBad ? "" : "\x03");
            return Encoding.ASCII.GetBytes(reply);
        }

        private void Record(string line)
        {
            lock (Received)
            {
                Received.Add(line);
            }
            Log?.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + line);
            Log?.Flush();
        }
    }
}
