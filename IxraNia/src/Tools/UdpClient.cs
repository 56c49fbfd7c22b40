using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tools
{
    /// <summary>
    /// UDP接收：绑定本地ip和端口，收到的每个数据报通过GetValueEvent送出
    /// </summary>
    public class UdpClient
    {
        public delegate void GetValueEventHandler(byte[] data, DateTime time, string ip);

        /// <summary>
        /// 收到数据报，ip为发送方地址
        /// </summary>
        public event GetValueEventHandler GetValueEvent;

        /// <summary>
        /// 绑定并开始接收
        /// </summary>
        public bool Connect(string ip, int port, Socket socket)
        {
            try
            {
                socket.Bind(new IPEndPoint(IPAddress.Parse(ip), port));
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
                return false;
            }
            new Thread(() => ReceiveLoop(socket)) { IsBackground = true }.Start();
            return true;
        }

        private void ReceiveLoop(Socket socket)
        {
            var buffer = new byte[2048];
            try
            {
                while (true)
                {
                    // Reset for each datagram, since ReceiveFrom writes the sender into it.
                    EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    int n = socket.ReceiveFrom(buffer, ref remote);
                    var data = new byte[n];
                    Array.Copy(buffer, data, n);
                    GetValueEvent?.Invoke(data, DateTime.Now, ((IPEndPoint)remote).Address.ToString());
                }
            }
            catch (Exception)
            {
                // socket closed
            }
        }

        /// <summary>
        /// 停止接收并关闭
        /// </summary>
        public void Close(Socket socket)
        {
            // Closing the socket makes the blocked ReceiveFrom throw, which ends the receive
            // thread.
            socket.Close();
        }
    }
}
