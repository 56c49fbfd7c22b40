/*
 * Runs a TCP server that sorting devices connect to. It sends each new client a setting packet and
 * broadcasts a run packet naming a channel whenever a voice-layer floor event matches a configured
 * floor. Init stores the config, hooks the floor callback and a one-second status timer, then
 * Start opens the listener and runs the accept loop asynchronously. Each accepted socket gets its
 * own background receive thread, which only logs incoming data and removes the socket from the
 * shared dictionaries when it disconnects. Those dictionaries are keyed by remote endpoint text,
 * guarded by _clientLock, and read by Send.
 */
using common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlteFen;
using LannoZo;

namespace NorvoVel
{
    /// <summary>
    /// 一分几协议/条码转换格口
    /// </summary>
    public class Drivers
    {
        /// <summary>
        /// Holds only the most recently accepted connection; the timer's status display reflects
        /// this one socket, not every client.
        /// </summary>
        static TcpClient client = null;
        static bool isFirst = false;
        private static readonly Encoding Ascii = Encoding.ASCII;
        private static FsConfig _fsConfig = null;
        /// <summary>
        /// 是否是俊安大件机设备线程
        /// </summary>
        static bool isZalraDorDevice = false;//是否为俊安大旋转机
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread whose message loop started it, so the
        /// status update runs there rather than on a socket thread.
        /// </summary>
        static System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// 举升机工作回调
        /// </summary>
        public static PlayZalraDorWeightRun PlayZalraDorWeightRun;
        /// <summary>
        /// 是否信息
        /// </summary>
        private static bool HasInit { get { return _fsConfig != null; } }
        /// <summary>
        /// 用于显示设备状态
        /// </summary>
        public static DeviceItemsCore DrivderStatusControl { get; set; }
        /// <summary>
        /// 【监听线程】所有客户端套接字
        /// </summary>
        public static Dictionary<string, System.Net.Sockets.Socket> dic_ClientSocket = new Dictionary<string, System.Net.Sockets.Socket>();
        /// <summary>
        /// 【监听线程】线程
        /// </summary>
        public static Dictionary<string, Thread> dic_ClientThread = new Dictionary<string, Thread>();
        /// <summary>
        /// 【监听线程】服务端监听套接字
        /// </summary>
        private static TcpListener _tcpListener;
        /// <summary>
        /// Guards both client dictionaries, which are written by Listener and ReceiveData and read
        /// by Send on different threads.
        /// </summary>
        private static readonly object _clientLock = new object();
        //设备初始化函数 入口函数
        [AutoCatch]
        public static void Init(FsConfig fsConfig)
        {
            // HasInit turns true only once _fsConfig is assigned below, so a second call neither
            // adds another Tick handler nor tries to bind the port again.
            if (HasInit) return;
            timer.Interval = 1000;
            timer.Tick += Timer_Tick;
            _fsConfig = fsConfig;
            //开始连接Tcp
            VoiceLayerHelper.PlaySoundFloorEnd = PlaySoundFloorEnd;
            Start();
        }
        /// <summary>
        /// 注册配置保存事件
        /// </summary>
        public static void EventInit()
        {
            Setting124UC.OnSave += Setting124UC_OnSave;
        }
        /// <summary>
        /// 保存配置时写入默认设置项
        /// </summary>
        private static void Setting124UC_OnSave(FsConfig config)
        {
            // Every save replaces GardaLiaSettingItems with these three fixed entries, whatever
            // the config held; the first entry has no delay and the other two have 50.
            config.GardaLiaSettingItems = new GardaLiaSettingItem[]
            {
                new GardaLiaSettingItem { DelayTime = 0, OperationTime = 50, RunningSpeed = 50 },
                new GardaLiaSettingItem { DelayTime = 50, OperationTime = 50, RunningSpeed = 50 },
                new GardaLiaSettingItem { DelayTime = 50, OperationTime = 50, RunningSpeed = 50 }
            };
        }
        /// <summary>
        /// 在设备状态显示区添加或修改 Tcp客户端连接状态
        /// </summary>
        private static void RefreshState()
        {
            DrivderStatusControl?.AddOrUpdateDriver("快递一分几Tcp", client.Connected);
        }
        [AutoCatch]
        private static void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // With no client yet, the null-conditional yields null, which is not true, so the
                // status shows disconnected.
                if (client?.Client.Connected != true)
                {
                    DrivderStatusControl?.AddOrUpdateDriver("快递一分几Tcp", false);
                    return;
                }
                // Poll with SelectWrite and a 100-microsecond wait reports whether the socket can
                // take a send right now; a null result counts as not connected.
                bool? isSendServerHeart = client?.Client?.Poll(100, System.Net.Sockets.SelectMode.SelectWrite);
                DrivderStatusControl?.AddOrUpdateDriver("快递一分几Tcp", isSendServerHeart == true);
            }
            catch (Exception ex)
            {
                DrivderStatusControl?.AddOrUpdateDriver("快递一分几Tcp", false);
                LogHelper.Error($"{_fsConfig.SupplierType}{_fsConfig.EquipmentType} 设备状态显示异常，异常详情:", ex);
            }
        }
        //开始连接Tcp
        [AutoCatch]
        private static void Start()
        {
            try
            {
                //创建一个监听实例，各参数含义分别是：监听的端口号、本机提供的IP
                _tcpListener = new TcpListener(IPAddress.Any, _fsConfig.ServerPort);
                isFirst = true;
                // 开始监听【注意：必须先实例化，否则如果Start发生了异常，其他的关闭操作看不到_tcpListener实例，一直显示无效的实例】
                _tcpListener.Start();
                timer.Start();
                LogHelper.SerialPortInfo.LogDebug($"服务已启动");
            }
            catch (SocketException ex)
            {
                // Only a port-in-use error is shown to the user and logged; other SocketException
                // codes are caught without a message, and the accept loop below starts either way.
                if (ex.SocketErrorCode == SocketError.AddressAlreadyInUse)//端口被占用异常
                {
                    var msgButxi = $"本地端口：{_fsConfig.ServerPort}被占用无法启动监听";
                    MessageBox.Show(msgButxi);
                    LogHelper.SerialPortInfo.LogDebug($"{msgButxi}{ex}");
                }
            }
            //开始接受客户端连接
            new Action(Listener).BeginInvoke(null, null);
        }
        /// <summary>
        /// 监听线程
        /// </summary>
        [AutoRetry(3)]
        [AutoCatch]
        private static void Listener()
        {
            while (true)
            {
                // AcceptTcpClient blocks until a device connects, and the static client is
                // overwritten on each connection.
                client = _tcpListener.AcceptTcpClient();
                string RemoteEndPoint = client.Client.RemoteEndPoint.ToString();
                // One background thread per client lets each socket be read independently without
                // keeping the process alive at exit.
                var thread = new Thread(ReceiveData);
                thread.IsBackground = true;
                thread.Start(client.Client);
                //将新增连接添加到字典对象中
                lock (_clientLock)
                {
                    // Dictionary.Add throws ArgumentException when the endpoint key already
                    // exists.
                    dic_ClientThread.Add(RemoteEndPoint, thread);
                    dic_ClientSocket.Add(RemoteEndPoint, client.Client);
                }
                LogHelper.SerialPortInfo.LogDebug("第" + dic_ClientSocket.Count + "个客户端连接：" + RemoteEndPoint);
                // The setting packet is 0x0A 0x0B 0x53, then each item's ToCmds bytes, then 0x0D
                // 0x0A; with no items, BuildSetting logs and returns only the three header bytes.
                var cmd = CmdHelper.BuildSetting(_fsConfig.NorrarelSettingItems);
                Thread.Sleep(10);
                client.Client.Send(cmd);
                LogHelper.SerialPortInfo.LogDebug($"{_fsConfig.SupplierType}{_fsConfig.EquipmentType}设置数据发送【第{dic_ClientSocket.Count}个客户端({RemoteEndPoint})】：" + BitConverter.ToString(cmd));
            }
        }
        /// <summary>
        /// 接收消息
        /// </summary>
        /// <param name="sokConnectionparn">客户端连接</param>
        public static void ReceiveData(Object sokConnectionparn)
        {
            // socketServer 事件监听线程
            //服务器监听服务器是否有客户端发送数据
            if (sokConnectionparn is System.Net.Sockets.Socket == false)
            {
                // Any argument that is not a Socket ends the thread at once.
                return;
            }

            var _socketclientpara = sokConnectionparn as System.Net.Sockets.Socket;
            bool ThreadIsRunning = true;

            byte[] buffer = new byte[1024];
            int receivedBytes = -1;
            string enderPoint = string.Empty;
            bool isDisConnected = false;
            bool isReceving = false;//是否正在接收数据

            while (ThreadIsRunning)//持续监听客户端发来的消息
            {
                try
                {
                    // The buffer is cleared only when the previous pass read bytes.
                    if (receivedBytes > 0)
                    {
                        //初始化
                        Array.Clear(buffer, 0, 1024);
                    }
                    receivedBytes = -1;
                    enderPoint = string.Empty;
                    isDisConnected = false;
                    isReceving = false;
                    try
                    {
                        //连接客户端地址
                        enderPoint = _socketclientpara.RemoteEndPoint.ToString();
                        //是否接收或发送数据 selectRead客户端发送是否有数据（返回TRUE的情况:有数据可读，或者连接关闭，重置，或者有错误发生）
                        if (_socketclientpara.Poll(100, System.Net.Sockets.SelectMode.SelectRead))
                        {
                            // Poll returned true, so Receive will not block: it returns data,
                            // returns 0 for an orderly close, or throws on a reset.
                            try
                            {
                                //receive返回值说明： >0 等于成功接受到数据; =0 socket关闭;<0 阻塞模式下连接断开
                                receivedBytes = _socketclientpara.Receive(buffer);
                                if (receivedBytes == 0)
                                {
                                    isDisConnected = true;
                                    LogHelper.SerialPortInfo.LogDebug($"检测到连接正常断开: {enderPoint}");
                                }
                                else
                                {
                                    isReceving = true;
                                }
                            }
                            catch (Exception)
                            {
                                //Socket异常：远程主机强迫关闭了一个现有的连接
                                isDisConnected = true;//客户端断开连接
                                LogHelper.SerialPortInfo.LogDebug($"检测到连接异常断开: {enderPoint}");
                            }
                            //客户端断开连接
                            if (isDisConnected == true)
                            {
                                // On disconnect, the endpoint is removed from both dictionaries
                                // under the lock so Send's snapshot no longer includes it. The
                                // socket is then closed and the loop exits.
                                ThreadIsRunning = false;
                                lock (_clientLock)
                                {
                                    dic_ClientSocket.Remove(enderPoint);
                                    dic_ClientThread.Remove(enderPoint);
                                }
                                LogHelper.SerialPortInfo.LogDebug($"当前在线客户端个数: " + dic_ClientSocket.Count);
                                _socketclientpara.Close();
                                _socketclientpara = null;
                                _socketclientpara = null;
                                break;
                            }
                        }

                        //接受 客户端发送来的数据
                        if (isReceving == false)
                        {
                            // When Poll saw nothing within 100 microseconds, this Receive blocks
                            // until data or a close arrives, so an idle device keeps the thread
                            // parked here.
                            receivedBytes = _socketclientpara.Receive(buffer);
                        }
                        // Only the first receivedBytes bytes are decoded as GB2312 text for the
                        // log.
                        if (receivedBytes > 0) //有数据接受到
                        {
                            //展示数据
                            LogHelper.SerialPortInfo.LogDebug($"连接: {enderPoint}【收到数据:" + Encoding.GetEncoding("gb2312").GetString(buffer.Skip(0).Take(receivedBytes).ToArray()) + "】");
                        }
                        // A zero here means the peer closed. Continuing lets the next Poll and
                        // Receive pair see the close and run the removal branch above.
                        if (receivedBytes == 0) //关闭连接
                        {
                            //客户端数据监听循环继续(等待数据接收)
                            continue;
                        }
                    }
                    catch (Exception ex) //触发该异常，必然是未知错误
                    {
                        // Errors here are logged, and the while loop goes on to its next pass.
                        LogHelper.SerialPortInfo.LogDebug($"接收数据异常：{ex}");
                    }
                }
                catch (Exception eee)
                {
                    LogHelper.SerialPortInfo.LogDebug("服务端数据接受异常，函数名【】，异常详情: " + eee.ToString());
                }
            }
        }
        private static void PlaySoundFloorEnd(string floor, Label label)
        {
            LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "收到声音分层：" + floor);
            // Takes the first config item whose Floor contains the floor text; with several
            // matches, list order decides, and with no match nothing is sent.
            var floorItem = _fsConfig.ConfigItems.FirstOrDefault(f => f.Floor.Contains(floor));
            if (floorItem != null)
            {
                LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "，渠道：" + floor);
                // Convert.ToByte throws for a Channel outside 0–255. For example, Channel 2
                // produces the run packet 0x0A 0x0B 0x59 0x02 0x0D 0x0A for every client.
                Send(Convert.ToByte(floorItem.Channel));
            }
        }
        [AutoRetry(3)]
        [AutoCatch]
        public static void Send(byte code)
        {
            try
            {
                var cmd = CmdHelper.BuildRun(code);
                KeyValuePair<string, System.Net.Sockets.Socket>[] clients;
                lock (_clientLock)
                {
                    // Copying the dictionary under the lock lets sending proceed without holding
                    // it, so receive threads can remove clients in the meantime.
                    clients = dic_ClientSocket.ToArray();
                }
                foreach (var anyClient in clients)
                {
                    // If one socket's Send throws, the catch below logs it and the later clients
                    // in the snapshot do not get this packet.
                    anyClient.Value.Send(cmd);
                    LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "格口数据发送【客户端信息" + anyClient.Key + "】：" + BitConverter.ToString(cmd));
                }
            }
            catch (Exception ex)
            {
                LogHelper.SerialPortInfo.LogDebug("发送数据失败,当前单号: " + code + " 异常详情: " + ex.Message);
            }
        }
        /// <summary>
        /// 举升机工作
        /// </summary>
        /// <param name="ctrlCmd"></param>
        [AutoCatch(Enabled =false)]
        private static void PlayZalraDorWeightRuning(string ctrlCmd)
        {

        }
    }
    /// <summary>
    /// Signature of the PlayZalraDorWeightRun callback field, which receives one control command
    /// string.
    /// </summary>
    public delegate void PlayZalraDorWeightRun(string ctlZalraDorCmd);
}
