/*
 * Runs a TCP server for swing-arm devices. Init saves the port, registers SwingArmOrder as the
 * order callback on ScanForOutboundGetOffCore, and starts the accept loop asynchronously. Each
 * accepted socket gets a background thread running ReceiveData. The sockets and threads are kept
 * in two dictionaries keyed by remote endpoint text and guarded by clientLock. ReceiveData answers
 * one exact 13-byte request and removes its socket on disconnect. SwingArmOrder sends every order
 * to every socket currently registered.
 */
using common;
using ScanForOutbound_GetOff;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TorviVan
{
    public class SwingArmServer
    {
        static TcpListener _tcpListener = null;
        /// <summary>
        /// Holds only the most recently accepted client; each accept overwrites it.
        /// </summary>
        static TcpClient client = null;
        static readonly Encoding Ascii = Encoding.ASCII;
        static int port = 0;
        public static Dictionary<string, Socket> dic_ClientSocket = new Dictionary<string, Socket>();

        public static Dictionary<string, Thread> dic_ClientThread = new Dictionary<string, Thread>();

        static readonly object clientLock = new object();


        /// <summary>
        /// 初始化摆臂通信服务
        /// </summary>
        public static void Init(int TCPPort)
        {
            port = TCPPort;
            ScanForOutboundGetOffCore.SwingArmOrder = new Action<string, int>(SwingArmOrder);
            // Start blocks forever in its accept loop, so it is invoked asynchronously and Init
            // returns at once.
            new Action(Start).BeginInvoke(null, null);
        }

        static void Start()
        {
            _tcpListener = new TcpListener(IPAddress.Any, port); //实例化tcpListener对象
            _tcpListener.Start(); //监听启动
            LogHelper.SerialPortInfo.LogDebug("服务已启动");
            // The loop has no exit. AcceptTcpClient blocks until the next connection arrives.
            while (true)
            {
                client = _tcpListener.AcceptTcpClient();//获取客户端
                string clientInfo = client.Client.RemoteEndPoint.ToString();
                Thread thread = new Thread(new ParameterizedThreadStart(ReceiveData));
                thread.IsBackground = true;
                // Keys are the remote endpoint text; a repeated endpoint replaces the old entry.
                lock (clientLock)
                {
                    dic_ClientThread[clientInfo] = thread;
                    // Sockets are added under clientLock, which the sending and receiving threads
                    // also take before reading or removing entries.
                    dic_ClientSocket[clientInfo] = client.Client;
                    LogHelper.SerialPortInfo.LogDebug($"第{dic_ClientSocket.Count}个客户端连接: {clientInfo}");
                }
                thread.Start(client.Client);
                // The 200 ms pause means at most about five connections are accepted per second.
                Thread.Sleep(200);
            }
        }


        /// <summary>
        /// 数据接收
        /// </summary>
        /// <param name="sokConnectionparn"></param>
        public static void ReceiveData(object sokConnectionparn)
        {
            Socket sokConnection = sokConnectionparn as Socket;
            if (sokConnection == null) { return; }
            var flag = true;
            byte[] clientData = new byte[1024];
            int receiveNumber = -1;
            string clientName = string.Empty;
            bool isOffline = false;//记录是否客户端下线
            bool isReceiveing = false;
            while (flag)
            {
                try
                {
                    // The buffer is cleared only when the previous pass read data.
                    if (receiveNumber > 0) Array.Clear(clientData, 0, 1024);
                    receiveNumber = -1;
                    clientName = string.Empty;
                    isOffline = false;//记录是否客户端下线
                    isReceiveing = false;

                    try
                    {
                        clientName = sokConnection.RemoteEndPoint.ToString();
                        // 使用Poll方法检查Socket状态
                        if (sokConnection.Poll(100, SelectMode.SelectRead))
                        {
                            try
                            {
                                // Poll waits up to 100 microseconds. When it reports the socket
                                // readable, a Receive that returns 0 means the peer closed the
                                // connection.
                                receiveNumber = sokConnection.Receive(clientData);
                                if (receiveNumber == 0)
                                {
                                    isOffline = true;
                                    LogHelper.SerialPortInfo.LogDebug($"检测到连接正常断开: {clientName}");
                                }
                                else
                                {
                                    isReceiveing = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                isOffline = true;
                                LogHelper.SerialPortInfo.LogDebug($"检测到连接异常断开: {clientName}");
                            }

                            if (isOffline)
                            {
                                flag = false;
                                lock (clientLock)
                                {
                                    Socket current;
                                    // The entry is removed only if it still maps to this socket. A
                                    // newer connection from the same endpoint that replaced the
                                    // entry therefore stays registered.
                                    if (dic_ClientSocket.TryGetValue(clientName, out current) && current == sokConnection)
                                    {
                                        dic_ClientSocket.Remove(clientName);
                                        dic_ClientThread.Remove(clientName);
                                    }
                                    LogHelper.SerialPortInfo.LogDebug("当前在线客户端个数: " + dic_ClientSocket.Count);
                                }
                                sokConnection.Close();
                                sokConnection = null;
                                sokConnection = null;

                                break;
                            }
                        }

                        if (!isReceiveing)
                            receiveNumber = sokConnection.Receive(clientData);

                        if (receiveNumber > 0)
                        {
                            // BitConverter gives uppercase hex pairs joined by hyphens. Only a
                            // packet of exactly these 13 bytes matches the comparison below.
                            string strr = BitConverter.ToString(clientData, 0, receiveNumber);  // byte[] 转 string
                            LogHelper.SerialPortInfo.LogDebug(strr);

                            if (("0A-0B-00-09-01-03-60-00-01-05-00-0D-0A") == strr)
                            {
                                // The reply is built from the received buffer. For the matching
                                // request, bytes 7–10 are 00 01 05 00.
                                sokConnection.Send(HealthAppsy(clientData));
                            }


                            // Logs the received bytes decoded as GB2312 text.
                            LogHelper.SerialPortInfo.LogDebug($"连接{clientName}【收到数据:{Encoding.GetEncoding("gb2312").GetString(clientData.Skip(0).Take(receiveNumber).ToArray())}】");
                        }
                    }
                    catch (Exception er)
                    {
                        // Receive and send errors are logged, and the loop keeps running on the
                        // same socket.
                        LogHelper.SerialPortInfo.LogDebug("接收数据异常: " + er);
                    }

                }
                catch (Exception err)
                {
                    LogHelper.Error("ReceiveData error", err);
                }
            }
        }

        static byte[] HealthAppsy(byte[] obj)
        {
            // The reply keeps the request's header, length 0x09 and trailer. It changes bytes 4–6
            // from 01 03 60 to 03 01 62 and copies bytes 7–10 from the request.
            return new List<byte> { 0x0A, 0x0B, 0x00, 0x09, 0x03, 0x01, 0x62, obj[7], obj[8], obj[9], obj[10], 0x0D, 0x0A }.ToArray();
        }


        /// <summary>
        /// 将分拣结果转发到摆臂
        /// </summary>
        /// <param name="order">当前单号</param>
        /// <param name="portNo">当前道口号</param>
        static void SwingArmOrder(string order, int portNo)
        {
            // Sending runs on a pool task, so the caller of the callback is not blocked by socket
            // writes.
            Task.Run(() =>
            {
                TransOrderToSwingArm(order, portNo);
            });
        }

        static void TransOrderToSwingArm(string order, int portNo)
        {
            List<KeyValuePair<string, Socket>> clients;
            lock (clientLock)
            {
                // A snapshot is taken under the lock. Sends then happen without holding the lock,
                // while receive threads may remove entries in the meantime.
                clients = dic_ClientSocket.ToList();
            }

            // With no clients, the warning is logged and the loop below does nothing.
            if (clients.Count < 1)
            {
                LogHelper.SerialPortInfo.LogDebug("当前无客户端连接！");
            }

            // Each device is sent to separately, so one failing Send does not stop the others.
            foreach (var item in clients)
            {
                try
                {
                    // The frame is rebuilt for every client. An empty order makes Build throw,
                    // which is caught and logged for each client.
                    var sa = SwingArmProtocolService.Build(order, portNo);
                    item.Value.Send(sa);

                    LogHelper.SerialPortInfo.LogDebug($"发送数据成功,当前单号: {order}: 客户端信息：" + item.Key + "，" + BitConverter.ToString(sa));
                }
                catch (Exception ex)
                {

                    LogHelper.SerialPortInfo.LogDebug("发送数据失败,当前单号: " + order + ex.Message);
                }
            }
        }
    }
}
