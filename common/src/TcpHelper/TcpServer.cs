using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace common.TcpHelper
{
    /// <summary>
    /// A TCP server for a device that connects to the station: each client accepted is handed to
    /// onConnect, and every read from it to onReceive (the bytes read and Environment.TickCount).
    /// </summary>
    public class TcpServer
    {
        private readonly TcpListener listener;
        private readonly Action<Socket> onConnect;
        private readonly Action<byte[], int> onReceive;

        public TcpServer(int port, Action<Socket> onConnect, Action<byte[], int> onReceive)
        {
            listener = new TcpListener(IPAddress.Any, port);
            this.onConnect = onConnect;
            this.onReceive = onReceive;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                var socket = listener.AcceptSocket();
                onConnect?.Invoke(socket);
                new Thread(() => Read(socket)) { IsBackground = true }.Start();
            }
        }

        private void Read(Socket socket)
        {
            var buffer = new byte[4096];
            try
            {
                int n;
                while ((n = socket.Receive(buffer)) > 0)
                {
                    var data = new byte[n];
                    Array.Copy(buffer, data, n);
                    onReceive?.Invoke(data, Environment.TickCount);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("TcpServer read", ex);
            }
        }
    }
}
