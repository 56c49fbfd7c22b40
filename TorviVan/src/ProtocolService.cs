/*
 * Runs a TCP server that a single controller connects to and sends it timing settings and run
 * commands. Init stores the config, hooks the floor-sound callback and calls Start, which opens
 * the listener on the configured port, starts a one-second status timer and launches Listener on a
 * pool thread. Listener keeps accepting connections into the shared client field, which Send, the
 * timer and RefreshState all read. Init must come first, because every logging line reads
 * _fsConfig and would throw while it is null.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PostSharp.Patterns.Diagnostics;
using LannoZo;
using AlteFen;
using common;
using System.Windows.Forms;

namespace TorviVan
{
    public class ProtocolService
    {
        public static PlayZalraDorWeightRun PlayZalraDorWeightRun;

        #region private

        private static TcpListener _tcpListener;
        /// <summary>
        /// Null until the first accept, and then replaced by each later one, while the listener
        /// thread, the timer and Send read it without a lock.
        /// </summary>
        private static TcpClient client = null;
        private static bool isFirst = false;
        private static readonly Encoding Ascii = Encoding.ASCII;
        private static FsConfig _fsConfig = null;
        /// <summary>
        /// On the first connection, picks between writing the settings block (false) and reading
        /// incoming data (true).
        /// </summary>
        private static bool isZalraDorDevice = false;
        private static DeviceItemsCore am;
        private static System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Lets Init return early on a repeat call, which would otherwise add a second Tick handler
        /// and try to bind the port again.
        /// </summary>
        private static bool HasInit
        {
            get
            {
                return _fsConfig != null;
            }
        }
        #endregion

        public static DeviceItemsCore DrivderStatusControl
        {
            get
            {
                return am;
            }

            set
            {
                am = value;
            }
        }
        /// <summary>
        /// _fsConfig must be set before Start, since Start reads ServerPort and Listener reads the
        /// settings items from it.
        /// </summary>
        [Log]
        public static void Init(FsConfig fsConfig)
        {
            if (HasInit)
            {
                return;
            }
            timer.Interval = 1000;
            timer.Tick += Timer_Tick;
            _fsConfig = fsConfig;
            VoiceLayerHelper.PlaySoundFloorEnd = new PlaySoundFloorEnd(PlaySoundFloorEnd);
            Start();
        }
        [Log]
        private static void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // A null client gives null, which is not equal to true, so an unconnected state
                // and a missing client both report false.
                if (client?.Client.Connected != true)
                {
                    DrivderStatusControl?.AddOrUpdateDriver("星节TCP", false);
                    return;
                }

                // Waits up to 100 microseconds and returns true when the socket can be written to.
                var h = client?.Client?.Poll(100, SelectMode.SelectWrite);
                DrivderStatusControl?.AddOrUpdateDriver("星节TCP", h == true);
            }

            catch (Exception ex)
            {
                DrivderStatusControl?.AddOrUpdateDriver("星节TCP", false);
                LogHelper.Error(_fsConfig.SupplierType + _fsConfig.EquipmentType + " 设备状态显示异常，异常详情:",ex);
            }
        }
        [Log]
        private static void Listener()
        {
            while (true)
            {
                try
                {
                // Accepts one connection at a time and stores it in the shared client field, so
                // Send and the status timer always act on the most recent connection, which stays
                // open.
                client = _tcpListener.AcceptTcpClient();
                LogHelper.SerialPortInfo.LogDebug("一个新的链接");
                // One Read takes at most this many bytes, and any further bytes wait for the next
                // connection's read on this socket, which never comes.
                byte[] b = new byte[client.ReceiveBufferSize];
                NetworkStream x = client.GetStream();
                // isFirst is set true only in Start, so the settings block goes out once, to the
                // first controller that connects. Every later connection is read from once.
                if (isFirst)
                {
                    if (!isZalraDorDevice)
                    {
                        // Sends the timing settings without reading; the link stays open for the
                        // run commands Send writes. isFirst is cleared only after the write succeeds.
                        byte[] b2 = CmdHelper.BuildSetting(_fsConfig.GardaLiaSettingItems);
                        LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "设置数据发送：" + BitConverter.ToString(b2));
                        x.Write(b2, 0, b2.Length);
                        isFirst = false;
                    }
                    else
                    {
                        // The returned byte count is ignored, so the trailing-zero trim below is
                        // what finds the end of the data in the zeroed buffer.
                        x.Read(b, 0, b.Length);
                        var content = Ascii.GetString(b).TrimEnd('\0');
                        byte[] requestData = Ascii.GetBytes(content);
                        if (requestData.Any())
                        {
                            LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "收到数据: " + BitConverter.ToString(requestData));
                        }
                    }
                }
                else
                {
                    // For example, received bytes 41 00 42 followed by zeros decode to "A\0B" and
                    // log as 41-00-42, while a trailing real 00 byte would be trimmed away.
                    x.Read(b, 0, b.Length);
                    // 将以编码形式表示的字节 解码为Unicode字符
                    var content = Ascii.GetString(b).TrimEnd('\0');
                    byte[] requestData = Ascii.GetBytes(content);
                    if (requestData.Any())
                    {
                        LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "收到数据: " + BitConverter.ToString(requestData));
                    }
                }
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException)
                {
                    client?.Close();
                    LogHelper.Error(_fsConfig.SupplierType + _fsConfig.EquipmentType + " 连接处理异常，异常详情:", ex);
                }

            }
        }
        [Log]
        private static void Start()
        {
            try
            {
                // IPAddress.Any listens on every local interface.
                _tcpListener = new TcpListener(IPAddress.Any, _fsConfig.ServerPort);
                isFirst = true;
                _tcpListener.Start();
                timer.Start();
                LogHelper.SerialPortInfo.LogDebug("服务已启动");
            }
            catch (SocketException se)
            {

                // Other socket errors are dropped without a message, and timer.Start is skipped,
                // but the listener thread below is launched in every case.
                if (se.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    string notice = string.Format("本地端口：{0}被占用无法启动监听", _fsConfig.ServerPort);
                    MessageBox.Show(notice);
                    LogHelper.SerialPortInfo.LogDebug(notice + se);
                }
            }
            // BeginInvoke puts the endless Listener loop on a thread-pool thread, and no EndInvoke
            // follows because the loop never returns.
            new Action(Listener).BeginInvoke(null, null);
        }
        [Log]
        private static void RefreshState()
        {
            // Unlike the timer, this dereferences client directly, so it throws if no connection
            // has been accepted yet.
            DrivderStatusControl?.AddOrUpdateDriver("星节TCP", client.Connected);
        }
        [Log]
        private static void PlaySoundFloorEnd(string floor, Label label)
        {
            LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "收到声音分层：" + floor);
            // The first config item whose Floor string equals floor exactly wins, and with no
            // match nothing is sent.
            var f = _fsConfig.ConfigItems.FirstOrDefault(c => c.Floor == floor);
            if (f != null)
            {
                LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "，渠道：" + floor);
                // Convert.ToByte throws for a channel outside 0–255, for example 300.
                Send(Convert.ToByte(f.Channel));
            }
        }
        [Log]
        public static void Send(byte code)
        {
            byte[] writeData = CmdHelper.BuildRun(code);
            LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "格口数据发送：" + BitConverter.ToString(writeData));
            var socket = client?.Client;
            if (socket == null)
            {
                LogHelper.SerialPortInfo.LogDebug(_fsConfig.SupplierType + _fsConfig.EquipmentType + "格口数据未发送：无连接");
                return;
            }
            // If the peer has gone, the SocketException from this call goes back to the caller.
            socket.Send(writeData);
        }
        [Log]
        private static void PlayZalraDorWeightRuning(string ctrlCmd)
        {
        }
        [Log]
        public static void EventInit()
        {
            // Each call adds one more handler, so calling it twice runs the save handler twice.
            Setting124UC.OnSave += Setting124UC_OnSave;
        }
        [Log]
        private static void Setting124UC_OnSave(FsConfig config)
        {
            // Replaces whatever items the saved config held with three fixed entries, the first
            // with no delay.
            config.GardaLiaSettingItems = new GardaLiaSettingItem[]
            {
                new GardaLiaSettingItem(){ DelayTime=0,  OperationTime=50, RunningSpeed=50 },
                new GardaLiaSettingItem(){ DelayTime=50, OperationTime=50, RunningSpeed=50 },
                new GardaLiaSettingItem(){ DelayTime=50, OperationTime=50, RunningSpeed=50 },
            };
        }
    }
}
