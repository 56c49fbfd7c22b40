/*
 * Wraps one TCP client connection. Connect opens a socket to the host and port held in an IpPort
 * and starts a background thread that reads ASCII text and passes each chunk to ReceiveData, while
 * Send writes objects as JSON. When a read fails or the peer closes, that thread closes the
 * socket, raises OnDisconnect and retries Connect once a second. The retries continue until a
 * connection succeeds or Dispose clears isRuning. The volatile isRuning flag is the stop signal
 * shared by Dispose, the receive loop and Reconnect.
 */
using Newtonsoft.Json;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DalreNo.TcpClient
{
    public class MyTcpSocket : IDisposable
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
        private Socket clientSocket;
        private IpPort ipPort;
        public Action<string> ReceiveData;
        public Action OnDisconnect;
        private Thread thReceiveData;
        private const int _data_len = 2048;
        /// <summary>
        /// Cleared only by Dispose; while it is true the receive loop keeps reading and Reconnect
        /// keeps retrying.
        /// </summary>
        private volatile bool isRuning;

        /// <summary>
        /// 设置标题,仅仅为了日志记录时区分
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 是否启动断链自动重连
        /// </summary>
        public bool ReConnect { get; set; }

        /// <summary>
        /// ASCII works in both directions: characters outside it are sent as '?', and received
        /// bytes above 0x7F decode as '?'.
        /// </summary>
        Encoding encoding = Encoding.ASCII;

        public MyTcpSocket(IpPort ipPort)
        {
            this.ipPort = ipPort;
        }

        /// <summary>
        /// return the bytes of the sent data
        /// </summary>
        /// <returns></returns>
        public int Send(object val)
        {
            // Any failure is logged and reported as 0 bytes sent, including a call made before
            // Connect has created a socket.
            try
            {
                // No delimiter is appended, so nothing on the wire marks where one serialized
                // object ends.
                string json = JsonConvert.SerializeObject(val);
                return clientSocket.Send(encoding.GetBytes(json));
            }
            catch (Exception sockEx)
            {
                LogHelper.Error("socket send error", sockEx);
                return 0;
            }
        }

        public bool Connect()
        {
            try
            {
                this.clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // int.Parse throws on a non-numeric Port; that lands in the catch below and the
                // call returns false.
                clientSocket.Connect(ipPort.Ip, int.Parse(ipPort.Port));
                isRuning = true;
                thReceiveData = new Thread(ClientReceiveData)
                {
                    IsBackground = true
                };
                thReceiveData.Start(ipPort);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(Title + " socket init error", ex);
                // Raised on every failed attempt, so while the host is unreachable Reconnect's
                // loop fires it about once a second.
                OnDisconnect?.Invoke();
                return false;
            }
        }


        private void ClientReceiveData(object sokConnectionparn)
        {
            try
            {
                byte[] dataBuffer = new byte[_data_len];
                while (isRuning)
                {
                    try
                    {
                        Array.Clear(dataBuffer, 0, _data_len);
                        // Blocks until data arrives. Each ReceiveData callback gets exactly what
                        // this one read returned, which may be part of a message or several
                        // messages at once.
                        int length = clientSocket.Receive(dataBuffer);
                        if (length <= 0)
                        {
                            Thread.Sleep(100);
                            CloseSocket();
                            OnDisconnect?.Invoke();
                            // Blocks this thread until a new connection starts its own receive
                            // thread or isRuning is cleared; either way this thread then exits
                            // through the break.
                            this.Reconnect();
                            break;//断开连接
                        }


                        OnReceiveData(encoding.GetString(dataBuffer, 0, length));
                    }
                    catch (Exception ex)
                    {
                        // Dispose closing the socket also lands here; with isRuning already false,
                        // Reconnect returns at once and the loop ends.
                        _logger.Error(ex, "tcp " + Title + " client while loop read stream error");
                        CloseSocket();
                        OnDisconnect?.Invoke();
                        this.Reconnect();
                        break;
                    }
                }
                _logger.Info(Title + "客户端收数据线程结束");
            }
            catch (Exception exTh)
            {
                OnDisconnect?.Invoke();
                _logger.Error(exTh, Title + " ClientReceiveData");
            }
        }

        public bool Reconnect()
        {
            while (isRuning)
            {
                if (Connect())
                {
                    return true;
                }
                Thread.Sleep(1000);//睡眠一秒重连
            }
            return false;

        }

        protected virtual void OnReceiveData(string str)
        {
            if (ReceiveData != null) ReceiveData(str);
        }

        /// <summary>
        /// Scans back from the last byte over trailing zero bytes and keeps any zeros inside the
        /// data. Example: {0x41,0x42,0x00,0x00} stops at index 1 and yields a 2-byte copy; an
        /// all-zero buffer leaves bufferSize at -1 and gives an empty array.
        /// </summary>
        public static byte[] TrimBuffer(byte[] buffer)
        {
            int bufferSize = buffer.Length - 1;

            while (bufferSize >= 0 && buffer[bufferSize] == 0x00)
            {
                bufferSize--;
            }

            byte[] temp = new byte[bufferSize + 1];
            Array.Copy(buffer, temp, bufferSize + 1);

            return temp;
        }

        public void Dispose()
        {
            _logger.Info("开始释放链接");
            // Cleared first so the receive loop and Reconnect stop rather than reopening the
            // connection that is about to close.
            this.isRuning = false;
            _logger.Info("关闭重试");
            // Closing the socket unblocks the pending Receive, which lets the Join below return.
            this.CloseSocket();
            _logger.Info("关闭链接，放弃网络流");
            thReceiveData?.Join();
            _logger.Info("关闭读取线程");
            clientSocket?.Dispose();
            clientSocket = null;
            _logger.Info("断开链接");
        }

        public void CloseSocket()
        {
            try
            {
                // Shutdown and Close each have their own catch, so a failing Shutdown still lets
                // Close run.
                this.clientSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception sdex)
            {
                _logger.Error(sdex.ToString());
            }
            _logger.Info("Shutdown complete");


            try
            {
                this.clientSocket.Close();
            }
            catch (Exception cex)
            {
                _logger.Error(cex.ToString());
            }
        }
    }

    public class IpPort
    {
        public string Ip { get; set; }
        public string Port { get; set; }
    }

}
