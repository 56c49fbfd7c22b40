/*
 * Holds the business gateway WebSocket with main/backup failover, the fields and static display
 * hooks shared by the other parts of the class, and the callback registration methods. On its
 * first call, StartWebSocket starts two timers that fire every timeSpan. QueryJGConnectState sends
 * heartbeats and reconnects after 14 s of silence. MonitorWebSocket probes whichever of the main
 * and backup servers is marked offline and switches over when one comes back. reConnect chooses
 * main, then backup, and records the choice in ServerConfig.ServerState as 1, 2, or 0 for none.
 * Analysis routes messages by "type", or by opCode when a "status" property is present.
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
using WebSocketSharp;
using System.Timers;
using common;
using common.Tcp;
using BizEntity;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.BusinessModel;
using Timer = System.Timers.Timer;

namespace MyWebSocket
{
    public partial class MyWebSocketClass
    {


        /// <summary>
        /// Read by ThreeSegmentCodeReConnect; it is set when the three-segment socket's first
        /// connect succeeds and cleared by that socket's close handler.
        /// </summary>
        static bool ThreeSegmentCodeMainServerOnline = false;


        static bool bIsNewDeviceInfoUpload = true;

        /// <summary>
        /// Shared by all three WebSockets. Each Start method overwrites it with the MAC it is
        /// given, and every heartbeat sends the current value.
        /// </summary>
        private string m_strMac = "";
        /// <summary>
        /// Written by StartWebSocket and by every reconnect path, including the monitor and
        /// three-segment ones, so it holds the last URL any of them built.
        /// </summary>
        private string m_strUrl = "";
        private bool m_bFirst = true;
        /// <summary>
        /// True when the business server and the WCS config name the same IP and port; a
        /// three-segment timeout then also turns the business light to 2.
        /// </summary>
        private bool bIsMsSameTs;
        /// <summary>
        /// Session id from the last gatewayType 1 heartbeat reply, sent back with each business
        /// heartbeat.
        /// </summary>
        private string SessionID_QueryJG = "";
        private DateTime dateTimeSend = DateTime.Now;
        /// <summary>
        /// Set at the start of Analysis for every message, even one that then fails to parse.
        /// </summary>
        private DateTime dateTimeRecv = DateTime.Now;

        /// <summary>
        /// Static display hooks are shared by every instance of the class, and assigning one
        /// replaces the previous handler.
        /// </summary>
        public static Action<string> DisplayOrder;
        public static Action<List<string>> DisplayUnloader;
        public static Action<RankingListEntity,string> DisplayRankList;
        public static Action<string> WebSocketDataSend;
        public static Action<JObject> WeightInfoNoticeReadCode;
        /// <summary>
        /// Shared interval for the WebSocket heartbeats, the failover probe and both TCP channels;
        /// 30000 ms is 30 s.
        /// </summary>
        static int timeSpan = 30000;//心跳30s一次

        #region 回调函数
        private Action<ResultModel<BigNumnberModel>> _bigNumberAction;//大屏数据回调
        private Action<Return_Data_Websocket> _getOnObjAction;//上包回调
        private Action<Return_Data_Websocket> _CreateObjAction;//下包回调
        private Action<Return_Data_Websocket> _AcceptPacketObjAction;
        private Action<Return_Data_Websocket> _Outbound_GetoffObjAction;//出站下车回调
        private Action<Return_Data_Websocket> _Arrival_GetoffObjAction;
        private Action<Return_Data_Websocket> _PickUpPackageObjAction;
        private Action<Return_Data_Websocket> _ArriveCarObjAction;
        private Action<Return_Data_Websocket> _DepartObjAction;
        private Action<Return_Data_Websocket> _ResolveCarObjAction;
        private Action<Return_Data_Websocket> _SealCarObjAction;

        private Action<Return_Port_Websocket> _PortObjAction;//通知格口回调
        private Action<RankInfo> _RankAction;//排名回调
        private Action<WebSocketVolumnInfo> _VolumnAction;//方量回调
        /// <summary>
        /// Business connection light: 0 up, 1 when a heartbeat reply carries serverConnectFlag "0",
        /// and 2 lost. A three-segment timeout may also set it to 2.
        /// </summary>
        private Action<int> _ConnectObjAction;//和监控网关连接回调
        private Action<KickOutResult> _KickOutAction;//踢出登录
        /// <summary>
        /// Receives ServerConfig.ServerState after each business or three-segment start, and when
        /// reConnect finds no server.
        /// </summary>
        private Action<int> ServerRefresh;//服务器状态更新
        private Action<VoiceLayerInfo> _VoiceLayerInfo;

        #endregion

        #region websocket获取websocket，江湖相逢websocket
        /// <summary>
        /// Current business socket, replaced by each StartWebSocket call.
        /// </summary>
        WebSocket ws;
        /// <summary>
        /// myTimer sends heartbeats and myMonitorTimer runs the main/backup probe; both are created
        /// once, on the first start.
        /// </summary>
        Timer myTimer;
        Timer myMonitorTimer;

        public void StartWebSocket(string strUrl, string strMac)
        {
            try
            {
                // bIsMsSameTs is recomputed on every start but is only ever set to true here, so
                // once true it stays true.
                if (ToolsSystemConfig.GetConfig().ServerConfig.ServerIP == ToolsSystemConfig.GetConfig().WscConfig.WcsIP && ToolsSystemConfig.GetConfig().ServerConfig.ServerPort == ToolsSystemConfig.GetConfig().WscConfig.WcsPort)
                    bIsMsSameTs = true;
                m_strUrl = strUrl;
                m_strMac = strMac;

                ws = new WebSocket(strUrl);  //创建连接，还没开始连接
                ws.OnMessage += (sender, e) =>
                {
                    Analysis(e.Data);
                };
                ws.Connect();     //开始连接，也可以不用Connect，发送信息之前也会自动连接
                // Only ReadyState is checked here, not IsAlive, and a failed connect is only
                // logged.
                if (ws.ReadyState == WebSocketState.Open)
                {
                    LogHelper.WriteLog("业务网关websoket连接成功.", "");
                }
                else
                {
                    LogHelper.WriteLog("业务网关websoket连接失败.", "");
                }

                // ServerState is pushed to the display after every start attempt.
                try
                {
                    if (ServerRefresh != null)
                        ServerRefresh(ToolsSystemConfig.GetConfig().ServerConfig.ServerState);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(nameof(StartWebSocket) + " error", ex);
                }

                if (m_bFirst)
                {
                    // MainServerOnline is raised only when the first connect succeeded.
                    if (ws.ReadyState == WebSocketState.Open)
                    {
                        MainServerOnline = true;
                    }
                    m_bFirst = false;
                    // Created only on the first call; later starts and reconnects reuse these
                    // timers, so heartbeat and probe keep their 30 s rhythm.
                    myTimer = new Timer(timeSpan);
                    myTimer.Elapsed += new ElapsedEventHandler(QueryJGConnectState);
                    myTimer.AutoReset = true;   //循环执行
                    myTimer.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；

                    myMonitorTimer = new Timer(timeSpan);
                    myMonitorTimer.Elapsed += new ElapsedEventHandler(MonitorWebSocket);
                    myMonitorTimer.AutoReset = true;   //循环执行
                    myMonitorTimer.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("业务网关websocket连接错误，函数名【StartWebSocket】，异常详情: " + ex, "");
            }
        }
        #region 发送心跳带Other

        //发送心跳
        private static object ThreeSegmentCodeQueryJGConnectState_V2Lock = new object();
        #endregion

        /// <summary>
        /// Availability flags for the main and backup servers. MonitorWebSocket probes a server
        /// only while its flag is false, and WebSocketClose clears the flag of the server in use.
        /// </summary>
        static bool MainServerOnline = false;
        static bool BackServerOnline = false;

        public void QueryJGConnectState(Object source, ElapsedEventArgs e)
        {
            try
            {
                Get_Connect_State info = new Get_Connect_State();
                info.mac = m_strMac;
                info.type = 2;
                // gatewayType 1 marks the business heartbeat; only replies tagged 1 update
                // SessionID_QueryJG.
                info.gatewayType = 1;
                info.sessionId = SessionID_QueryJG;
                //实例化Serialize
                JavaScriptSerializer jsonSer = new JavaScriptSerializer();
                string jsonText = jsonSer.Serialize(info);
                dateTimeSend = DateTime.Now;
                ws.Send(jsonText);
                // The light is set to 0 right after a successful send, without waiting for a
                // reply.
                _ConnectObjAction?.Invoke(0);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("业务网关websocket心跳发送失败，函数名【QueryJGConnectState】，异常详情: " + ex, "");
                // The gap is measured from the last received message. Example: last message at t=0
                // s and a failing send at t=30 s give 30 > 14, so the socket is closed and
                // WebSocketClose runs on a new thread. At t=10 s the failure is only logged. No
                // reconnect happens while _ConnectObjAction is unregistered.
                TimeSpan ts = dateTimeSend.Subtract(dateTimeRecv);
                if (ts.TotalSeconds > 14)
                {
                    if (_ConnectObjAction != null)
                    {
                        try
                        {
                            ws.Close();
                            // WebSocketClose marks the server in use offline and calls reConnect,
                            // whose waiting Connect then runs off the timer thread.
                            Thread mythread = new Thread(() =>
                            {
                                WebSocketClose();
                            });
                            mythread.Start();
                            _ConnectObjAction(2);
                        }
                        catch (Exception ex2)
                        {
                            LogHelper.Error(nameof(QueryJGConnectState) + " error", ex2);
                        }
                    }
                }
            }
        }

        public void MonitorWebSocket(Object source, ElapsedEventArgs e)
        {
            // System.Timers.Timer can fire again while an earlier handler is still running.
            // Disabling it here keeps two probes with waiting Connect calls from overlapping, and
            // the last line re-enables it.
            myMonitorTimer.Enabled = false;
            // The main server is probed only while it is marked offline.
            if (!MainServerOnline)
            {
                string strIP = ToolsSystemConfig.GetConfig().ServerConfig.ServerIP + ":" + ToolsSystemConfig.GetConfig().ServerConfig.ServerPort;
                string strUrl = string.Format("ws://{0}/Norrarel_BusiGateway/client/ws/{1}/{2}", strIP, m_strMac, 1);
                try
                {
                    // Each probe builds a new socket and stores it in mainMonitorcocket; a
                    // successful probe leaves that socket open.
                    mainMonitorcocket = new WebSocket(strUrl);
                    mainMonitorcocket.Connect();     //开始连接，也可以不用Connect，发送信息之前也会自动连接
                    // A main server that comes back online takes over only when the client is not
                    // already on main (ServerState not 1). Example: with ServerState 2 (on
                    // backup), a main probe that opens closes the current socket, and reConnect
                    // moves the client to main.
                    if (mainMonitorcocket.ReadyState == WebSocketState.Open)
                    {
                        MainServerOnline = true;
                        if (ToolsSystemConfig.GetConfig().ServerConfig.ServerState != 1)
                        {
                            if (ws != null && ws.ReadyState == WebSocketState.Open)
                                ws.Close();
                            reConnect();
                        }
                    }
                    else
                    {
                        MainServerOnline = false;
                    }
                }
                catch
                {
                    MainServerOnline = false;
                }
            }

            if (!BackServerOnline)
            {
                string strIP = ToolsSystemConfig.GetConfig().ServerConfig.ServerBackIP + ":" + ToolsSystemConfig.GetConfig().ServerConfig.ServerBackPort;
                string strUrl = string.Format("ws://{0}/Norrarel_BusiGateway/client/ws/{1}/{2}", strIP, m_strMac, 1);
                try
                {
                    backMonitorcocket = new WebSocket(strUrl);
                    backMonitorcocket.Connect();     //开始连接，也可以不用Connect，发送信息之前也会自动连接
                    if (backMonitorcocket.ReadyState == WebSocketState.Open)
                    {
                        BackServerOnline = true;
                        // The backup takes over only when no server is in use (ServerState 0), so
                        // a client on main stays there. reConnect still prefers main if it is
                        // marked online.
                        if (ToolsSystemConfig.GetConfig().ServerConfig.ServerState == 0)
                        {
                            if (ws != null && ws.ReadyState == WebSocketState.Open)
                                ws.Close();
                            reConnect();
                        }
                    }
                    else
                    {
                        BackServerOnline = false;
                    }
                }
                catch
                {
                    BackServerOnline = false;
                }
            }
            // Re-armed for the next probe after both checks.
            myMonitorTimer.Enabled = true;
        }

        public void CloseWebSocket()
        {
            // Throws if StartWebSocket has not yet created ws.
            ws.Close();
        }

        //网关重连（主备切换完成之后）
        public void reConnect()
        {
            // Preference order is main if online, then backup, then none. ServerState is set
            // before StartWebSocket, so its ServerRefresh call shows the new state.
            if (MainServerOnline)
            {
                try
                {
                    string strIP = ToolsSystemConfig.GetConfig().ServerConfig.ServerIP + ":" + ToolsSystemConfig.GetConfig().ServerConfig.ServerPort;
                    m_strUrl = string.Format("ws://{0}/Norrarel_BusiGateway/client/ws/{1}/{2}", strIP, m_strMac, 1);
                    ToolsSystemConfig.GetConfig().ServerConfig.ServerState = 1;
                    HttpTransport.MyHttpTransport.RefreshServerIpAndPort();
                    StartWebSocket(m_strUrl, m_strMac);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("主业务网关websocket重连错误，函数名【reConnect】，异常详情: " + ex, "");
                }
            }
            else if (BackServerOnline)
            {
                try
                {
                    string strIP = ToolsSystemConfig.GetConfig().ServerConfig.ServerBackIP + ":" + ToolsSystemConfig.GetConfig().ServerConfig.ServerBackPort;
                    m_strUrl = string.Format("ws://{0}/Norrarel_BusiGateway/client/ws/{1}/{2}", strIP, m_strMac, 1);
                    ToolsSystemConfig.GetConfig().ServerConfig.ServerState = 2;
                    HttpTransport.MyHttpTransport.RefreshServerIpAndPort();
                    StartWebSocket(m_strUrl, m_strMac);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("备业务网关websocket重连错误，函数名【reConnect】，异常详情:" + ex, "");
                }
            }
            else
            {
                // With neither server available the state becomes 0 and the display is told. No
                // socket is started, and because both flags are false the probe timer keeps
                // checking both servers.
                ToolsSystemConfig.GetConfig().ServerConfig.ServerState = 0;

                try
                {
                    if (ServerRefresh != null)
                        ServerRefresh(ToolsSystemConfig.GetConfig().ServerConfig.ServerState);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(nameof(reConnect) + " error", ex);
                }
            }
        }

        private void MainMonitorWebSocketClose(object sender, CloseEventArgs e)
        {
            // Clears MainServerOnline, so the next MonitorWebSocket tick probes the main server
            // again.
            MainServerOnline = false;
        }

        private void BackMonitorWebSocketClose(object sender, CloseEventArgs e)
        {
            // Clears BackServerOnline, so the next MonitorWebSocket tick probes the backup server
            // again.
            BackServerOnline = false;
        }

        //websocket 关闭 重新连接
        private bool WebSocketClose()
        {
            try
            {
                // ServerState 1 means the main server is in use, so main is marked offline; any
                // other value, including 0, marks the backup offline. reConnect then picks
                // whichever server remains online.
                if (ToolsSystemConfig.GetConfig().ServerConfig.ServerState == 1)
                {
                    MainServerOnline = false;
                }
                else
                {
                    BackServerOnline = false;
                }
                reConnect();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 解析websoket反馈回来的数据
        /// </summary>
        /// <param name="strMessage">反馈的数据</param>
        /// <returns></returns>
        private bool Analysis(string strMessage)
        {
            try
            {
                dateTimeRecv = DateTime.Now;

                // A message that is not a JSON object fails the cast, and the method returns
                // false; the receive time above has already been updated.
                JObject joData = (JObject)JsonConvert.DeserializeObject(strMessage);
                LogHelper.Monitor("WebSocket_receiveMsg:" + strMessage);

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
                                // Only gatewayType 1 replies update the business session id.
                                if (string.Concat(joData["gatewayType"], string.Empty) == 1.ToString())
                                {
                                    if (joData["sessionId"] != null)
                                        if (SessionID_QueryJG != joData["sessionId"].ToString())
                                            SessionID_QueryJG = joData["sessionId"].ToString();
                                }
                            }

                            // serverConnectFlag "0" shows light 1 and returns. Otherwise the
                            // heartbeat reply falls through to the final else and shows 0.
                            if (joData["data"]?["serverConnectFlag"]?.Value<string>() == "0")
                            {
                                _ConnectObjAction(1);
                                return true;
                            }
                        }
                        catch(Exception ex)
                        {
                            LogHelper.WriteLog("主网关的sessionid赋值出现错误:" + ex.ToString(), "");
                        }
                        #endregion
                    }

                    // Port notices need mac, type, data.wayBillNo, a numeric data.latticeNo and
                    // data.daTouBi. If one is missing the code throws and the port callback is
                    // skipped. extend1 to extend5 are optional.
                    if (joData["type"].ToString() == "3")//通知格口
                    {
                        LogHelper.WriteLog("Websocket _PortObjAction" + strMessage, "");
                        Return_Port_Websocket model = new Return_Port_Websocket();
                        model.mac = joData["mac"].ToString();
                        model.type = int.Parse(joData["type"].ToString());
                        model.data = new Return_Port_Data();
                        model.data.wayBillNo = joData["data"]["wayBillNo"].ToString();
                        model.data.latticeNo = int.Parse(joData["data"]["latticeNo"].ToString());
                        model.data.daTouBi = joData["data"]["daTouBi"].ToString();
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

                        if (_PortObjAction != null)
                        {
                            try
                            {
                                _PortObjAction(model);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "5")//排名推送
                    {
                        // Types 5, 4, 6 and 7 are deserialized into their typed models and handed
                        // on only when the data member is not null.
                        Return_Rank_Websocket info = Newtonsoft.Json.JsonConvert.DeserializeObject<Return_Rank_Websocket>(strMessage);
                        if (_RankAction != null && info.data != null)
                        {
                            try
                            {
                                _RankAction(info.data);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "4")
                    {
                        Return_Volumn_Websocket info = Newtonsoft.Json.JsonConvert.DeserializeObject<Return_Volumn_Websocket>(strMessage);

                        if (_VolumnAction != null && info.data != null)
                        {
                            try
                            {
                                _VolumnAction(info.data);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "6")
                    {
                        ResultModel<BigNumnberModel> info = new ResultModel<BigNumnberModel>();
                        info = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultModel<BigNumnberModel>>(strMessage);
                        if (_bigNumberAction != null && info.data != null)
                        {
                            try
                            {
                                _bigNumberAction(info);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "7")//层信息推送
                    {
                        Return_VoiceLayer_Websocket info = Newtonsoft.Json.JsonConvert.DeserializeObject<Return_VoiceLayer_Websocket>(strMessage);
                        if (_VoiceLayerInfo != null && info.data != null)
                        {
                            try
                            {
                                _VoiceLayerInfo(info.data);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                    else if (joData["type"].ToString() == "9" || joData["type"].ToString() == "10") //实时进度
                    {
                        // Types 9 and 10 are forwarded as the unchanged raw text.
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
                    else if (joData["type"].ToString() == "11")
                    {
                        //处理踢出登录消息
                        try
                        {
                            common.LogHelper.WriteLog($"收到踢出登录消息：{strMessage}");
                            KickOutResult kickOutResult = JsonConvert.DeserializeObject<KickOutResult>(strMessage);
                            // The kick-out applies only when its mac equals this machine's MAC,
                            // ignoring case; others are logged and ignored.
                            if (!string.Equals(kickOutResult.mac, GlobalConfig.LocalMac, StringComparison.OrdinalIgnoreCase))
                            {
                                common.LogHelper.WriteLog("踢出登录消息mac不一致");
                                return true;
                            }
                            // BeginInvoke runs the callback on a pool thread, so Analysis returns
                            // without waiting for the logout work.
                            _KickOutAction?.BeginInvoke(kickOutResult, null, null);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error("处理踢出登录消息失败", ex);
                        }
                    }
                    else
                    {
                        // Every type not listed above, including type 2 heartbeat replies, shows
                        // the link as up (0).
                        Get_Connect_Return info = Newtonsoft.Json.JsonConvert.DeserializeObject<Get_Connect_Return>(strMessage);
                        if (_ConnectObjAction != null)
                        {
                            try
                            {
                                _ConnectObjAction(0);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                }
                else
                    //解析打码成功后反方向发送过来的websocket
                {
                    // Only opCode 5 and 171 reach a callback. A non-numeric opCode throws, and the
                    // method returns false.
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
                                LogHelper.Error(nameof(Analysis) + " error", ex);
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
                                LogHelper.Error(nameof(Analysis) + " error", ex);
                            }
                        }
                    }
                    else if (int.Parse(info.opCode) == 172) { }
                    else if (int.Parse(info.opCode) == 173) { }
                    else { }
                }

                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("解析业务网关websocket返回报文错误，函数名【Analysis】，异常详情: " + ex, "");
                return false;
            }
        }
        /// <summary>
        /// 上包回调函数
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterGetOnCallBack(Action<Return_Data_Websocket> obj)
        {
            // Each Register method stores a single delegate and replaces any earlier one. The
            // upload callback set here also serves opCode 5 replies from the monitor and
            // three-segment sockets.
            _getOnObjAction = obj;
        }


        /// <summary>
        /// 下包业务函数
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterCreatePacketCallBack(Action<Return_Data_Websocket> obj)
        {
            _CreateObjAction = obj;
        }

        /// <summary>
        /// 接受包裹业务函数
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterAcceptPacketCallBack(Action<Return_Data_Websocket> obj)
        {
            _AcceptPacketObjAction = obj;
        }

        /// <summary>
        /// 出站下车业务函数
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterOutboundGetoffCallBack(Action<Return_Data_Websocket> obj)
        {
            // Also serves opCode 171 replies from the monitor and three-segment sockets.
            _Outbound_GetoffObjAction = obj;
        }

        /// <summary>
        /// 到站下车业务函数
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterArrivalGetoffCallBack(Action<Return_Data_Websocket> obj)
        {
            _Arrival_GetoffObjAction = obj;
        }

        /// <summary>
        /// 取包业务函数
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterPickupPacketCallBack(Action<Return_Data_Websocket> obj)
        {
            _PickUpPackageObjAction = obj;
        }
        public void RegisterArriveCarCallBack(Action<Return_Data_Websocket> obj)
        {
            _ArriveCarObjAction = obj;
        }
        public void RegisterDepartCallBack(Action<Return_Data_Websocket> obj)
        {
            _DepartObjAction = obj;
        }
        public void RegisterResolveCarCallBack(Action<Return_Data_Websocket> obj)
        {
            _ResolveCarObjAction = obj;
        }
        public void RegisterSealCarCallBack(Action<Return_Data_Websocket> obj)
        {
            _SealCarObjAction = obj;
        }

        /// <summary>
        /// 和业务网关的连接状态
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterConnectCallBack(Action<int> obj)
        {
            // This light is driven by heartbeat sends, Analysis, and the three-segment timeout
            // when bIsMsSameTs is true.
            _ConnectObjAction = obj;
        }

        public void RegisterKickOutCallback(Action<KickOutResult> callback)
        {
            // Called only for type "11" messages whose mac matches this machine, on a pool thread.
            _KickOutAction = callback;
        }

        /// <summary>
        /// 格口回调
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterPortCallBack(Action<Return_Port_Websocket> obj)
        {
            _PortObjAction = obj;
        }

        /// <summary>
        /// 排名回调
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterRankCallBack(Action<RankInfo> obj)
        {
            _RankAction = obj;
        }

        /// <summary>
        /// 方量回调
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterVolumnCallBack(Action<WebSocketVolumnInfo> obj)
        {
            _VolumnAction = obj;
        }

        /// <summary>
        /// 服务器状态回调
        /// </summary>
        /// <param name="obj"></param>
        public void ServerRefreshCallBack(Action<int> obj)
        {
            // Read by both StartWebSocket and StartThreeSegmentCodeWebSocket, so both starts push
            // ServerState through it.
            ServerRefresh = obj;
        }

        /// <summary>
        /// 大数据回调
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterBigNumberCallBack(Action<ResultModel<BigNumnberModel>> obj)
        {
            _bigNumberAction = obj;
        }
        /// <summary>
        /// 层值回调
        /// </summary>
        /// <param name="obj"></param>
        public void RegisterVoiceLayerCallBack(Action<VoiceLayerInfo> obj)
        {
            // Called for type "7" pushes from both the business and three-segment sockets when
            // their data member is not null.
            _VoiceLayerInfo = obj;
        }
    }
}
