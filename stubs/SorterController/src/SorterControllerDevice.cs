// Stand-in for the one-to-X sorter controllers (智物达 box, 星辰 coarse sorter, roller scale) on a serial line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SorterController
{
    /// <summary>
    /// Reads the 8-byte frames the serial drivers send: set 85 (byte 1: motor bits 0-1, direction bit 6; byte 2
    /// speed; byte 3 pause) and run 8A (byte 1: the motors to run), byte 7 the XOR of bytes 1-6. Each frame is
    /// logged and kept in Commands; a good one is answered with the same 8 bytes (the receipt the drivers log),
    /// a frame whose XOR is wrong is logged as bad and not answered.
    /// </summary>
    public class SorterControllerDevice
    {
        private readonly List<byte> pending = new List<byte>();

        /// <summary> Where frames are logged. </summary>
        public TextWriter Log { get; set; } = Console.Error;

        /// <summary> Every frame received, as its log line, in order. </summary>
        public List<string> Commands { get; } = new List<string>();

        /// <summary> Takes bytes from the line; gives the bytes to answer. </summary>
        public byte[] Receive(byte[] data, int count)
        {
            var reply = new List<byte>();
            pending.AddRange(data.Take(count));
            while (pending.Count > 0)
            {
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
            catch (IOException)
            {
            }
            Log?.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + "line closed");
            Log?.Flush();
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
