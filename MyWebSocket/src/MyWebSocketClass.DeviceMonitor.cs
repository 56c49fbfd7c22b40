/*
 * Keeps this client's links to the monitoring gateway. There is one WebSocket that sends a
 * heartbeat every timeSpan and parses pushed rankings, screen text, log-upload requests and opCode
 * replies. There are also two TcpChannel links, monitor and WCS, whose frames are routed by their
 * "mty" field to registered callbacks. Callers register callbacks first, then call
 * StartDeviceMonitorWebSocket, StartMonitorTcpChannel and StartWcsTcpChannel. The first WebSocket
 * start also creates the heartbeat timer. Every received message refreshes msDateTimeRecv and
 * restarts that timer's countdown, and a failed heartbeat after 15 s of silence closes the socket
 * and rebuilds it through DeviceMonitorReConnect on a separate thread.
 */
using Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using System.Threading;
using System.Threading.Tasks;
using WebSocketSharp;
using System.Timers;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.BusinessModel;
using BizEntity;
using common;
using common.Tcp;
using Timer = System.Timers.Timer;

namespace MyWebSocket
{
    public partial class MyWebSocketClass
    {
        /// <summary>
        /// Static so that the static MonitorDeviceDataUpload can send on it.
        /// StartDeviceMonitorWebSocket replaces it with a new instance on every call, so every
        /// sender reads the socket created by the latest start.
        /// </summary>
        public static WebSocket wsDeviceMonitorSocket;

        private string m_strDeviceMonitorUrl = "";
        /// <summary>
        /// Guards the one-time setup in StartDeviceMonitorWebSocket; reconnects reuse the timers
        /// created on the first call instead of creating new ones.
        /// </summary>
        private bool m_bFirstForDeviceMonitor = true;
        private Action<bool> _DeviceMonitorConnectObjAction;//和监控网关连接回调

        Action<JObject> monitorTcpMessageAction;
        Action<JObject> wcsTcpMessageAction;
        Action<int> monitorTcpChannelStateAction;
        Action<int> wcsTcpChannelStateAction;
        Action<JObject> monitorTcpCarSignMessageAction;
        Action<RankInfo> _DeviceMonitorRankAction;//排名回调
        Action<JObject> mtyMessageAction;
        Action<JObject> monitorTcpForOsdFunctions;

        /// <summary>
        /// Gate for DeviceMonitorReConnect. StartDeviceMonitorWebSocket sets it to true on its
        /// first call and DeviceMainMonitorWebSocketClose sets it to false; while it is false, a
        /// reconnect request only writes its start log.
        /// </summary>
        static bool DeviceMonitorMainServerOnline = false;

        /// <summary>
        /// Heartbeat timer for the monitor WebSocket. Its Interval doubles as a back-off: the
        /// failure path sets it to 10000 ms and every received message puts it back to timeSpan.
        /// </summary>
        Timer myMonitorTimerForDeviceMonitor;
        Timer myMontiorTimeForDevideUpload;

        TcpChannel monitorTcpChannel;
        TcpChannel wcsTcpChannel;
        /// <summary>
        /// Serialises "8616" frames from the monitor TCP channel, so ProcessQueueMessage handles
        /// them one after another instead of in parallel pool tasks.
        /// </summary>
        BlockingQueue<JObject> messageQueue;
        BlockingQueue<JObject> wcsMessageQueue;
        /// <summary>
        /// Current unloading workers. ProcessUnloaderMessage locks this list while it adds or
        /// removes and checks UserCode first, so each code appears at most once.
        /// </summary>
        List<UserInfo> unloader = new List<UserInfo>();

        /// <summary>
        /// Last sessionId returned in a type "2" reply tagged gatewayType 3. Every later heartbeat
        /// echoes it, and it stays empty until the first such reply arrives.
        /// </summary>
        string SessionID_MonitorWebsocket = "";
        DateTime msDateTimeSend = DateTime.Now;
        /// <summary>
        /// Set on every received WebSocket message. DeviceMonitorQueryJGConnectState compares it
        /// with msDateTimeSend to decide whether the link has timed out.
        /// </summary>
        DateTime msDateTimeRecv = DateTime.Now;
        DateTime msDateTimeHearBeat = DateTime.Now;

        /// <summary>
        /// Lets the device-state upload in MonitorMessageWithStatus run only once, for the first
        /// qualifying message after the object is created.
        /// </summary>
        bool bIsFirst = true;
        int connectOverTimer = 15;//超过15s就认为连接超时
        /// <summary>
        /// Raised with the new socket before Connect, so subscribers can attach their own handlers
        /// or settings before the handshake starts.
        /// </summary>
        public static event Action<WebSocket> MonitorSocketInitEvent;

        WebSocket mainMonitorcocket;
        WebSocket backMonitorcocket;

        private void DeviceMainMonitorWebSocketClose(object sender, CloseEventArgs e)
        {
            // Clears the gate checked by DeviceMonitorReConnect, so reconnect requests are ignored
            // until the flag is set to true again.
            DeviceMonitorMainServerOnline = false;
        }

        public void DeviceMonitorWebSocket(Object source, ElapsedEventArgs e)
        {

        }



        //排名回调
        public void DeviceMonitorRegisterRankCallBack(Action<RankInfo> obj)
        {
            // Stores one delegate and replaces any earlier one. AnalysisDeviceMonitor calls it for
            // type "5" pushes whose data member is not null.
            _DeviceMonitorRankAction = obj;
        }

        public void RegisterDeviceMonitorConnectCallBack(Action<bool> obj)
        {
            _DeviceMonitorConnectObjAction = obj;
        }

        public void RegisterMonitorTcpChannelStateCallback(Action<int> action)
        {
            // Receives 0 or 2 from channel state changes, and 0 or 1 from "8613" replies.
            monitorTcpChannelStateAction = action;
        }

        public void RegisterMonitorTcpForOsdCallback(Action<JObject> action)
        {
            // Receives "8629" frames from the monitor TCP channel.
            this.monitorTcpForOsdFunctions = action;
        }
        public void RegisterMonitorTcpMessage(Action<JObject> action)
        {
            // Receives "8614" frames from the monitor TCP channel.
            monitorTcpMessageAction = action;
        }

        public void RegisterMonitorTcpCarSignMessage(Action<JObject> action)
        {
            // Receives "8615" frames from the monitor TCP channel.
            monitorTcpCarSignMessageAction = action;
        }

        public void RegisterMonitorTcpMtyMessage(Action<JObject> action)
        {
            // Receives every monitor TCP frame whose mty matches none of the cases in
            // MonitorTcpChannelDataArrived.
            mtyMessageAction = action;
        }

        public void RegisterWcsTcpChannelStateCallback(Action<int> action)
        {
            // Receives 0 or 1 from WCS state changes, and 0 from "8001" frames.
            wcsTcpChannelStateAction = action;
        }

        public void RegisterWcsTcpMessage(Action<JObject> action)
        {

            // Receives "8005" frames from the WCS channel.
            wcsTcpMessageAction = action;
        }

        //websocket 关闭 重新连接
        private bool DeviceMonitorWebSocketClose()
        {
            try
            {
                // Any exception from the reconnect becomes a false return; no retry is made here.
                DeviceMonitorReConnect();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #region deviceReConnect
        //网关重连（主备切换完成之后）
        public void DeviceMonitorReConnect()
        {
            LogHelper.WriteLog("监控网关websocket重连开始: ", "");
            if (DeviceMonitorMainServerOnline)
            {
                try
                {
                    string strIP = common.ToolsSystemConfig.GetConfig().MonitorConfig.MonitorIP + ":" + common.ToolsSystemConfig.GetConfig().MonitorConfig.MonitorPort;
                    // The host and port come from the monitor config. The path ends with the MAC
                    // and a trailing 3, the same value this socket sends as gatewayType in its
                    // heartbeats. Example: host "h:80" and MAC "AA" give a URL ending in
                    // /client/ws/AA/3. The result overwrites the shared m_strUrl, which the
                    // business and three-segment reconnect paths also write.
                    m_strUrl = string.Format("ws://{0}/Norrarel_MonitorGateway/client/ws/{1}/{2}", strIP, m_strMac, 3);
                    StartDeviceMonitorWebSocket(m_strUrl, m_strMac);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("监控网关重连失败，函数名【DeviceMonitorReConnect】，异常详情: " + ex, "");
                }
            }
        }
        #endregion

        /// <summary>
        /// 设备监控开启websocket，返回给设备打码的信息
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="strMac"></param>
        public void StartDeviceMonitorWebSocket(string strUrl, string strMac)
        {
            try
            {
                // Both fields are stored before the socket is built, so later heartbeats send this
                // MAC even if the connect below fails.
                m_strDeviceMonitorUrl = strUrl;
                m_strMac = strMac;

                // Each call builds a fresh socket with fresh handlers. The previous instance is
                // not touched here; the heartbeat failure path closes it before starting a
                // reconnect.
                wsDeviceMonitorSocket = new WebSocket(strUrl);  //创建连接，还没开始连接
                // Every incoming frame goes through AnalysisDeviceMonitor, which also records the
                // receive time used for timeout detection.
                wsDeviceMonitorSocket.OnMessage += (sender, e) =>
                {
                    AnalysisDeviceMonitor(e.Data);
                };
                wsDeviceMonitorSocket.OnError += (sender, e) =>
                {
                    LogHelper.WriteLog($"监控网关websocket捕获异常,异常详情: {e.Message}");
                    LogHelper.Error($"监控网关websocket捕获错误,异常详情:{e.Message}", e.Exception);
                };
                wsDeviceMonitorSocket.OnClose += (sender, e) =>
                {
                    LogHelper.WriteLog($"监控网关连接关闭: {e.Reason}");
                };
                MonitorSocketInitEvent?.Invoke(wsDeviceMonitorSocket);
                wsDeviceMonitorSocket.Connect();     //开始连接，也可以不用Connect，发送信息之前也会自动连接
                // Connect waits for the handshake, so the state is settled here. The link counts
                // as connected only when it is Open and the IsAlive ping succeeds.
                if (wsDeviceMonitorSocket.ReadyState == WebSocketState.Open && wsDeviceMonitorSocket.IsAlive)
                {
                    LogHelper.WriteLog("监控网关链接成功.", "");
                }
                else
                {
                    LogHelper.WriteLog("当前websocket状态：" + wsDeviceMonitorSocket.ReadyState.ToString());
                    LogHelper.WriteLog("监控网关链接失败.", "");
                    // The callback is invoked without a null check, so it must be registered
                    // before this method runs. Otherwise the exception lands in the outer catch
                    // and the first-call timer setup below is skipped.
                    _DeviceMonitorConnectObjAction(false);
                }

                // Timers are created on the first call even when that connect failed, so the
                // heartbeat runs from the start and drives later reconnects.
                if (m_bFirstForDeviceMonitor)
                {
                    // This is set to true even when the connect above failed, which lets
                    // DeviceMonitorReConnect act on later heartbeat failures.
                    DeviceMonitorMainServerOnline = true;
                    m_bFirstForDeviceMonitor = false;
                    // timeSpan is 30000, so a heartbeat is attempted every 30 s.
                    myMonitorTimerForDeviceMonitor = new Timer(MyWebSocketClass.timeSpan);
                    myMonitorTimerForDeviceMonitor.Elapsed += new ElapsedEventHandler(DeviceMonitorQueryJGConnectState);
                    myMonitorTimerForDeviceMonitor.AutoReset = true;   //循环执行
                    myMonitorTimerForDeviceMonitor.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；

                    myMontiorTimeForDevideUpload = new Timer(5 * 60 * 1000);//第一次发送消息后5分钟再次上传
                    myMontiorTimeForDevideUpload.Elapsed += new ElapsedEventHandler(DeviceStateUpload);
                    // The upload timer is created one-shot and disabled; it stays idle until
                    // something sets Enabled to true.
                    myMontiorTimeForDevideUpload.AutoReset = false;   //执行一次
                    myMontiorTimeForDevideUpload.Enabled = false;     //是否执行System.Timers.Timer.Elapsed事件；
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("监控网关websocket启动失败，函数名【StartDeviceMonitorWebSocket】，异常详情: " + ex, "");
            }
        }

        public void StartWcsTcpChannel(string ip, int port)
        {
            try
            {
                // A later call is ignored while a channel exists, so its ip and port have no
                // effect.
                if (wcsTcpChannel != null)
                    return;

                wcsTcpChannel = new TcpChannel(ip, port, "Wcs");
                wcsTcpChannel.Name = "WCS";
                wcsTcpChannel.HasNewLine = false;
                // Uses the same 30000 ms span as the WebSocket heartbeats; the payload comes from
                // WcsTcpChannelHeartbeat through e.Heartbeat.
                wcsTcpChannel.HeartbeatSpan = timeSpan;
                wcsTcpChannel.Heartbeat += WcsTcpChannelHeartbeat;
                wcsTcpChannel.StateChanged += WcsTcpChannelStateChanged;
                wcsTcpChannel.DataArrived += WcsTcpChannelDataArrived;
                wcsTcpChannel.Connect();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex);
            }
        }

        private void WcsTcpChannelDataArrived(object sender, ChannelDataArrivedEventArgs e)
        {
            // Parsing and the mty lookup run on the channel's event thread, before the try below.
            // A frame that is not a JSON object therefore throws out of this handler instead of
            // being logged here.
            var data = JObject.Parse(e.Data);
            var mty = GetMty(data);
            // "8001" frames are not logged; below they only report the WCS link as connected.
            if (mty != "8001")
            {
                LogHelper.WriteLog("收到WCS网关tcp:" + e.Data);
            }
            // Dispatch moves to the thread pool so callbacks do not hold the channel's receive
            // path. Frames handled this way can finish in any order.
            Task.Run(() =>
            {
                try
                {
                    switch (mty)
                    {
                        case "8001":
                            wcsTcpChannelStateAction?.Invoke(0);
                            break;
                        case "8103":
                        {
                            // Both the read-code notice and the front-end copy are skipped while
                            // WebSocketDataSend is unset, even if WeightInfoNoticeReadCode is
                            // registered.
                            if (WebSocketDataSend != null)
                            {
                                // Rewraps the frame as a type "9" message, the same type that
                                // Analysis and AnalysisThreeSegmentCode forward raw to
                                // WebSocketDataSend. Example: waybillNo "W1" and weight "2.5" give
                                // {"type":"9","data":{"waybillNo":"W1","weight":"2.5"}}. A frame
                                // missing either field throws here and is logged by the catch.
                                var map = new
                                {
                                    type = "9",
                                    data = new
                                    {
                                        waybillNo = data["waybillNo"].Value<string>(),
                                        weight = data["weight"].Value<string>()
                                    }
                                };
                                var stringData = new JObject()
                                    {
                                        { "waybillNo",  data["waybillNo"].Value<string>()},
                                        {"weight",  data["weight"].Value<string>()}
                                    };

                                WeightInfoNoticeReadCode?.Invoke(stringData);
                                var json = JsonConvert.SerializeObject(map);
                                WebSocketDataSend(json);
                            }
                        }
                            break;
                        // Other mty values get no handling beyond the receive log above.
                        case "8005":
                            wcsTcpMessageAction?.Invoke(data);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex.Message, ex);
                }
            });
        }

        private void WcsTcpChannelStateChanged(object sender, ChannelStateChangedEventArgs e)
        {
            // The WCS state uses 0 for connected and 1 for disconnected, while the monitor channel
            // reports 2 for disconnected.
            wcsTcpChannelStateAction?.Invoke(e.Connected ? 0 : 1);
        }

        private void WcsTcpChannelHeartbeat(object sender, ChannelHeartbeatEventArgs e)
        {
            // User and organisation are copied from GlobalConfig.LoginInfoData each time a
            // heartbeat is built, so the payload follows the current login.
            var info = new
            {
                mty = "8000",
                orderDate = DateTime.Now.ToStringByDateTimeFFF(),
                userCode = Global.GlobalConfig.LoginInfoData.userCode,
                userName = Global.GlobalConfig.LoginInfoData.userName,
                orgCode = Global.GlobalConfig.LoginInfoData.orgCode,
                orgName = Global.GlobalConfig.LoginInfoData.orgName,
                mac = Global.GlobalConfig.LocalMac,
                deviceType = "CV-PC"
            };
            e.Heartbeat = JsonConvert.SerializeObject(info);
        }

        public void SendWcsTcpMessageAsync(object message)
        {
            try
            {
                // Sends on the caller's thread. Any exception is logged and not rethrown,
                // including the null reference raised before StartWcsTcpChannel has created the
                // channel.
                wcsTcpChannel.SendObject(message);
            }
            catch (Exception e)
            {
                LogHelper.Error("WcsTcp发送消息失败：" + e.Message, e);
            }
        }

        /// <summary>
        /// 连接监控网关tcp
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void StartMonitorTcpChannel(string ip, int port)
        {
            try
            {
                // Same guard as the WCS channel, so the queue below is created and started only
                // once.
                if (monitorTcpChannel != null)
                    return;
                // The queue is started before the channel connects, so "8616" frames that arrive
                // right after Connect already have a consumer.
                messageQueue = new BlockingQueue<JObject>(ProcessQueueMessage, 1);
                messageQueue.Start();
                monitorTcpChannel = new TcpChannel(ip, port, "监控网关");
                monitorTcpChannel.HeartbeatSpan = timeSpan;
                monitorTcpChannel.Heartbeat += MonitorTcpChannelHeartbeat;
                monitorTcpChannel.StateChanged += MonitorTcpChannelStateChanged;
                monitorTcpChannel.DataArrived += MonitorTcpChannelDataArrived;
                monitorTcpChannel.Connect();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 异步发送对象
        /// </summary>
        /// <param name="message">需发送的对象</param>
        public void SendMonitorTcpMessageAsync(object message)
        {
            // Fire-and-forget: the caller returns at once, errors are only logged, and two quick
            // calls may reach the channel in either order.
            Task.Run(() =>
            {
                try
                {
                    monitorTcpChannel.SendObject(message);
                }
                catch (Exception e)
                {
                    LogHelper.Error("MonitorTcp发送消息失败：" + e.Message, e);
                }
            });
        }

        private void MonitorTcpChannelHeartbeat(object sender, ChannelHeartbeatEventArgs e)
        {
            // orderDate carries a new 32-character GUID without dashes on each heartbeat, not a
            // timestamp. CompName falls back to an empty string.
            var info = new
            {
                mty = "8612",
                orderDate = Guid.NewGuid().ToString("N"),
                ip = Global.GlobalConfig.LocalIPv4,
                remark = "",
                mac = GlobalConfig.LocalMac,
                compName = Global.GlobalConfig.CompName ?? string.Empty,
                deviceType = "CV-PC"
            };
            e.Heartbeat = JsonConvert.SerializeObject(info);
        }

        private void MonitorTcpChannelDataArrived(object sender, ChannelDataArrivedEventArgs e)
        {
            var data = JObject.Parse(e.Data);
            var mty = GetMty(data);

            // "8613" replies are not logged; below they drive the channel-state callback.
            if (mty != "8613")
            {
                LogHelper.WriteLog("收到监控网关tcp:" + e.Data);
            }
            if (mty == "8616")
            {
                //部分网关会一次性推送50条解扫数据，需要用队列处理
                messageQueue.Add(data);
                return;
            }
            // As in the WCS handler, each remaining frame gets its own pool task, so callbacks for
            // different frames can overlap.
            Task.Run(() =>
            {
                try
                {
                    switch (mty)
                    {
                        case "8613":
                        {
                            // A missing or empty extend1 counts as connected (0). Otherwise "1"
                            // gives 0 and any other value gives 1, so extend1 "0" reports 1. A
                            // frame without a "data" object throws here and is logged by the
                            // catch.
                            var extend1 = data["data"]["extend1"]?.Value<string>();
                            if (string.IsNullOrEmpty(extend1))
                            {
                                monitorTcpChannelStateAction?.Invoke(0);
                            }
                            else
                            {
                                monitorTcpChannelStateAction?.Invoke(extend1 == "1" ? 0 : 1);
                            }
                        }
                            break;
                        case "8614":
                            monitorTcpMessageAction?.Invoke(data);
                            break;
                        case "8615":
                            monitorTcpCarSignMessageAction?.Invoke(data);
                            break;
                        case "8629":
                            monitorTcpForOsdFunctions?.Invoke(data);
                            break;
                        // Any mty not matched above goes to the generic callback.
                        default:
                            mtyMessageAction?.Invoke(data);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex.Message, ex);
                }
            });
        }

        private string GetMty(JObject data)
        {
            // The top-level "mty" wins, and "data.mty" is tried only when it is missing or empty.
            // Example: {"data":{"mty":"8614"}} yields "8614". If "data" holds a non-object value,
            // the cast below throws InvalidCastException.
            var mty = data["mty"].ToStringExtens();
            if (string.IsNullOrEmpty(mty))
            {
                var jd = (JObject)data["data"];
                if (jd != null)
                    mty = jd["mty"].ToStringExtens();
            }
            return mty;
        }

        private void ProcessQueueMessage(JObject data)
        {
            // Only "8616" frames are acted on; anything else placed in the queue is ignored.
            var mty = GetMty(data);
            if (mty == "8616")
            {
                ProcessUnloaderMessage(data);
            }
        }

        private void ProcessWcsQueueMessage(JObject data)
        {
            GetMty(data);
        }

        private void ProcessUnloaderMessage(JObject data)
        {
            // Fields are read from the top level of the frame. A frame missing userCode or
            // userName changes nothing.
            var userCode = data["userCode"].ToStringExtens();
            var userName = data["userName"].ToStringExtens();
            var bindingEndTime = data["bindingEndTime"].ToStringExtens();
            if (string.IsNullOrEmpty(userCode) || string.IsNullOrEmpty(userName))
                return;
            var isChanged = false;
            lock (unloader)
            {
                var old = unloader.Where(u => u.UserCode == userCode).FirstOrDefault();
                // A non-empty bindingEndTime removes the worker and an empty one adds it. Example:
                // {"userCode":"U1","userName":"N1","bindingEndTime":""} adds U1, and the same
                // frame with bindingEndTime "t" later removes it. Repeats of either kind leave the
                // list unchanged and do not notify.
                if (!string.IsNullOrEmpty(bindingEndTime))
                {
                    //卸车工下车了
                    if (old != null)
                    {
                        unloader.Remove(old);
                        isChanged = true;
                    }
                }
                else
                {
                    //卸车工绑定成功
                    if (old == null)
                    {
                        unloader.Add(new UserInfo()
                        {
                            UserCode = userCode,
                            UserName = userName
                        });
                        isChanged = true;
                    }
                }
            }
            if (isChanged)
            {
                // Called only when an add or remove actually happened; the display receives a new
                // list of names in list order.
                DisplayUnloader?.Invoke(unloader.Select(u => u.UserName).ToList());
            }
        }

        private void MonitorTcpChannelStateChanged(object sender, ChannelStateChangedEventArgs e)
        {
            // Monitor TCP state uses 0 for connected and 2 for disconnected; "8613" replies may
            // also report 1.
            monitorTcpChannelStateAction?.Invoke(e.Connected ? 0 : 2);
        }

        private void MonitorMessageWithStatus(JObject jsData, string strMessage)
        {
            #region 队列上传程序运行日志得回调单
            // A type "11" message asks for a log upload: status "1" triggers UploadNames, and any
            // other status uploads the zip named by data.fileNames. Processing continues after
            // this block, so the message also reaches the connection handling at the end.
            if (string.Concat(jsData["type"], string.Empty) == "11")
            {
                if(string.Concat(jsData["data"]["status"], string.Empty) == "1")
                {
                    LogsEventHelper.UploadNames();
                }
                else
                {
                    LogHelper.Monitor("开始上传日志");
                    LogsEventHelper.UploadZip(jsData["data"]["fileNames"].Value<string>());
                }
            }
            #endregion
            if (string.Concat(jsData["type"], string.Empty) == "2")
            {
                #region 心跳返回

                try
                {
                    if(jsData["gatewayType"] != null)
                    {
                        // Only replies tagged gatewayType 3 update the session id; replies
                        // carrying any other gatewayType leave it unchanged.
                        if (string.Concat(jsData["gatewayType"], string.Empty) == 3.ToString())
                        {
                            if (jsData["sessionId"] != null)
                                if (SessionID_MonitorWebsocket != jsData["sessionId"].ToString())
                                    SessionID_MonitorWebsocket = jsData["sessionId"].ToString();
                        }
                    }
                }
                catch(Exception ex)
                {
                    LogHelper.WriteLog("监控网关的sessionid赋值出现错误:" + ex.ToString(),"");
                }
                #endregion
            }

            if (string.Concat(jsData["type"], string.Empty) == "5")
            {
                // Rank pushes are deserialized with Newtonsoft, and a null data member skips the
                // callback.
                Return_Rank_Websocket info = jsData.ToObject<Return_Rank_Websocket>();
                if (_DeviceMonitorRankAction != null && info.data != null)
                {
                    try
                    {
                        _DeviceMonitorRankAction(info.data);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(nameof(AnalysisDeviceMonitor) + " error", ex);
                    }
                }
            }
            if (string.Concat(jsData["type"], string.Empty) == "8")
            {
                // This field value is passed unchanged as the second argument to DisplayRankList.
                string displayAreaNew = string.Concat(jsData["electronicScreenFieldValue"], string.Empty);
                RankingListEntity displayRankAreaNew = new RankingListEntity();
                // Re-parses the raw text instead of reusing jsData, then walks every property of
                // "data". Keys "0", "1" and "2" are order lines sent to DisplayOrder, the five
                // known names fill the ranking entity, and other keys are logged. A value that
                // fails int.Parse is logged and the loop moves on, leaving that field at its
                // default.
                foreach (JProperty item in ((JObject)JsonConvert.DeserializeObject(strMessage)).Value<JObject>("data").Properties())
                {
                    try
                    {
                        switch (item.Name.ToString())
                        {
                            case "0":
                            case "1":
                            case "2":
                                string orderInfoNew = ((object)item.Value).ToString();
                                // The half-second pause runs on the WebSocket's message thread for
                                // each of the three order keys, so a full screen push delays later
                                // messages by up to 1.5 s.
                                Thread.Sleep(500);
                                LogHelper.WriteLog("收到监控网关websocket推送的电子屏信息: " +  orderInfoNew,"");
                                DisplayOrder?.Invoke(orderInfoNew);
                                break;
                            case "avgEfficiency":
                                displayRankAreaNew.avgEfficiency = int.Parse(((object)item.Value).ToString());
                                break;
                            case "avgEfficiencyRank":
                                displayRankAreaNew.avgEfficiencyRank = int.Parse(((object)item.Value).ToString());
                                break;
                            case "frequencyRank":
                                displayRankAreaNew.frequencyRank = int.Parse(((object)item.Value).ToString());
                                break;
                            case "lastHourAvgEfficiency":
                                displayRankAreaNew.lastHourAvgEfficiency = int.Parse(((object)item.Value).ToString());
                                break;
                            case "wholeTopEfficiency":
                                displayRankAreaNew.wholeTopEfficiency = int.Parse(((object)item.Value).ToString());
                                break;
                            default:
                                LogHelper.WriteLog("收到监控网关websocket推送的其他信息: " + item.Name.ToString() +",Value:" + ((object)item.Value).ToString(),"");
                                break;
                        }
                    }
                    catch(Exception ex)
                    {
                        LogHelper.WriteLog(string.Format("处理电子屏信息出错，接收到电子屏信息详情:{0},Value:{1},函数名【AnalysisDeviceMonitor】,异常详情: {2}", item.Name.ToString(), ((object)item.Value).ToString(), ex),"");
                    }
                }
                DisplayRankList?.Invoke(displayRankAreaNew, displayAreaNew);
                // Screen pushes return here, so they neither trigger the first device-state upload
                // nor report the connection as up.
                return;
            }
            //这样的话只有运维平台起来之后才会上传
            if (bIsFirst)
            {
                // Every status-less message except type "8" reaches this point, so the first
                // heartbeat reply, rank push or log request triggers the one-time upload.
                LogHelper.WriteLog("初次设备状态信息上传","");
                DeviceStateDetailUpload();
                bIsFirst = false;
            }
            Get_Connect_Return info_Connect = jsData.ToObject<Get_Connect_Return>();
            // Any such message reports the monitor gateway as connected (true) to the registered
            // callback.
            if (_DeviceMonitorConnectObjAction != null)
            {
                try
                {
                    _DeviceMonitorConnectObjAction(true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(nameof(AnalysisDeviceMonitor) + " error", ex);
                }
            }
        }
        /// <summary>
        /// 解析websoket反馈回来的数据
        /// </summary>
        /// <param name="strMessage">反馈的数据</param>
        /// <returns></returns>
        private bool AnalysisDeviceMonitor(string strMessage)
        {
            try
            {
                LogHelper.Monitor($"监控网关websocket收到信息: {strMessage}");

                // Recorded before parsing, so even a malformed message counts as a sign of life
                // for the timeout check.
                msDateTimeRecv = DateTime.Now;
                // Setting Interval on a running System.Timers.Timer restarts its countdown. Each
                // received message therefore pushes the next heartbeat a full 30 s away and undoes
                // the 10000 ms back-off set during reconnects.
                myMonitorTimerForDeviceMonitor.Interval = timeSpan;

                JObject jsData = JObject.Parse(strMessage);
                // The presence of a "status" property separates replies to this client's own
                // actions (opCode replies) from gateway pushes and heartbeat replies.
                if (jsData.Property("status") == null)
                {
                    //解析心跳，设置连接状态
                    MonitorMessageWithStatus(jsData, strMessage);
                    return true;
                }
                else
                    //解析打码成功后反方向发送过来的websocket
                {
                    // Only opCode 5 and 171 reach a callback, and they use the same upload and
                    // outbound handlers as the business gateway. A non-numeric opCode throws, and
                    // the method returns false.
                    Return_Data_Websocket info = Newtonsoft.Json.JsonConvert.DeserializeObject<Return_Data_Websocket>(strMessage);
                    if (int.Parse(info.opCode) == 0) { }
                    else if (int.Parse(info.opCode) == 1) { }
                    else if (int.Parse(info.opCode) == 2) { }
                    else if (int.Parse(info.opCode) == 3) { }
                    else if (int.Parse(info.opCode) == 4) { }
                    else if (int.Parse(info.opCode) == 5)//上包
                    {
                        if (_getOnObjAction != null)
                        {
                            try
                            {
                                _getOnObjAction(info);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(AnalysisDeviceMonitor) + " error", ex);
                            }
                        }
                    }
                    else if (int.Parse(info.opCode) == 171)//出站下车
                    {
                        if (_Outbound_GetoffObjAction != null)
                        {
                            try
                            {
                                _Outbound_GetoffObjAction(info);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(AnalysisDeviceMonitor) + " error", ex);
                            }
                        }
                    }
                    else if (int.Parse(info.opCode) == 172) { }
                    else if (int.Parse(info.opCode) == 173) { }
                    else { }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("监控网关websocket解析出错，函数名【AnalysisDeviceMonitor】，异常详情: " + ex.ToString(), "");
                return false;
            }
        }

        public void DeviceMonitorQueryJGConnectState(Object source, ElapsedEventArgs e)
        {
            try
            {
                // The heartbeat body carries the MAC, type 2, gatewayType 3 and the last session
                // id, serialized with JavaScriptSerializer.
                Get_Connect_State info = new Get_Connect_State();
                info.mac = m_strMac;
                info.type = 2;
                info.gatewayType = 3;
                info.sessionId = SessionID_MonitorWebsocket;
                //实例化Serialize
                JavaScriptSerializer jsonSer = new JavaScriptSerializer();
                string jsonText = jsonSer.Serialize(info);
                // Stamped before the state check, so on failure the gap below measures the time
                // since the last message arrived.
                msDateTimeSend = DateTime.Now;
                // A closed or unresponsive socket is turned into an exception, so the catch below
                // applies one timeout rule to both send errors and dead links.
                if (wsDeviceMonitorSocket.ReadyState == WebSocketState.Open && wsDeviceMonitorSocket.IsAlive)
                {
                    wsDeviceMonitorSocket.Send(jsonText);
                    LogHelper.Monitor("发送监控网关心跳");
                }
                else
                {
                    throw new Exception("监控网关连接断开");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("监控网关websocket发送心跳失败，函数名【DeviceMonitorQueryJGConnectState】，异常详情: " + ex, "");
                TimeSpan ts = msDateTimeSend.Subtract(msDateTimeRecv);
                // Reconnects only after connectOverTimer seconds of silence. Example: last message
                // at t=0 s and a failed heartbeat at t=30 s give 30 ≥ 15, so it reconnects; a
                // failure at t=10 s only logs and waits for the next tick. Nothing happens while
                // no connect callback is registered.
                if (ts.TotalSeconds >= connectOverTimer)
                {
                    if (_DeviceMonitorConnectObjAction != null)
                    {
                        try
                        {
                            wsDeviceMonitorSocket.Close();
                            // The 10 s interval brings the next tick sooner while the new socket
                            // is built; the first received message restores timeSpan.
                            myMonitorTimerForDeviceMonitor.Interval = 10000;
                            // The reconnect runs on its own thread, so its waiting Connect does
                            // not hold this timer callback.
                            Thread mythread = new Thread(() =>
                            {
                                DeviceMonitorReConnect();
                            });
                            mythread.Start();
                            // Fires after the reconnect thread has started, so it may run before
                            // or after the new socket reports its own result.
                            _DeviceMonitorConnectObjAction(false);
                        }
                        catch (Exception ex2)
                        {
                            LogHelper.Error(nameof(DeviceMonitorQueryJGConnectState) + " error", ex2);
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("监控网关时间未到，暂不重连，等待下次触发");
                }
            }
        }

        /// <summary>
        /// 设备状态信息文件上传
        /// </summary>
        public void DeviceStateDetailUpload()
        {
            try
            {
                if (bIsNewDeviceInfoUpload)
                {
                    // Takes one queued status request per call; a null result means there is
                    // nothing to send.
                    CameraInfoRequest request = DeviceMonitorDataUpload.QueueDeviceStatus.Dequeue();
                    if (request != null)
                    {
                        try
                        {
                            if (wsDeviceMonitorSocket.IsAlive)
                            {
                                string json = JsonConvert.SerializeObject(request);
                                LogHelper.WriteLog("发送设备状态信息：" + json, "");
                                wsDeviceMonitorSocket.Send(json);
                                // curTime is treated as Unix milliseconds. Multiplying by 10000
                                // gives ticks, and 621355968000000000 is the tick count of the
                                // Unix epoch, so curTime 1000 gives one second past the epoch. The
                                // formatted time is passed with status "0" to
                                // UpdateDeviceStatusStatus.
                                ExpWayBillCheckDAL.UpdateDeviceStatusStatus("0", new DateTime(request.body.curTime * 10000L + 621355968000000000L).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        catch(Exception ex)
                        {
                            LogHelper.Error(nameof(bIsNewDeviceInfoUpload) + " error", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("监控网关设备状态信息上传处理失败，函数名【DeviceStateDetailUpload】，异常详情: " + ex, "");
            }
        }

        public void DeviceStateUpload(Object source, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// 上传设备状态信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static bool MonitorDeviceDataUpload(CameraInfoRequest request)
        {
            try
            {
                // Returns true in every case; a send failure, or a socket that has not been
                // created yet, is only logged.
                if (bIsNewDeviceInfoUpload)
                {
                    string json = JsonConvert.SerializeObject(request);
                    wsDeviceMonitorSocket.Send(json);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(nameof(MonitorDeviceDataUpload) + " error", ex);
            }
            return true;
        }
    }
}
