using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using WifiJet;
using Xunit;

namespace Norrarel.Tests
{
    public class WifiJetTests
    {
        // Kept open to the end of the run: once the coder's side closes, the helper's read loop spins.
        private static TcpClient coder;

        private static byte[] Read(NetworkStream stream)
        {
            var buffer = new byte[256];
            int n = stream.Read(buffer, 0, buffer.Length);
            var bytes = new byte[n];
            Array.Copy(buffer, bytes, n);
            return bytes;
        }

        // The coder connects to the station's TCP server: it is put in print mode, gets the
        // sorting code framed with the real waybill, and its answers reach ReceiveData.
        [Fact]
        public void CoderConnectsGetsPrintModeAndSortingCode()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var received = new BlockingCollection<byte[]>();
            var logged = new BlockingCollection<byte[]>();
            WifiJetTcpHelper.ReceiveData = bytes => received.Add(bytes);
            // 071's coder service listens on the log events; the answers go on from there to the upload service (072).
            WifiJetTcpHelper.ReceiveDataLog += logged.Add;
            WifiJetTcpHelper.Init(port);
            // The server starts listening on a pool thread: try until it does (a fresh client each time).
            for (int i = 0; coder == null; i++)
            {
                var client = new TcpClient();
                try { client.Connect(IPAddress.Loopback, port); coder = client; }
                catch (SocketException) when (i < 600) { client.Close(); System.Threading.Thread.Sleep(100); }
            }
            var stream = coder.GetStream();
            stream.ReadTimeout = 5000;

            Assert.Equal(new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50, 0x50, 0x50, 0x09, 0x0D }, Read(stream));

            string sent = null;
            Action<string, string> onSend = (code, pcode) => sent = code + "/" + pcode;
            WifiJetTcpHelper.SendCode += onSend;
            WifiJetTcpHelper.SendText(1, "YT8800123456", "123");
            WifiJetTcpHelper.SendCode -= onSend;
            var frame = Read(stream);
            Assert.Equal((byte)'V', frame[5]);
            Assert.Contains("YT8800123456", Encoding.ASCII.GetString(frame));
            Assert.Equal(0x0D, frame[frame.Length - 1]);
            Assert.Equal("YT8800123456/123", sent);

            var answer = new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50, 0x53, 0x53, 0x09, 0x0D };
            stream.Write(answer, 0, answer.Length);
            Assert.True(received.TryTake(out var got, 5000));
            Assert.Equal(answer, got);
            Assert.True(logged.TryTake(out var gotLogged, 5000));
            Assert.Equal(answer, gotLogged);
        }
    }
}
