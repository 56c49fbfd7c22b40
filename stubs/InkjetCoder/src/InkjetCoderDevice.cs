// Stand-in for the inkjet coder (DTM601 WIFI) on the station's TCP coder server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace InkjetCoder
{
    /// <summary>
    /// Frames both ways: 16 2A 01 02 50, a command letter, its body, the byte sum of letter and body, the frame's
    /// length, 0D. From the station: P (print mode), R (reset), A (answer taken), V (a job: text no, B1, the waybill as
    /// two length digits and ASCII, F1, the code to print the same way). To the station: S (settings: F1 brand, F3
    /// model, F5 serial, each as two length digits and ASCII, F7 and the four IP bytes) on connecting, and after each
    /// job a V report (the job's body and the print time as 10 ASCII digits, seconds); E (fault code byte) and the
    /// heartbeat 16 2A 01 02 50 53 53 09 0D when told. Each frame is kept in Received as one line.
    /// </summary>
    public class InkjetCoderDevice
    {
        private static readonly byte[] Head = { 0x16, 0x2A, 0x01, 0x02, 0x50 };
        private TcpClient client;
        private NetworkStream stream;

        public TextWriter Log { get; set; }

        public List<string> Received { get; } = new List<string>();

        public string Brand { get; set; } = "DTM";
        public string Model { get; set; } = "DTM601";
        public string Serial { get; set; } = "SN0001";
        public string Ip { get; set; } = "127.0.0.1";

        public void Connect(string host, int port)
        {
            client = new TcpClient();
            client.Connect(host, port);
            stream = client.GetStream();
            new Thread(Read) { IsBackground = true }.Start();
            SendConfig();
        }

        public void Close()
        {
            client?.Close();
        }

        /// <summary> "config BRAND MODEL SERIAL IP", "fault N" or "heartbeat". </summary>
        public void Feed(string line)
        {
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 5 && parts[0] == "config")
            {
                Brand = parts[1]; Model = parts[2]; Serial = parts[3]; Ip = parts[4];
                SendConfig();
            }
            else if (parts.Length == 2 && parts[0] == "fault")
            {
                Send(Frame('E', new[] { byte.Parse(parts[1]) }));
            }
            else if (parts.Length == 1 && parts[0] == "heartbeat")
            {
                Send(new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50, 0x53, 0x53, 0x09, 0x0D });
            }
        }

        private void SendConfig()
        {
            var body = new List<byte>();
            body.AddRange(Field(0xF1, Brand));
            body.AddRange(Field(0xF3, Model));
            body.AddRange(Field(0xF5, Serial));
            body.Add(0xF7);
            body.AddRange(IPAddress.Parse(Ip).GetAddressBytes());
            Send(Frame('S', body.ToArray()));
        }

        private static IEnumerable<byte> Field(byte mark, string text)
        {
            return new[] { mark, (byte)(text.Length / 10), (byte)(text.Length % 10) }.Concat(Encoding.ASCII.GetBytes(text));
        }

        private static byte[] Frame(char cmd, byte[] body)
        {
            var letterAndBody = new[] { (byte)cmd }.Concat(body).ToList();
            var frame = Head.Concat(letterAndBody).ToList();
            frame.Add((byte)(letterAndBody.Sum(b => b) % 256));
            frame.Add((byte)(frame.Count + 2));
            frame.Add(0x0D);
            return frame.ToArray();
        }

        private void Send(byte[] frame)
        {
            lock (this)
            {
                stream.Write(frame, 0, frame.Length);
            }
        }

        private void Read()
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.AddRange(buffer.Take(n));
                    // A frame ends at the 0D whose preceding byte is the frame's length.
                    while (pending.Count >= 9)
                    {
                        int end = Enumerable.Range(8, pending.Count - 8).FirstOrDefault(i => pending[i] == 0x0D && pending[i - 1] == i + 1);
                        if (end == 0) break;
                        var frame = pending.Take(end + 1).ToArray();
                        pending.RemoveRange(0, end + 1);
                        Take(frame);
                    }
                }
            }
            catch (Exception)
            {
                // link closed
            }
        }

        private void Take(byte[] frame)
        {
            var body = frame.Skip(6).Take(frame.Length - 9).ToArray();
            byte sum = (byte)(frame.Skip(5).Take(frame.Length - 8).Sum(b => b) % 256);
            if (!frame.Take(5).SequenceEqual(Head) || sum != frame[frame.Length - 3])
            {
                Record("bad " + BitConverter.ToString(frame));
                return;
            }
            char cmd = (char)frame[5];
            switch (cmd)
            {
                case 'V':
                    int f1 = Array.IndexOf(body, (byte)0xF1);
                    string waybill = Encoding.ASCII.GetString(body, 4, body[2] * 10 + body[3]);
                    string code = Encoding.ASCII.GetString(body, f1 + 3, body[f1 + 1] * 10 + body[f1 + 2]);
                    Record($"print {waybill} {code}");
                    var seconds = (DateTimeOffset.UtcNow.ToUnixTimeSeconds()).ToString("0000000000");
                    Send(Frame('V', body.Concat(Encoding.ASCII.GetBytes(seconds)).ToArray()));
                    break;
                case 'A':
                    Record("answer taken");
                    break;
                default:
                    Record($"{cmd} {BitConverter.ToString(frame)}");
                    break;
            }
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
