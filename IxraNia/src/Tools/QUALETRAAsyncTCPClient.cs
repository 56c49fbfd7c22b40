using System;
using System.Net.Sockets;
using System.Threading;

namespace Tools
{
    /// <summary>
    /// 异步TCP客户端：连接、收发数据，断线后按IsNeedReconnected自动重连
    /// </summary>
    public class QUALETRAAsyncTCPClient
    {
        public delegate void GetValueEventHandler(byte[] data, string ip, uint len);
        public delegate void UpdateNetStateEventHandler(bool state, string ip);
        public delegate void HintEventHandler(string hintInfo, string ip);

        /// <summary>
        /// 收到数据，data为本次收到的字节，len为其长度
        /// </summary>
        public event GetValueEventHandler GetValueEvent;
        /// <summary>
        /// 连接状态变化
        /// </summary>
        public event UpdateNetStateEventHandler UpdateNetStateEvent;
        /// <summary>
        /// 提示信息
        /// </summary>
        public event HintEventHandler HintEvent;

        /// <summary>
        /// 断线后是否重连
        /// </summary>
        public bool IsNeedReconnected { get; set; } = true;

        /// <summary>
        /// Milliseconds to wait after a drop before reconnecting.
        /// </summary>
        private const int ReconnectInterval = 3000;
        private TcpClient tcpClient = null;
        private string m_Ip = "";
        private int m_Port = 0;
        private bool closed = false;
        private readonly object sendLock = new object();

        /// <summary>
        /// 异步连接
        /// </summary>
        /// <param name="isReconnect">是否为断线重连</param>
        public void AsynConnect(string ip, int port, bool isReconnect)
        {
            m_Ip = ip;
            m_Port = port;
            closed = false;
            // Each attempt gets a fresh TcpClient. Callbacks capture their own client, so
            // Disconnected can tell a stale client from the current one.
            var client = new TcpClient();
            tcpClient = client;
            HintEvent?.Invoke((isReconnect ? "reconnect " : "connect ") + ip + ":" + port, ip);
            try
            {
                client.BeginConnect(ip, port, ar => ConnectCallback(client, ar), null);
            }
            catch (Exception ex)
            {
                // A synchronous failure takes the disconnect path on the caller's thread, so this
                // call can block for ReconnectInterval before it retries.
                Disconnected(client, ex.Message);
            }
        }

        private void ConnectCallback(TcpClient client, IAsyncResult ar)
        {
            try
            {
                client.EndConnect(ar);
            }
            catch (Exception ex)
            {
                Disconnected(client, ex.Message);
                return;
            }
            UpdateNetStateEvent?.Invoke(true, m_Ip);
            // Each connection gets its own 64 KB buffer. Every read is copied out at its exact
            // length, so handlers may keep the array while the buffer is reused.
            var buffer = new byte[64 * 1024];
            new Thread(() => ReceiveLoop(client, buffer)) { IsBackground = true }.Start();
        }

        private void ReceiveLoop(TcpClient client, byte[] buffer)
        {
            try
            {
                var stream = client.GetStream();
                int n;
                // A return of 0 means the peer closed the connection. Reads follow TCP, not
                // message boundaries, so one message may span several events or share one.
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var data = new byte[n];
                    Array.Copy(buffer, data, n);
                    GetValueEvent?.Invoke(data, m_Ip, (uint)n);
                }
                Disconnected(client, "connection closed by " + m_Ip);
            }
            catch (Exception ex)
            {
                Disconnected(client, ex.Message);
            }
        }

        private void Disconnected(TcpClient client, string reason)
        {
            // The client is closed first in every case. A stale client, or one dropped after
            // Close(false), stops here without events or a reconnect.
            client.Close();
            if (closed || client != tcpClient) return;
            HintEvent?.Invoke(reason, m_Ip);
            UpdateNetStateEvent?.Invoke(false, m_Ip);
            if (IsNeedReconnected)
            {
                Thread.Sleep(ReconnectInterval);
                // This is checked again after the wait, since Close or a newer connect may have
                // replaced tcpClient in the meantime.
                if (!closed && client == tcpClient) AsynConnect(m_Ip, m_Port, true);
            }
        }

        /// <summary>
        /// 异步发送
        /// </summary>
        public void AsynSend(byte[] data)
        {
            if (data == null) return;
            try
            {
                // After Close, tcpClient is null and the send is skipped without a hint.
                var stream = tcpClient?.GetStream();
                stream?.BeginWrite(data, 0, data.Length, ar =>
                {
                    try { stream.EndWrite(ar); }
                    catch (Exception ex) { HintEvent?.Invoke(ex.Message, m_Ip); }
                }, null);
            }
            catch (Exception ex)
            {
                HintEvent?.Invoke(ex.Message, m_Ip);
            }
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        public bool Send(byte[] data)
        {
            if (data == null) return false;
            try
            {
                // Only Send takes this lock. It keeps concurrent Send calls from interleaving
                // their bytes.
                lock (sendLock)
                {
                    tcpClient.GetStream().Write(data, 0, data.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                HintEvent?.Invoke(ex.Message, m_Ip);
                return false;
            }
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        /// <param name="isReconnect">关闭后是否立即重连</param>
        public void Close(bool isReconnect)
        {
            // closed is set and tcpClient cleared before closing. The Disconnected that the
            // receive thread raises then treats the old client as stale and does not reconnect on
            // its own.
            closed = !isReconnect;
            var client = tcpClient;
            tcpClient = null;
            client?.Close();
            if (client != null) UpdateNetStateEvent?.Invoke(false, m_Ip);
            if (isReconnect) AsynConnect(m_Ip, m_Port, true);
        }
    }
}
