/*
 * Maintains the WebSocket to the business gateway addressed by the WCS IP and port, named the
 * three-segment-code gateway here. It sends a 30 s heartbeat with gatewayType 2 and reconnects
 * after 14 s of silence. AnalysisThreeSegmentCode sorts each message: heartbeat replies update the
 * session id and the connection light, typed pushes (3 port, 4 volume, 7 layer, 9 and 10 live
 * data) go to their callbacks, and messages with a "status" property are opCode replies. The light
 * is one int callback: 0 up, 1 when a reply carries serverConnectFlag "0", and 2 lost. A TCP
 * heartbeat variant drives the same callback.
 */
using Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using System.Threading;
using WebSocketSharp;
using System.Timers;
using common;
using common.Tcp;
using BizEntity;
using Timer = System.Timers.Timer;

namespace MyWebSocket
{
    public partial class MyWebSocketClass
    {
        //通知格口回调
        private Action<Return_Port_Websocket> _ThreeSegmentCodePortObjAction;
        //添加和监控网关的连接回调
        private Action<int> _ThreeSegmentCodeConnectObjAction;
        private Action<WebSocketVolumnInfo> _ThreeSegmentCodeVolumnAction;//方量回调

        /// <summary>
        /// Heartbeat timer for this gateway, created on the first start. Both the WebSocket failure
        /// path and the TCP reply handler change its Interval.
        /// </summary>
        Timer myTimerForThreeSegmentCode;
        Timer myMonitorTimerForThreeSegmentCode;
        private string m_strThreeSegmentCodeUrl = "";
        /// <summary>
        /// Lets the heartbeat timer and the initial online flag be set up only on the first start.
        /// </summary>
        private bool m_bFirstForThreeSegmentCode = true;


        private WebSocket wsThreeSegmentCodeSocket;
        private WebSocket ThreeSegmentMainMonitorSocket;
        private DalreNo.TcpClient.MyTcpSocket _myTcpSocket;

        private string SessionID_ThreeSegmentCode = ""; //websocket链接后返回的ID来自打包网关
        private DateTime tsDateTimeSend = DateTime.Now;
        private DateTime tsDateTimeRecv = DateTime.Now;

        public void RegisterThreeSegmentCodeVolumnCallBack(Action<WebSocketVolumnInfo> obj)
        {
            // Replaces any earlier volume callback; it is called for type "4" pushes whose data
            // member is not null.
            _ThreeSegmentCodeVolumnAction = obj;
        }


        private void ThreeSementCodeMainMonitorWebSocketClose(object sender, CloseEventArgs e)
        {
            // Clears the static flag that ThreeSegmentCodeReConnect checks, so reconnects stop
            // until the flag is set to true again.
            ThreeSegmentCodeMainServerOnline = false;
        }

        public void ThreeSegmentCodeMonitorWebSocket(Object source, ElapsedEventArgs e)
        {
        }
        //通知格口回调
        public void ThreeSegmentCodeRegisterPortCallBack(Action<Return_Port_Websocket> obj)
        {
            // Replaces any earlier port callback; it is called for type "3" notices.
            _ThreeSegmentCodePortObjAction = obj;
        }

        /// <summary>
        /// 添加和监控网关的连接
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterThreeSegmentCodeConnectCallBack(Action<int> obj)
        {
            // The callback is invoked without a null check in several places, so it must be set
            // before StartThreeSegmentCodeWebSocket runs.
            _ThreeSegmentCodeConnectObjAction = obj;
        }

        //websocket 关闭 重新连接
        private bool ThreeSegmentCodeWebSocketClose()
        {
            try
            {
                // Any exception from the reconnect becomes a false return; no retry is made here.
                ThreeSegmentCodeReConnect();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #region 
        //网关重连（主备切换完成之后）
        public void ThreeSegmentCodeReConnect()
        {
            LogHelper.WriteLog("三段码网关websocket重连开始: ", "");
            // While the flag is false, only the start log is written. The flag is set to true only
            // when the first start connected.
            if (ThreeSegmentCodeMainServerOnline)
            {
                try
                {
                    // Host and port come from the WCS config, and the path ends in 2, matching the
                    // gatewayType 2 used in this socket's heartbeats and session checks. Example:
                    // "h:81" with MAC "AA" gives a URL ending in /client/ws/AA/2. The shared
                    // m_strUrl is overwritten.
                    string strIP = ToolsSystemConfig.GetConfig().WscConfig.WcsIP + ":" + ToolsSystemConfig.GetConfig().WscConfig.WcsPort;
                    m_strUrl = string.Format("ws://{0}/Norrarel_BusiGateway/client/ws/{1}/{2}", strIP, m_strMac, 2);
                    HttpTransport.MyHttpTransport.RefreshServerIpAndPort();
                    StartThreeSegmentCodeWebSocket(m_strUrl, m_strMac);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("三段码网关重连异常，函数名【ThreeSegmentCodeReConnect】，异常详情: " + ex, "");
                }
            }
        }
        #endregion

        /// <summary>
        /// 三段码开启websocket，返回给三段码打码的信息
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="strMac"></param>
        public void StartThreeSegmentCodeWebSocket(string strUrl, string strMac)
        {
            try
            {
                m_strThreeSegmentCodeUrl = strUrl;
                m_strMac = strMac;

                // A new socket with a new OnMessage handler is built on every start. The heartbeat
                // failure path closes the previous one before it reconnects.
                wsThreeSegmentCodeSocket = new WebSocket(strUrl);  //创建连接，还没开始连接
                wsThreeSegmentCodeSocket.OnMessage += (sender, e) =>
                {
                    AnalysisThreeSegmentCode(e.Data);
                };
                wsThreeSegmentCodeSocket.Connect();     //开始连接，也可以不用Connect，发送信息之前也会自动连接
                // Connect waits for the handshake, so this state is the final result. A failure
                // reports 2 through the connect callback.
                if (wsThreeSegmentCodeSocket.ReadyState == WebSocketState.Open && wsThreeSegmentCodeSocket.IsAlive)
                {
                    LogHelper.WriteLog("三段码网关websocket连接成功.", "");
                }
                else
                {
                    LogHelper.WriteLog("三段码网关websocket连接失败.", "");
                    _ThreeSegmentCodeConnectObjAction(2);
                }

                try
                {
                    // The configured server state is pushed after every start attempt, whether or
                    // not this connect succeeded.
                    if(ServerRefresh != null)
                        ServerRefresh(ToolsSystemConfig.GetConfig().ServerConfig.ServerState);
                }
                catch(Exception ex)
                {
                    LogHelper.WriteLog("三段码网关状态刷新失败，异常详情: " + ex, "");
                }

                if (m_bFirstForThreeSegmentCode)
                {
                    // The online flag is raised only when the first connect succeeded. If that
                    // first connect fails, the flag stays false and ThreeSegmentCodeReConnect only
                    // logs.
                    if (wsThreeSegmentCodeSocket.ReadyState == WebSocketState.Open && wsThreeSegmentCodeSocket.IsAlive)
                    {
                        ThreeSegmentCodeMainServerOnline = true;
                    }
                    m_bFirstForThreeSegmentCode = false;
                    // timeSpan is 30000 ms. The timer is created only here, and later reconnects
                    // change only its Interval.
                    myTimerForThreeSegmentCode = new Timer(timeSpan);
                    myTimerForThreeSegmentCode.Elapsed += new ElapsedEventHandler(ThreeSegmentCodeQueryJGConnectState);
                    myTimerForThreeSegmentCode.AutoReset = true;   //循环执行
                    myTimerForThreeSegmentCode.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("三段码网关websocket启动失败，函数名【StartThreeSegmentCodeWebSocket】，异常详情: " + ex, "");
            }
        }

        /// <summary>
        /// 三段码解析websoket反馈回来的数据
        /// </summary>
        /// <param name="strMessage">反馈的数据</param>
        /// <returns></returns>
        private bool AnalysisThreeSegmentCode(string strMessage)
        {
            try
            {
                // JavaScriptSerializer builds the typed volume, layer and opCode models, while the
                // routing below reads the Newtonsoft JObject.
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                // A message that is not a JSON object fails this cast or parse, and the method
                // returns false from the outer catch.
                JObject joData = (JObject)JsonConvert.DeserializeObject(strMessage);
                common.LogHelper.Monitor("三段码网关WebSocket收到数据: " + strMessage);

                //解析心跳，设置连接状态
                if (joData.Property("status") == null)
                {
                    if (string.Concat(joData["type"], string.Empty) == "2")
                    {
                        #region 心跳返回

                        try
                        {
                            if(joData["gatewayType"] != null)
                            {
                                // Only replies tagged gatewayType 2 update this session id, so the
                                // business (1) and monitor (3) ids stay separate.
                                if (string.Concat(joData["gatewayType"], string.Empty) == 2.ToString())
                                {
                                    if (joData["sessionId"] != null)
                                        if (SessionID_ThreeSegmentCode != joData["sessionId"].ToString())
                                            SessionID_ThreeSegmentCode = joData["sessionId"].ToString();
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            LogHelper.WriteLog("三段码网关的sessionid赋值出现错误: " + ex.ToString(), "");
                        }

                        try
                        {
                            // serverConnectFlag "0" shows light 1 and stops processing, so that
                            // reply never reaches the state-0 branch at the end. With any other
                            // flag the heartbeat reply falls through to the final else and shows
                            // 0.
                            if (joData["data"]?["serverConnectFlag"]?.Value<string>() == "0")
                            {
                                _ThreeSegmentCodeConnectObjAction(1);
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("三段码网关的serverConnectFlag赋值出现错误: " + ex.ToString(), "");
                        }
                        #endregion
                    }

                    try
                    {
                        // Every status-less message is checked for data.optFlag. When "data" is
                        // missing the lookup throws, and only this step is logged and skipped.
                        var optFlagObject = joData["data"]["optFlag"]?.ToString();

                        if (GlobalConfig.CurrentLatticeScheme != null)
                        {
                            // The scheme's optFlag is replaced and OnOptChange raised only when
                            // the value differs. Example: scheme "A" and message "B" set "B" and
                            // raise the event once, and a second "B" changes nothing. A message
                            // without optFlag yields null, which also counts as a change from "A".
                            if (GlobalConfig.CurrentLatticeScheme != null && GlobalConfig.CurrentLatticeScheme?.optFlag != optFlagObject)
                            {
                                GlobalConfig.CurrentLatticeScheme.optFlag = optFlagObject;
                                Global.EventManager.EventManager.GlobalEvent.OnOptChange(optFlagObject);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("三段码网关的optFlag赋值出现错误: " + ex.ToString(), "");
                    }

                    // A message without "type" throws here and ends in the outer catch.
                    if (joData["type"].ToString() == "3")//通知格口
                    {
                        Return_Port_Websocket model = new Return_Port_Websocket();
                        model.mac = joData["mac"].ToString();
                        model.type = int.Parse(joData["type"].ToString());
                        model.data = new Return_Port_Data();
                        model.data.wayBillNo = joData["data"]["wayBillNo"].ToString();
                        // latticeNo must be an integer string; otherwise int.Parse throws and the
                        // port callback is not called.
                        model.data.latticeNo = int.Parse(joData["data"]["latticeNo"].ToString());
                        model.data.daTouBi = joData["data"]["daTouBi"].ToString();
                        // The five extend fields are optional and stay unset when absent.
                        if (joData["data"]["extend1"] != null)
                        {
                            model.data.extend1 = joData["data"]["extend1"].ToString();
                        }
                        if (joData["data"]["extend2"] != null)
                        {
                            model.data.extend2 = joData["data"]["extend2"].ToString();
                        }
                        if (joData["data"]["extend3"] != null)
                        {
                            model.data.extend3 = joData["data"]["extend3"].ToString();
                        }
                        if (joData["data"]["extend4"] != null)
                        {
                            model.data.extend4 = joData["data"]["extend4"].ToString();
                        }
                        if (joData["data"]["extend5"] != null)
                        {
                            model.data.extend5 = joData["data"]["extend5"].ToString();
                        }

                        if (_ThreeSegmentCodePortObjAction != null)
                        {
                            try
                            {
                                _ThreeSegmentCodePortObjAction(model);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(AnalysisThreeSegmentCode) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "4")
                    {
                        // Volume and layer models reach their callbacks only when the parsed data
                        // member is not null.
                        Return_Volumn_Websocket info = serializer.Deserialize<Return_Volumn_Websocket>(strMessage);
                        if (_ThreeSegmentCodeVolumnAction != null && info.data != null)
                        {
                            try
                            {
                                _ThreeSegmentCodeVolumnAction(info.data);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(AnalysisThreeSegmentCode) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "7")//层信息推送
                    {
                        Return_VoiceLayer_Websocket info = serializer.Deserialize<Return_VoiceLayer_Websocket>(strMessage);
                        if (_VoiceLayerInfo != null && info.data != null)
                        {
                            try
                            {
                                _VoiceLayerInfo(info.data);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(AnalysisThreeSegmentCode) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "9" || joData["type"].ToString() == "10")//实时数据复制到前端
                    {
                        // Types "9" and "10" are passed on as the unchanged raw text.
                        if (WebSocketDataSend != null)
                        {
                            try
                            {
                                WebSocketDataSend(strMessage);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(AnalysisThreeSegmentCode) + " error", ex);
                            }
                        }
                    }
                    else
                    {
                        //解析打码websocket返回信息
                        if (_ThreeSegmentCodeConnectObjAction != null)
                        {
                            try
                            {
                                // Every other typed message, including ordinary heartbeat replies,
                                // marks the link as up.
                                _ThreeSegmentCodeConnectObjAction(0);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error("三段码网关websocket连接状态传至主界面失败，异常详情: ", ex);
                            }
                        }
                    }
                }
                else
                {
                    // Only opCode 5 and 171 reach a callback, and they use the same upload and
                    // outbound handlers as the business gateway. A non-numeric opCode throws, and
                    // the method returns false.
                    Return_Data_Websocket info = serializer.Deserialize<Return_Data_Websocket>(strMessage);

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
                                LogHelper.Error(nameof(AnalysisThreeSegmentCode) + " error", ex);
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
                                LogHelper.Error(nameof(AnalysisThreeSegmentCode) + " error", ex);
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
                LogHelper.WriteLog("解析三段码网关websocket返回数据失败，函数名【AnalysisThreeSegmentCode】，异常详情: " + ex, "");
                return false;
            }
        }

        /// <summary>
        /// TCP variant of the three-segment-code heartbeat. It lazily creates the socket from
        /// GlobalConfig.WcsGatewayIpPort and returns early until that is available.
        /// </summary>
        private void ThreeSegmentCodeQueryJGConnectState_V2()
        {
            // Serialises calls, so only one thread at a time creates the socket and sends.
            lock (ThreeSegmentCodeQueryJGConnectState_V2Lock)
            {
                try
                {
                    // Monitor is re-entrant, so TryEnter on a lock already held by this thread
                    // always succeeds. It adds a second hold, which is released right away,
                    // so the surrounding lock releases the only remaining one.
                    if (!System.Threading.Monitor.TryEnter(ThreeSegmentCodeQueryJGConnectState_V2Lock))
                    {
                        return;
                    }
                    System.Threading.Monitor.Exit(ThreeSegmentCodeQueryJGConnectState_V2Lock);

                    if (_myTcpSocket == null)
                    {
                        // Until the gateway address is known, the call logs and returns without
                        // touching the connection light.
                        if (GlobalConfig.WcsGatewayIpPort == null)
                        {
                            LogHelper.WriteLog("三段码网关心跳数据缺失，暂时无法处理心跳");
                            return;
                        }

                        _myTcpSocket = new DalreNo.TcpClient.MyTcpSocket(GlobalConfig.WcsGatewayIpPort);
                        _myTcpSocket.Title = "三段码";
                        // Any reply counts as a live link: it resets the receive time, restarts
                        // the heartbeat countdown at timeSpan and shows state 0. This requires
                        // myTimerForThreeSegmentCode, which only the first WebSocket start
                        // creates.
                        _myTcpSocket.ReceiveData = (str) =>
                        {
                            LogHelper.WriteLog("三段码网关心跳返回"+str);
                            tsDateTimeRecv = DateTime.Now;
                            myTimerForThreeSegmentCode.Interval = timeSpan;
                            SetThreeSegmentCodeConnectStatus(0);
                        };
                        // A dropped TCP link shows state 2.
                        _myTcpSocket.OnDisconnect = () =>
                        {
                            SetThreeSegmentCodeConnectStatus(2);
                        };
                        _myTcpSocket.Connect();
                    }

                    // Same "8612" body as the monitor TCP heartbeat, except that deviceType comes
                    // from GlobalConfig.CurrentDeviceType and CompName is not defaulted.
                    var info = new
                    {
                        mty = "8612",//接口文档里面这地方跟其余的不同，type定义为mty
                        orderDate = Guid.NewGuid().ToString("N"),
                        ip = Global.GlobalConfig.LocalIPv4,
                        remark = "",
                        mac = GlobalConfig.LocalMac,
                        compName = Global.GlobalConfig.CompName,
                        deviceType = Global.GlobalConfig.CurrentDeviceType  //设备类型   分拣/装车扫描/装车称重/信息屏
                    };

                    var result = _myTcpSocket.Send(info);
                    // A positive return from Send shows 0, and zero or a negative value shows 2.
                    SetThreeSegmentCodeConnectStatus(result > 0 ? 0 : 2);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(nameof(ThreeSegmentCodeQueryJGConnectState_V2) + " Error", ex);
                    SetThreeSegmentCodeConnectStatus(2);
                }
            }
        }

        private void SetThreeSegmentCodeConnectStatus(int stauts)
        {
            // Any exception from the callback, including a null one, is logged here and does not
            // reach the caller.
            LogHelper.WriteLog("设置主界面三段码灯状态");
            try
            {
                _ThreeSegmentCodeConnectObjAction(stauts);
            }
            catch (Exception ex)
            {
                LogHelper.Error("设置主界面三段码状态灯颜色失败，函数名【SetThreeSegmentCodeConnectStatus】，异常详情: ", ex);
            }
        }

        /// <summary>
        /// 三段码websocket的心跳
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void ThreeSegmentCodeQueryJGConnectState(Object source, ElapsedEventArgs e)
        {
            try
            {
                // The heartbeat body carries the MAC, type 2, gatewayType 2 and the last session
                // id from a gatewayType 2 reply.
                Get_Connect_State info = new Get_Connect_State();
                info.mac = m_strMac;
                info.type = 2;
                info.gatewayType = 2;
                info.sessionId = SessionID_ThreeSegmentCode;
                //实例化Serialize
                JavaScriptSerializer jsonSer = new JavaScriptSerializer();
                string jsonText = jsonSer.Serialize(info);
                // Stamped before the state check, so on failure the gap below is the time since
                // tsDateTimeRecv was last set.
                tsDateTimeSend = DateTime.Now;
                if (wsThreeSegmentCodeSocket.ReadyState == WebSocketState.Open && wsThreeSegmentCodeSocket.IsAlive)
                {
                    wsThreeSegmentCodeSocket.Send(jsonText);
                    LogHelper.Monitor("发送三段码心跳");
                }
                else
                {
                    throw new Exception("三段码连接断开");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("三段码网关websocket心跳发送失败，函数名【QueryJGConnectState】，异常详情: " + ex, "");
                TimeSpan ts = tsDateTimeSend.Subtract(tsDateTimeRecv);
                // More than 14 s of silence triggers a reconnect. Example: last reply at t=0 s and
                // a failed heartbeat at t=30 s give 30 > 14; at t=10 s the handler only logs and
                // waits for the next tick.
                if (ts.TotalSeconds > 14)
                {
                    if (_ThreeSegmentCodeConnectObjAction != null)
                    {
                        try
                        {
                            // When the business gateway uses this same host and port (bIsMsSameTs
                            // from StartWebSocket), its light is also set to 2.
                            if(bIsMsSameTs)
                                _ConnectObjAction(2);
                            wsThreeSegmentCodeSocket.Close();
                            // A 10 s back-off applies to the next tick until a received reply
                            // restores timeSpan.
                            myTimerForThreeSegmentCode.Interval = 10000;
                            // The reconnect runs on a new thread, so its waiting Connect does not
                            // hold the timer callback.
                            Thread mythread = new Thread(() =>
                            {
                                ThreeSegmentCodeReConnect();
                            });
                            mythread.Start();
                            _ThreeSegmentCodeConnectObjAction(2);
                        }
                        catch (Exception ex2)
                        {
                            LogHelper.Error(nameof(ThreeSegmentCodeQueryJGConnectState) + " error",ex2);
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("三段码重连时间未到，暂时不重连，等待下次触发");
                }
            }
        }
    }
}
