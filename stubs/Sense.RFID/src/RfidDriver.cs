// Stand-in for the Sense RFID SDK (vendor DLL, not served): a driver that connects to the reader at ReaderParam's
// address ("host:port", port 47001 when none is given) and pushes the newline-separated tags it sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Sense.RFID
{
    public class ReaderParam
    {
        public ReaderParam(string ip, bool isPower, int power, int clearTime, bool isLog, int readMode, int readCount, int readTimeMax)
        {
            Ip = ip; IsPower = isPower; Power = power; ClearTime = clearTime; IsLog = isLog;
            ReadMode = readMode; ReadCount = readCount; ReadTimeMax = readTimeMax;
        }

        public string Ip { get; }
        public bool IsPower { get; }
        public int Power { get; }
        public int ClearTime { get; }
        public bool IsLog { get; }
        public int ReadMode { get; }
        public int ReadCount { get; }
        public int ReadTimeMax { get; }
    }

    public class PushEventArgs : EventArgs
    {
        public PushEventArgs(List<string> tagList) { TagList = tagList; }
        public List<string> TagList { get; }
    }

    public interface IRfidDriver
    {
        void setReader(ReaderParam param);
        bool Connect();
        void Close();
        event EventHandler<PushEventArgs> OnTagsReported;
    }

    public class RfidDriver : IRfidDriver
    {
        private ReaderParam _param;
        private System.Net.Sockets.TcpClient _client;

        public event EventHandler<PushEventArgs> OnTagsReported;

        public void setReader(ReaderParam param) { _param = param; }

        public bool Connect()
        {
            var parts = (_param?.Ip ?? "").Split(':');
            try
            {
                _client = new System.Net.Sockets.TcpClient();
                _client.Connect(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 47001);
            }
            catch (Exception)
            {
                _client = null;
                return false;
            }
            var client = _client;
            new Thread(() => Read(client)) { IsBackground = true }.Start();
            return true;
        }

        private void Read(System.Net.Sockets.TcpClient client)
        {
            var buffer = new byte[2048];
            var pending = "";
            try
            {
                var stream = client.GetStream();
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending += Encoding.ASCII.GetString(buffer, 0, n);
                    var cut = pending.LastIndexOf('\n');
                    if (cut < 0) continue;
                    var tags = pending.Substring(0, cut).Split('\n').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
                    pending = pending.Substring(cut + 1);
                    if (tags.Count > 0) OnTagsReported?.Invoke(this, new PushEventArgs(tags));
                }
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            _client?.Close();
            _client = null;
        }
    }
}
