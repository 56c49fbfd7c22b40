/*
 * Runs a TCP server that pushes a configured command to every connected client whenever a scanner
 * route reports an order, and reports connection state to a status control. Init must be called
 * first: it keeps the config, points four PassOrder hooks at this class, starts a one-second
 * status timer and runs the accept loop off the calling thread. Each accepted client gets a
 * background thread that reads and logs its data and removes the client from the shared socket and
 * thread dictionaries when it disconnects. The accept loop, the receive threads and the sender
 * share those dictionaries, and every access to them in this class takes clientLock.
 */
using common;
using PostSharp.Patterns.Diagnostics;
using ScanForAcceptPacket;
using ScanForAcceptPacketGetOn;
using ScanForOutbound_GetOff;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace TorviVan
{
    /// <summary>
    /// 君安服务端实现
    /// </summary>
    [Trace]
    public class ZalraDorServices
    {
        /// <summary>
        /// TCP服务端监听
        /// </summary>
        private static TcpListener _tcpListener;
        /// <summary>
        /// TCP客户端连接
        /// </summary>
        private static TcpClient client = null;
        private static readonly Encoding Ascii = Encoding.ASCII;

        /// <summary>
        /// 配置文件
        /// </summary>
        private static AlteFen.FsConfig? _fsConfig = null;
        /// <summary>
        /// Status sink set from outside; while it is null, every status update in this class is
        /// skipped through the null-conditional calls.
        /// </summary>
        public static LannoZo.DeviceItemsCore DrivderStatusControl
        {
            get => _driverStatusControl;
            set => _driverStatusControl = value;
        }
        private static LannoZo.DeviceItemsCore? _driverStatusControl = null;
        /// <summary>
        /// Held in a static field so the timer object stays referenced for as long as it runs.
        /// </summary>
        private static Timer timer;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="config">配置文件</param>
        public static void Init(AlteFen.FsConfig config)
        {
            // Init runs only once: a second listener on the port fails, and the accept loop would
            // then go on with that listener, which never started.
            if (_fsConfig != null) return;
            // Setting the config here is what makes the guard above reject any later call, and
            // Start reads ServerPort from it.
            _fsConfig = config;
            // All four hooks route to the same handler, so an order reported by any of these
            // scanner routes triggers the same command send.
            ScanForOutboundGetOffCore.PassOrder = PassOrder;
            C_ScanForAcceptPacketGetOn.PassOrder = PassOrder;
            ScanForAcceptPacketCore.PassOrder = PassOrder;
            LannoZo.ZalradorServiceCore.PassOrder = PassOrder;

            // 启动定时器定期检查连接状态
            timer = new Timer();
            // Interval is in milliseconds, so status is refreshed once per second.
            timer.Interval = 1000; // 每秒检查一次
            timer.Tick += new EventHandler(Timer_Tick);
            // A Windows Forms timer ticks on the thread that starts it: the caller's (a screen's window thread).
            timer.Start();
            // The accept loop blocks forever, so it runs on a delegate's asynchronous call rather
            // than on the caller's thread.
            var start = new Action(Start).BeginInvoke(null, null);

        }
        // 定时器事件处理：定期检查连接状态
        private static void Timer_Tick(object? sender, EventArgs e)
        {
            try
            {
                // Only the most recently accepted client is checked; a null client or one whose
                // last operation left it disconnected is reported as down.
                if (client?.Client.Connected != true)
                {
                    DrivderStatusControl?.AddOrUpdateDriver("君安TCP", false);
                    return;
                }
                // Poll's timeout is in microseconds; with SelectWrite a true result means the
                // socket is writable, and that result becomes the reported status.
                bool? isDisConnected = client?.Client?.Poll(100, SelectMode.SelectWrite);
                DrivderStatusControl?.AddOrUpdateDriver("君安TCP", isDisConnected == true); // 更新驱动状态控件
            }
            catch (Exception ex)
            {
                // A socket closed under the timer can throw here; the status is then forced to
                // down instead of letting the exception leave the timer tick.
                DrivderStatusControl?.AddOrUpdateDriver("君安TCP", false); // 更新驱动状态控件
                LogHelper.Error("君安TcpClient Poll异常，类名【ZalraDorServices】，异常详情: ", ex);
            }


        }
        /// <summary>
        /// 下发单号
        /// </summary>
        /// <param name="code">单号</param>
        /// <param name="weight">称重</param>
        private static void PassOrder(string code, double weight)
        {
            LogHelper.SerialPortInfo.LogDebug("开始发送单号至plc，单号:" + code);
            // Only the code reaches the log lines; the bytes sent are the configured command, not
            // the code.
            PlayZalraDorWeightRuning(code);
        }
        /// <summary>
        /// 开始服务端
        /// </summary>
        private static void Start()
        {
            // IPAddress.Any listens on every local interface.
            _tcpListener = new TcpListener(IPAddress.Any, _fsConfig.ServerPort);
            _tcpListener.Start();
            LogHelper.SerialPortInfo.LogDebug("服务已启动");
            while (true)
            {
                client = _tcpListener.AcceptTcpClient();
                // Endpoint text is "address:port", so two connections from one host normally get
                // distinct keys.
                string? clientIp = client.Client.RemoteEndPoint.ToString();
                Thread thread = new(new ParameterizedThreadStart(ReceiveData))
                {
                    IsBackground = true
                };
                // Keys are the remote endpoint text; a repeated endpoint replaces the old entry.
                lock (clientLock)
                {
                    dic_ClientThread[clientIp] = thread;
                    dic_ClientSocket[clientIp] = client.Client;
                    LogHelper.SerialPortInfo.LogDebug($"第{dic_ClientSocket.Count}个客户端连接：{clientIp}");
                }
                thread.Start(client.Client);
                // Successive connections are accepted at least 200 ms apart.
                Thread.Sleep(200);
            }

        }

        /// <summary>
        /// 连接存储器，存储连接客户端的IP地址和socket
        /// </summary>
        public static Dictionary<string, Socket> dic_ClientSocket = new();
        /// <summary>
        /// 连接存储器，存储连接客户端的IP地址和Thread
        /// </summary>
        public static Dictionary<string, Thread> dic_ClientThread = new();

        static readonly object clientLock = new object();

        /// <summary>
        /// 数据接收
        /// </summary>
        /// <param name="sokConnectionparn"></param>
        public static void ReceiveData(object sokConnectionparn)
        {
            // Any argument that is not a Socket ends the thread at once.
            if ((sokConnectionparn as Socket) is not Socket client)
            {
                return;
            }
            bool isSocketConnected = true;
            byte[] recMsg = new byte[1024];
            int receiveNumber = -1;
            string clientIp = string.Empty;
            bool isDisConnected = false;
            var connectedStatus = false;
            while (isSocketConnected)
            {
                try
                {

                    // The buffer is only cleared after a read that returned data, so a read with
                    // no data does not trigger a clear.
                    if (receiveNumber > 0)
                    {
                        Array.Clear(recMsg, 0, 1024);
                    }
                    receiveNumber = -1;
                    clientIp = string.Empty;
                    isDisConnected = false;
                    connectedStatus = false;

                    try
                    {
                        clientIp = client.RemoteEndPoint.ToString();

                        // 使用poll检测连接状态
                        if (client.Poll(100, SelectMode.SelectRead))
                        {
                            try
                            {
                                // Poll with SelectRead is true when data is waiting or the peer
                                // has closed; a read of 0 bytes then means the peer shut down
                                // cleanly.
                                receiveNumber = client.Receive(recMsg);
                                if (receiveNumber == 0)
                                {
                                    isDisConnected = true;
                                    LogHelper.SerialPortInfo.LogDebug("检测到连接正常断开: " + clientIp);
                                }
                                else
                                {
                                    connectedStatus = true;
                                }
                            }
                            catch (Exception)
                            {
                                isDisConnected = true;
                                LogHelper.SerialPortInfo.LogDebug("检测到连接异常断开: " + clientIp);
                            }

                            if (isDisConnected)
                            {
                                // 如果连接已断开，则退出接收线程
                                isSocketConnected = false;
                                lock (clientLock)
                                {
                                    // The entry is removed only if it still holds this socket; a
                                    // newer connection stored under the same key is left in place.
                                    if (dic_ClientSocket.TryGetValue(clientIp, out Socket current) && current == client)
                                    {
                                        dic_ClientSocket.Remove(clientIp);
                                        dic_ClientThread.Remove(clientIp);
                                    }
                                    LogHelper.SerialPortInfo.LogDebug("当前在线客户端个数: " + dic_ClientSocket.Count);
                                }
                                // The entries are removed before the close, so a sender taking a
                                // new snapshot no longer sees this socket.
                                client.Close(); // 手动关闭不能少
                                client = null;
                                break;
                            }
                        }

                        // 如果连接正常，则尝试接收数据
                        if (!connectedStatus)
                        {
                            // When the poll saw nothing, this read blocks until data arrives or
                            // the connection fails.
                            receiveNumber = client.Receive(recMsg);
                        }

                        if (receiveNumber > 0)
                        {
                            // Only the bytes actually received are decoded, as GB2312, so leftover
                            // buffer content never reaches the log.
                            LogHelper.SerialPortInfo.LogDebug("连接: " + clientIp + "【收到数据:" + Encoding.GetEncoding("gb2312").GetString(recMsg.Skip(0).Take(receiveNumber).ToArray()) + "】");
                        }
                        if (receiveNumber == 0)
                        {
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed read is logged and the loop keeps running; only the disconnect
                        // branch above ends the thread.
                        LogHelper.SerialPortInfo.LogDebug("接收数据异常：" + ex);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.SerialPortInfo.LogDebug("服务端数据接受异常，函数名【】，异常详情: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// 下发单号
        /// </summary>
        /// <param name="code">单号</param>
        private static void PlayZalraDorWeightRuning(string code)
        {
            List<KeyValuePair<string, Socket>> clients;
            lock (clientLock)
            {
                // Copying the pairs under the lock lets the sends run outside it, so a slow Send
                // does not block connects or disconnects.
                clients = dic_ClientSocket.ToList();
            }
            if (clients.Count < 1)
            {
                LogHelper.SerialPortInfo.LogDebug($"当前无客户端连接！");
            }
            // Each client is sent to separately, so one failing Send does not stop the others.
            foreach (var kvp in clients)
            {
                try
                {
                    // Each character of the configured command is cast to one byte, keeping its
                    // low 8 bits; for example "AB" is sent as 0x41 0x42.
                    kvp.Value.Send(_fsConfig.ZalraDorControlCmd.Select(f => (byte)f).ToArray());
                    LogHelper.SerialPortInfo.LogDebug($"发送数据成功,当前单号: {code}； 客户端信息: {kvp.Key}");
                }
                catch (Exception ex)
                {
                    LogHelper.SerialPortInfo.LogDebug($"发送数据失败,当前单号: {code} 异常详情: {ex.Message}");
                }
            }
        }



    }
}
