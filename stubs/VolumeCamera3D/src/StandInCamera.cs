// Stand-in for the 3D line-laser volume camera (047 IxraNia): answers UDP discovery on :8106 to :8105, serves the
// WZIP control channel (get/set of its parameters, time sync) and data channel (volume results the user gives it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VolumeCamera3D
{
    public class StandInCamera
    {
        public const int DiscoveryPort = 8106;
        public const int ReplyPort = 8105;
        public string SoftVersion = "standin-1.0";
        public string AlgVersion = "v_bulky-standin";

        private readonly IPAddress address;
        private Socket udp;
        private TcpListener control, data;
        private readonly List<NetworkStream> dataClients = new List<NetworkStream>();
        private readonly Dictionary<byte, byte[]> values = new Dictionary<byte, byte[]>();
        private DateTime clockSetAt = DateTime.UtcNow;
        private DateTime clockValue = DateTime.UtcNow;
        private volatile bool running;

        public StandInCamera(string ip = "127.0.0.1")
        {
            address = IPAddress.Parse(ip);
            values[0] = new byte[] { 0 };                       // running mode: calibration
            values[1] = BE(1000);                               // exposure
            values[2] = BE(1);                                  // digital gain
            values[3] = BE(0);                                  // analog gain
            values[4] = BE16(0).Concat(BE16(0)).Concat(BE16(1920)).Concat(BE16(1200)).ToArray(); // ROI
            values[5] = new byte[] { 1 };                       // laser closed
            values[6] = BE(3);                                  // trigger mode
            values[7] = BE(100);                                // frame rate
            values[8] = new byte[] { 1 };                       // grabber stopped
            values[9] = new byte[] { 2 };                       // log level
            values[12] = BE(0);                                 // error images off
            values[14] = BE(1);                                 // FPGA version
            values[15] = BE16(0x3F);                            // all six calibrations imported
            values[16] = new byte[] { 0 };                      // uniformly mode
            values[17] = BE16(1).Concat(BE16(2)).ToArray();     // car frame counts
            for (byte b = 18; b <= 22; b++) values[b] = BE(0);
            values[23] = new byte[] { 127, 0, 0, 1 };           // car server ip
            values[24] = BE16(0);                               // car server port
            values[25] = BE16(1);                               // camera id
            values[0x7f] = Encoding.ASCII.GetBytes("STANDIN0001");
        }

        public int ControlPort => ((IPEndPoint)control.LocalEndpoint).Port;
        public int DataPort => ((IPEndPoint)data.LocalEndpoint).Port;

        /// <summary>Current value of a parameter as the control channel reports it (body without status byte).</summary>
        public byte[] Value(byte getCmd) { lock (values) return values[getCmd]; }

        public void Start()
        {
            running = true;
            control = new TcpListener(address, 0);
            data = new TcpListener(address, 0);
            control.Start();
            data.Start();
            udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            udp.Bind(new IPEndPoint(IPAddress.Any, DiscoveryPort));
            Run(Discovery);
            Run(() => Accept(control, s => Run(() => Control(s))));
            Run(() => Accept(data, s => { lock (dataClients) dataClients.Add(s); }));
        }

        public void Stop()
        {
            running = false;
            udp?.Close();
            control?.Stop();
            data?.Stop();
            lock (dataClients) { foreach (var s in dataClients) s.Close(); dataClients.Clear(); }
        }

        /// <summary>Sends one measured parcel (millimetres) on the data channel to every connected client.</summary>
        public int SendVolume(float length, float width, float height)
        {
            var now = DateTime.UtcNow;
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write((byte)0); w.Write((byte)0);                 // result type 0 (measurement), reserved
            Stamp(w, now);
            float volume = length * width * height;
            w.Write(length); w.Write(width); w.Write(height); w.Write(volume); w.Write(volume);
            for (int i = 0; i < 24; i++) w.Write(0f);           // box vertices
            w.Write(0); w.Write(1); w.Write(0);                 // cloudNum, boxpicNum, boxLoseframe
            w.Write(0.0); w.Write(0.0);                         // boxAngle, boxExtend
            w.Write(0); w.Write(1); w.Write(0); w.Write(0);     // boxVoluMethod, ResFlag, flag_boxre, padding
            Stamp(w, now.AddMilliseconds(-100));                // touch time
            Stamp(w, now);                                      // leave time
            w.Write(0f); w.Write(0f);                           // distances to belt edges
            var frame = Frame(1, body.ToArray());
            int sent = 0;
            lock (dataClients)
            {
                foreach (var s in dataClients.ToArray())
                {
                    try { s.Write(frame, 0, frame.Length); sent++; }
                    catch (IOException) { dataClients.Remove(s); }
                }
            }
            return sent;
        }

        private void Discovery()
        {
            var buf = new byte[1024];
            while (running)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try { n = udp.ReceiveFrom(buf, ref from); } catch (Exception) { return; }
                if (Encoding.ASCII.GetString(buf, 0, n) != "CMD_DISCOVERY") continue;
                var r = new MemoryStream();
                r.Write(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 0, 0 }, 0, 10);
                r.Write(new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 }, 0, 6);   // MAC
                r.Write(address.GetAddressBytes(), 0, 4);
                r.Write(new byte[] { 255, 0, 0, 0 }, 0, 4);                          // mask
                r.Write(address.GetAddressBytes(), 0, 4);                            // gateway
                r.Write(BE16(DataPort), 0, 2);
                r.Write(BE16(ControlPort), 0, 2);
                foreach (var v in new[] { SoftVersion, AlgVersion })
                {
                    var b = Encoding.ASCII.GetBytes(v);
                    r.Write(BE16(b.Length), 0, 2);
                    r.Write(b, 0, b.Length);
                }
                var reply = r.ToArray();
                udp.SendTo(reply, new IPEndPoint(((IPEndPoint)from).Address, ReplyPort));
            }
        }

        private void Accept(TcpListener listener, Action<NetworkStream> onClient)
        {
            while (running)
            {
                try { onClient(listener.AcceptTcpClient().GetStream()); } catch (Exception) { return; }
            }
        }

        private void Control(NetworkStream s)
        {
            var head = new byte[12];
            try
            {
                while (running && ReadFull(s, head, 12))
                {
                    if (Encoding.ASCII.GetString(head, 0, 4) != "WZIP") return;
                    int len = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(head, 4));
                    var body = new byte[len];
                    if (!ReadFull(s, body, len)) return;
                    var reply = Answer(head[8], body);
                    if (reply != null) lock (s) s.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception) { }
        }

        /// <summary>A get returns status 0 and the value; a set stores the value and echoes it.</summary>
        private byte[] Answer(byte cmd, byte[] body)
        {
            lock (values)
            {
                if (cmd == 0x0b)                                 // camera clock
                {
                    var t = new MemoryStream();
                    Stamp(new BinaryWriter(t), clockValue + (DateTime.UtcNow - clockSetAt));
                    return Frame(cmd, new byte[] { 0 }.Concat(t.ToArray()).ToArray());
                }
                if (cmd == 0x0d)                                 // calibration file: none kept here
                    return Frame(cmd, new byte[] { 9, body.Length > 0 ? body[0] : (byte)0 });
                if (cmd < 0x80)
                    return values.TryGetValue(cmd, out var v) ? Frame(cmd, new byte[] { 0 }.Concat(v).ToArray()) : Frame(cmd, new byte[] { 1 });
                if (cmd == 0x8d && body.Length >= 16)            // time from the PC
                {
                    clockValue = new DateTime(1970, 1, 1).AddSeconds(BitConverter.ToInt64(body, 0)).AddTicks(BitConverter.ToInt64(body, 8) / 100);
                    clockSetAt = DateTime.UtcNow;
                    return null;
                }
                if (cmd == 0x8e)                                 // upgrade / reboot
                    return Frame(cmd, new byte[] { body.Length > 0 ? body[0] : (byte)0, 8 });
                int get = cmd <= 0x88 || (cmd >= 0x90 && cmd <= 0x99) ? cmd - 0x80 : cmd == 0x8b ? 9 : cmd == 0x8f ? 12 : cmd == 0xfe ? 0x7f : -1;
                if (get >= 0) values[(byte)get] = body;
                return Frame(cmd, new byte[] { 0 }.Concat(body).ToArray());
            }
        }

        private static byte[] Frame(byte cmd, byte[] body)
        {
            var f = new byte[12 + body.Length];
            Encoding.ASCII.GetBytes("WZIP").CopyTo(f, 0);
            BE(body.Length).CopyTo(f, 4);
            f[8] = cmd;
            body.CopyTo(f, 12);
            return f;
        }

        private static void Stamp(BinaryWriter w, DateTime utc)
        {
            var span = utc - new DateTime(1970, 1, 1);
            long s = (long)span.TotalSeconds;
            w.Write(s);
            w.Write((span.Ticks - s * TimeSpan.TicksPerSecond) * 100);
        }

        private static bool ReadFull(NetworkStream s, byte[] buf, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = s.Read(buf, got, count - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        private static byte[] BE(int v) => BitConverter.GetBytes(IPAddress.HostToNetworkOrder(v));
        private static byte[] BE16(int v) => BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)v));
        private static void Run(ThreadStart f) => new Thread(f) { IsBackground = true }.Start();
    }
}
