using BizEntity;
using common;
using common.Tcp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MyTcpSocket
{
    /// <summary>
    /// 与本机DWS/相机服务程序的TCP连接（地址为 SettingDoc_New.xml 的 DwsTcpConfig）。
    /// 报文为一行一条的UTF-8 JSON：
    ///   服务→客户端消息 {"ReceiveDataType":n,"data":{...}}，由 OnReceiveData 送出；
    ///   客户端→服务指令 {"SendDataType":n,"id":k,"data":"...","other":...}，服务以 {"reply":k,"ok":true} 应答；
    ///   心跳 {"heartbeat":时间}，服务以设备状态消息（ReceiveDataType 0）应答。
    /// 断线后自动重连，每次连上触发 Connected。
    /// </summary>
    public class HKSocket
    {
        /// <summary>
        /// Created lazily under locker, and every caller shares this one instance.
        /// </summary>
        private static HKSocket hkSocket;
        private static readonly object locker = new object();

        private readonly TcpChannel channel;
        /// <summary>
        /// An entry lives only while SynSendDataCallBack waits for that id.
        /// </summary>
        private readonly ConcurrentDictionary<long, ReplyWaiter> waiters = new ConcurrentDictionary<long, ReplyWaiter>();
        /// <summary>
        /// Unbounded. The reader only adds, and RaiseReceived drains it in order.
        /// </summary>
        private readonly BlockingCollection<ReceiveDataEventArgs> received = new BlockingCollection<ReceiveDataEventArgs>();
        private long sendId;

        /// <summary>
        /// 指令等待应答的毫秒数
        /// </summary>
        public int ReplyTimeout { get; set; } = 3000;

        /// <summary>
        /// 收到底层消息
        /// </summary>
        public event EventHandler<ReceiveDataEventArgs> OnReceiveData;

        /// <summary>
        /// 每次连上底层服务
        /// </summary>
        public event Action Connected;

        private class ReplyWaiter
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);
            public bool Ok;
        }

        /// <summary>
        /// 全局唯一实例，首次获取时按配置连接
        /// </summary>
        public static HKSocket GetHKSocket()
        {
            lock (locker)
            {
                if (hkSocket == null)
                {
                    var config = ToolsSystemConfig.GetConfig().DwsTcpConfig;
                    // A bad port makes int.Parse throw to the caller. The field stays null, so the
                    // next call tries again.
                    hkSocket = new HKSocket(config.DWStcpIP, int.Parse(config.DWStcpPort), config.DWStcpName);
                }
                return hkSocket;
            }
        }

        private HKSocket(string ip, int port, string name)
        {
            channel = new TcpChannel(ip, port, name);
            channel.DataArrived += Channel_DataArrived;
            channel.StateChanged += Channel_StateChanged;
            // Handlers run on their own thread, in arrival order, so one that sends a command and
            // waits for its reply does not hold up the reading of that reply.
            new Thread(RaiseReceived) { IsBackground = true, Name = "HKSocket.OnReceiveData" }.Start();
            // Connect comes last, after the handlers and the consumer thread exist, so the first
            // messages are not lost.
            channel.Connect();
        }

        public bool IsConnected()
        {
            return channel.Connected;
        }

        /// <summary>
        /// 发指令给底层并等待应答
        /// </summary>
        /// <param name="sendDataType">指令类型</param>
        /// <param name="data">指令内容</param>
        /// <param name="otherParam">随指令附带的其他参数</param>
        /// <returns>底层应答成功</returns>
        public bool SynSendDataCallBack(SendDataType sendDataType, string data, object otherParam = null)
        {
            long id = Interlocked.Increment(ref sendId);
            var waiter = new ReplyWaiter();
            // Registered before sending, so a quick reply always finds its waiter.
            waiters[id] = waiter;
            try
            {
                var message = new JObject
                {
                    { "SendDataType", (int)sendDataType },
                    { "id", id },
                    { "data", data }
                };
                if (otherParam != null)
                {
                    message["other"] = JToken.FromObject(otherParam);
                }
                channel.SendObject(message.ToString(Formatting.None));
                if (!waiter.Done.Wait(ReplyTimeout))
                {
                    LogHelper.WriteLog("HKSocket 指令无应答：" + (int)sendDataType + " " + data);
                    return false;
                }
                // Ok is written before Done.Set, and the Wait above makes that write visible here.
                return waiter.Ok;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("HKSocket 指令发送失败：" + (int)sendDataType + " " + data + " " + ex.Message);
                return false;
            }
            finally
            {
                // Removed on every path. A reply that arrives after the timeout finds no waiter
                // and is dropped.
                waiters.TryRemove(id, out waiter);
            }
        }

        /// <summary>
        /// 设备状态心跳，底层以设备状态消息应答
        /// </summary>
        public void DeviceHeartbeat()
        {
            try
            {
                channel.SendObject(new JObject { { "heartbeat", Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss") } }.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("HKSocket 心跳发送失败：" + ex.Message);
            }
        }

        private void Channel_StateChanged(object sender, ChannelStateChangedEventArgs e)
        {
            LogHelper.WriteLog("HKSocket " + (e.Connected ? "已连接" : "已断开"));
            if (e.Connected)
            {
                // Raised on the channel's thread, once per connect, including each reconnect.
                Connected?.Invoke();
            }
        }

        private void Channel_DataArrived(object sender, ChannelDataArrivedEventArgs e)
        {
            JObject message;
            try
            {
                message = JObject.Parse(e.Data);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("HKSocket 报文无法解析：" + e.Data + " " + ex.Message);
                return;
            }
            // Replies never reach OnReceiveData.
            if (message["reply"] != null)
            {
                ReplyWaiter waiter;
                if (waiters.TryGetValue(message.Value<long>("reply"), out waiter))
                {
                    // A missing or null ok counts as failure.
                    waiter.Ok = message.Value<bool?>("ok") ?? false;
                    waiter.Done.Set();
                }
                return;
            }
            // Messages with neither reply nor ReceiveDataType are dropped without a log.
            if (message["ReceiveDataType"] != null)
            {
                received.Add(new ReceiveDataEventArgs((ReceiveDataType)message.Value<int>("ReceiveDataType"), e.Data, message["data"] as JObject));
            }
        }

        private void RaiseReceived()
        {
            // The collection is never completed, so this thread runs for the life of the process.
            // A throwing handler is logged, and the next message still goes out.
            foreach (var args in received.GetConsumingEnumerable())
            {
                try
                {
                    OnReceiveData?.Invoke(this, args);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("HKSocket 消息处理异常：" + args.ReceiveContentText, ex);
                }
            }
        }
    }
}
