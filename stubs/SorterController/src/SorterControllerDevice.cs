// Stand-in for the one-to-X sorter controllers (智物达 box, 星辰 coarse sorter, roller scale) on a serial line, and the 自研/星节 controllers on the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SorterController
{
    /// <summary>
    /// Reads the 8-byte frames the serial drivers send: set 85 (byte 1: motor bits 0-1, direction bit 6; byte 2
    /// speed; byte 3 pause) and run 8A (byte 1: the motors to run), byte 7 the XOR of bytes 1-6. Each frame is
    /// logged and kept in Commands; a good one is answered with the same 8 bytes (the receipt the drivers log),
    /// a frame whose XOR is wrong is logged as bad and not answered. On the network (Connect) the drivers' frames
    /// are 0A 0B, a command byte (53 settings, 59 run), its data, 0D 0A; each is logged; a swing-arm heartbeat
    /// (0A 0B 00 09 01 03 60 …) is answered with the status frame the driver sends (0A 0B 00 09 03 01 62 …).
    /// As the 星节 controller (Supplier "星节") the frames are 53 and the settings bytes, and run 59 with the channel;
    /// as the 君安 controller (Supplier "君安") each piece read is one command (the configured control command).
    /// </summary>
    public class SorterControllerDevice
    {
        private readonly List<byte> pending = new List<byte>();

        /// <summary> Where frames are logged. </summary>
        public TextWriter Log { get; set; } = Console.Error;

        /// <summary> Every frame received, as its log line, in order. </summary>
        public List<string> Commands { get; } = new List<string>();

        /// <summary> The network controller it is: "星节", "君安", or (null) the 自研 controller and the serial ones. </summary>
        public string Supplier { get; set; }

        /// <summary> Takes bytes from the line; gives the bytes to answer. </summary>
        public byte[] Receive(byte[] data, int count)
        {
            var reply = new List<byte>();
            pending.AddRange(data.Take(count));
            if (Supplier == "君安")
            {
                Record($"command {BitConverter.ToString(pending.ToArray())} \"{Encoding.ASCII.GetString(pending.ToArray())}\"");
                pending.Clear();
            }
            while (Supplier == "星节" && pending.Count > 0)
            {
                if (pending[0] == 0x53)
                {
                    // The settings go out in one write: what came with it is the settings.
                    Record($"settings {BitConverter.ToString(pending.ToArray())}");
                    pending.Clear();
                }
                else if (pending[0] != 0x59)
                {
                    Record("noise " + pending[0].ToString("X2"));
                    pending.RemoveAt(0);
                }
                else if (pending.Count < 2)
                {
                    break;
                }
                else
                {
                    Record($"run 59-{pending[1]:X2} channel {pending[1]}");
                    pending.RemoveRange(0, 2);
                }
            }
            while (pending.Count > 0)
            {
                if (pending[0] == 0x0A && pending.Count > 1 && pending[1] == 0x0B)
                {
                    int end = -1;
                    for (int i = 2; i + 1 < pending.Count; i++) if (pending[i] == 0x0D && pending[i + 1] == 0x0A) { end = i + 2; break; }
                    if (end < 0) break;
                    var net = pending.Take(end).ToArray();
                    pending.RemoveRange(0, end);
                    var text = BitConverter.ToString(net);
                    if (net[2] == 0x53) Record($"settings {text}");
                    else if (net[2] == 0x59) Record($"run {text} channel {net[3]}");
                    else if (net.Length > 6 && net[4] == 0x01 && net[5] == 0x03 && net[6] == 0x60)
                    {
                        Record($"heartbeat {text}");
                        reply.AddRange(new byte[] { 0x0A, 0x0B, 0x00, 0x09, 0x03, 0x01, 0x62, 0x00, 0x00, 0x00, 0x00, 0x0D, 0x0A });
                    }
                    else Record($"frame {text}");
                    continue;
                }
                if (pending[0] == 0x0A && pending.Count == 1)
                {
                    break;
                }
                if (pending[0] != 0x85 && pending[0] != 0x8A)
                {
                    Record("noise " + pending[0].ToString("X2"));
                    pending.RemoveAt(0);
                    continue;
                }
                if (pending.Count < 8)
                {
                    break;
                }
                var frame = pending.Take(8).ToArray();
                pending.RemoveRange(0, 8);
                var hex = BitConverter.ToString(frame);
                byte xor = 0;
                for (int i = 1; i < 7; i++) xor ^= frame[i];
                if (xor != frame[7])
                {
                    Record($"bad {hex} (xor {xor:X2})");
                }
                else if (frame[0] == 0x85)
                {
                    Record($"set {hex} motor {frame[1] & 0x03} {((frame[1] & 0x40) != 0 ? "reverse" : "forward")} speed {frame[2]} pause {frame[3]}");
                    reply.AddRange(frame);
                }
                else
                {
                    Record($"run {hex} motors {frame[1]:X2}");
                    reply.AddRange(frame);
                }
            }
            return reply.ToArray();
        }

        /// <summary> Serves one line until it closes: reads frames from input, writes the answers to output. </summary>
        public void Run(Stream input, Stream output)
        {
            var buffer = new byte[256];
            int n;
            try
            {
                while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var reply = Receive(buffer, n);
                    if (reply.Length > 0)
                    {
                        output.Write(reply, 0, reply.Length);
                        output.Flush();
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            Log?.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + "line closed");
            Log?.Flush();
        }

        /// <summary> Connects to a driver's listener on 127.0.0.1 and serves the link on a background thread until it closes. </summary>
        public TcpClient Connect(int port)
        {
            var client = new TcpClient("127.0.0.1", port);
            var stream = client.GetStream();
            new Thread(() => Run(stream, stream)) { IsBackground = true }.Start();
            return client;
        }

        private void Record(string line)
        {
            lock (Commands)
            {
                Commands.Add(line);
            }
            Log?.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + line);
            Log?.Flush();
        }
    }
}
