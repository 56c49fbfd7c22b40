/*
 * Routes scanned waybill codes to a sorting decision and passes the result on to three places: the
 * HKSocket link, the web front end, and an exception queue. setPackageData drops codes that the
 * check call classifies as CODE0004 and hands the rest to SetCodeCheckNew, which handles NOREAD,
 * multi-code and normal codes separately. A normal code goes either over TCP through
 * sendTcpMessageAction, with the reply arriving later in GetThreeCodeTcpMessageAction, or through
 * a blocking HTTP sort query. Both paths share per-waybill timing and request data in
 * CommonData.ModeNewItems. setParam must run before anything broadcasts, because it creates the
 * WebSocket server and fetches HKSocket. Front-end callbacks are looked up by key in callbackdic
 * and must be registered before the indexer lookups reach them.
 */
using BizEntity;
using common;
using common.Abstracts.Events;
using common.Models;
using CommonUserControl;
using CommonUserControl.DTO;
using CommonUserControl.UserControls;
using Global;
using HttpTransport;
using MyTcpSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp.Server;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;

namespace ScanForSixScan
{
    /// <summary>
    /// Holds the state shared by one six-face scan page: registered front-end callbacks, connection
    /// handles, login data, sound paths and the recent-scan history.
    /// </summary>
    internal class ScanForSixScanCore
    {
        private Form_ScanForSixScan form_ScanForSixScan;

        /// <summary>
        /// Read only by SetErrorCode, which returns false without touching the front end while this
        /// is true.
        /// </summary>
        private bool m_bNoNesseryMsg;  // false 显示提示语音，true 不显示提示语音

        /// <summary>
        /// Stored by RefreshStateAction so that regist_getdevicestate can replay the last camera
        /// list to a front end that registers or reloads later.
        /// </summary>
        private BizEntity.Camera_State CAMERA_STATE;//相机状态

        /// <summary>
        /// setParam copies orgCode, orgName, userCode and employeeName into this; the HTTP sort
        /// request and the drop upload read their user and org fields from it.
        /// </summary>
        HttpTransport.LoginData_Return m_stLoginReturn;//登录成功返回值

        //客户端模拟服务器
        HKSocket HKSocket;
        /// <summary>
        /// 前端统计总量
        /// </summary>
        private int nTotalScanNum;

        /// <summary>
        /// websocket服务端传参到前端
        /// </summary>
        WebSocketServer webSocketServer;

        /// <summary>
        /// VueLoaded calls SimulationClick on this, so it must be set before the front end reports
        /// that it has loaded.
        /// </summary>
        public NorrarelWebView webView;

        /// <summary>
        /// SetCodeCheck resets this to 0 on entry, sets it to 1 for a DA_TOU_BI of -1, -2 or -3,
        /// and to 2 when EXTEND1 is "1" but no lattice number came back.
        /// </summary>
        private int m_nTemp;

        /// <summary>
        /// Rebuilt on every InsertDataToList call as the pair (history list, current index), then
        /// handed to the datahistorycallback.
        /// </summary>
        KeyValuePair<BindingList<QueueSixScanEntity>, int> DataHistoryForm { get; set; }
        /// <summary>
        /// Newest entry first; InsertDataToList trims it to at most 50 entries.
        /// </summary>
        private BindingList<QueueSixScanEntity> DataHistory { get; set; } = new BindingList<QueueSixScanEntity>();

        /// <summary>
        /// Maps callback names to front-end functions; every regist_* method and Register overwrite
        /// by key. Most readers use the indexer, which throws KeyNotFoundException for an
        /// unregistered key, so those keys must be registered first. RefreshStateAction and
        /// UploadDropLattice check for the key first.
        /// </summary>
        private Dictionary<string, CefSharp.IJavascriptCallback> callbackdic = new Dictionary<string, CefSharp.IJavascriptCallback>();

        /// <summary>
        /// Set through SetSendTcpMessageAction; while it is null, SetCodeCheckForTcp only logs and
        /// sends nothing.
        /// </summary>
        private Action<object> sendTcpMessageAction;

        #region 变量集

        /// <summary>
        /// These three strings are filled by setParam. m_strMac becomes devMac in SetCodeCheck and
        /// scanArea_Click, and m_strMacAndIp becomes body.mac in SetCodeCheck.
        /// </summary>
        public string m_strMacAndIp = "";     // Mac地址和IP
        public string m_strMac = "";
        public string m_strIp = "";
        // 获取配置文件值

        private string m_strSystemType = "";          // 系统类型
        private int m_iScanSystem = -1;            // 分拣系统(201)/派件系统(202)
        /// <summary>
        /// SetCodeCheck's verdict: cleared on each call, "1" lets the parcel pass, "2" means stop.
        /// Only "1" makes SetCodeCheck return true.
        /// </summary>
        private string m_strValidState = "";
        private string m_strCtlState = "-1";

        private List<CODE_DATA_SixScan> m_OutBound_SixScan_DataList = new List<CODE_DATA_SixScan>();

        /// <summary>
        /// One player is shared by every sound call; each call sets SoundLocation, then Load, then
        /// Play, so a later call replaces the sound of an earlier one.
        /// </summary>
        System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();
        /// <summary>
        /// These voice paths start empty and are filled by SetConfigData.
        /// </summary>
        string strOperSuccessVoice = "";     // 操作成功的声音路径

        string strOperFailVoice = "";   // 操作失败的声音路径
        string strRouteFailVoice = "";  // 非法路由声音路径

        string strWarnVoice = "";       // 警告提示音路径
        string strPackFillVoice = ""; // 无效包裹提示音路径
        string strWantedPackVoice = "";                         // 通缉件提示音路径
        string strPauseVoice = "";          // 系统暂停提示音路径
        string strStartByDVoice = "";       // 按照"D"键进行启动

        /// <summary>
        /// Used by the synchronous SetCodeCheck and scanArea_Click paths; SetCodeCheckNew uses
        /// _http instead.
        /// </summary>
        MyHttpTransport myHttpTransport = new MyHttpTransport();     // webapi接口类
        /// <summary>
        /// Created lazily on the first SetCodeCheckNew call and reused after that.
        /// </summary>
        HttpFacade _http = null;
        /// <summary>
        /// Log type passed to every ClientOptLog call in SetCodeCheckNew.
        /// </summary>
        const string OptLogType = "8052";
        #endregion
        /// <summary>
        /// Starts at 1 and rises by one on each InsertDataToList, so the front end can tell history
        /// snapshots apart.
        /// </summary>
        public int index = 1; 

        public ScanForSixScanCore()
        {
            // Fetches the shared socket here; the form-taking constructor below does not, so on
            // that path HKSocket stays unset until setParam runs.
            HKSocket = HKSocket.GetHKSocket();
        }

        public ScanForSixScanCore(Form_ScanForSixScan form_ScanForSixScan)
        {
            // HKSocket is not set here; setParam must be called before anything reaches
            // sendportlattice or SetCodeCheck.
            this.form_ScanForSixScan = form_ScanForSixScan;
        }

        #region 扫描包裹Func函数
        /// <summary>
        /// 三段码六面扫页面TCP通讯函数，
        /// 1：发送三段码数据
        /// 2. 接收三段码数据
        /// 3. 将数据发送给VUE
        /// </summary>
        /// <param name="waybillNo"></param>
        /// <returns></returns>
        public JObject SetCodeCheckForTcp(string waybillNo, string weight = "0")
        {
            // Sends the request and returns null on every path; the answer comes back
            // asynchronously through GetThreeCodeTcpMessageAction. The caller must already have
            // created CommonData.ModeNewItems[waybillNo], as SetCodeCheckNew does. Otherwise the
            // indexer throws, and the catch below logs the failure.
            try
            {
                // The same timestamp feeds both the signature and clientTime, so the two always
                // match.
                var createTime = DateTime.Now.ToStringByDateTimeFFF();
                // autoMode "14" and optFlag "3" match the values the HTTP path in SetCodeCheckNew
                // sends; the blank fields are sent as empty strings.
                var data = new Newtonsoft.Json.Linq.JObject
                {
                    { "mty", "8661" },
                    { "signature", HttpTransport.HttpFacade.GetSignature("8602", createTime) },
                    { "autoMode", "14" },
                    { "waybillNo", waybillNo },
                    { "deviceIp", Global.GlobalConfig.LocalIPv4.ToString() },
                    { "deviceMac", Global.GlobalConfig.LocalMac.ToString() },
                    { "weight", weight },
                    { "optFlag", "3" },
                    { "inOutFlag", Global.GlobalConfig.InOutFlag },
                    { "containerNo", "" },
                    { "validateRepeat", "" },
                    { "destOrgCode", "" },
                    { "timeout", "" },

                    { "clientTime", createTime },
                    { "createUserCode", Global.GlobalConfig.LoginInfoData.userCode },
                    { "createUserName", Global.GlobalConfig.LoginInfoData.userName },
                    { "versionNo", Global.GlobalConfig.LoginVision },
                    { "channel", "CV-PC" },
                    { "deviceType" ,Global.GlobalConfig.CurrentDeviceType},
                };
                LogHelper.WriteLog("tcp开始请求格口：" + waybillNo);
                // TcpCodeCallback subtracts this tick count from its own to detect replies slower
                // than 2000 ms.
                CommonData.ModeNewItems[waybillNo].StartTime = Environment.TickCount;
                // Without a send action the request is neither sent nor recorded on the item, so
                // no reply will ever arrive for this code.
                if (sendTcpMessageAction != null)
                {
                    sendTcpMessageAction?.Invoke(data);
                    // Kept on the item so the request can be looked up next to the response that
                    // TcpCodeCallback stores.
                    CommonData.ModeNewItems[waybillNo].Request = data;
                    return null;
                }
                else
                {
                    LogHelper.WriteLog($"三段码未连接");
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("六面扫页面TCP通讯函数异常，函数名【SetCodeCheckForTcp】，异常详情: " + ex.ToString());
                return null;
            }

        }
        /// <summary>
        /// Tcp返回请求后处理的回调函数
        /// </summary>
        /// <param name="data"></param>
        private void TcpCodeCallback(JObject data)
        {
            string daTouBi = string.Empty;
            string extend5ThreeCode = string.Empty;
            string latticeNo = string.Empty;
            string exceptionCode = string.Empty;
            string codeMessage = string.Empty;
            // The waybill in the reply is the key back into ModeNewItems. There is no try block
            // here, so a reply for a code without an entry throws to whoever delivered the reply.
            string curCode = data["data"]["waybillNo"].ToStringExtens();
            CommonData.ModeNewItems[curCode].Response = data;
            var createTime = CommonData.ModeNewItems[curCode].CreateTime;
            var time = Environment.TickCount;
            CommonData.ModeNewItems[curCode].EndTime = time;
            // Server-side processing time; the null-conditional gives null when the reply lacks
            // it, and the log line then shows an empty value.
            var usedTime = data["data"]["consumeTime"]?.ToString();

            LogThreeCodeTime(curCode, CommonData.ModeNewItems[curCode].StartTime, usedTime);
            // The whitelist flag travels to HKSocket with every send below, and decides whether
            // the server's lattice values overwrite the hook's message.
            var inSsiWhiteList = data["data"]["InSsiWhiteList"].ToStringExtens();
            var otherParam = new JObject
            {
                {"InSsiWhiteList",inSsiWhiteList }
            };

            // Example: StartTime 1000 and a reply at tick 3500 give diff 2500, which is over 2000.
            // The front end gets a retry message and the view row carries the timeout text in the
            // latticeNo slot. Nothing goes to HKSocket and no exception entry is queued.
            var diff = time - CommonData.ModeNewItems[curCode].StartTime;
            if (diff > 2000)
            {
                LogHelper.WriteLog($"{curCode}，三段码网关返回超时，时间大于2000，实际耗时：{diff}");
                // Uses the "errormsg" key, not "errormsgcallback"; among the shown methods only
                // the generic Register can add it.
                callbackdic["errormsg"].ExecuteAsync(new object[] { $"请重试，三段码接口超时，耗时：{diff}" });
                SendCodeToView(curCode, createTime, "", "", $"接口超时：{diff}");
                return;
            }
            string errormsg = "";//全局的返回值
            // A code other than "000" counts as failure. Whatever the ScanEvent hook returns is
            // sent (sendportlattice ignores null). The early return skips the view update, the map
            // trim and the exception queue.
            if (data["code"].ToStringExtens() != "000")
            {
                errormsg = data["msg"].ToStringExtens();
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { errormsg });
                var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(curCode);
                sendportlattice(message, otherParam);


                return;
            }
            else
            {
                // Only the success branch reads these fields. latticeThreeCode becomes
                // extend5ThreeCode, which is both sent to the view and used in the fallback
                // message.
                daTouBi = data["data"]["daTouBi"].ToStringExtens();
                latticeNo = data["data"]["latticeNo"].ToStringExtens();
                extend5ThreeCode = data["data"]["latticeThreeCode"].ToStringExtens();




                // A negative DA_TOU_BI marks an intercepted parcel. For whitelisted codes the
                // hook's message is given the server's lattice, so the parcel still gets a real
                // destination. Example: "-103" is in InterceptCodes and gives Err_109; "-1" is not
                // and gives Err_110.
                if (daTouBi.StartsWith("-"))
                {
                    var intercept = AppEvents.ScanEvent?.TriggerBeforeSendPort(curCode);
                    if (inSsiWhiteList == "1" && intercept != null)
                    {
                        intercept.LATTICE_NO = data["data"]["latticeNo"].ToStringExtens();
                        intercept.EXTEND5 = data["data"]["latticeThreeCode"].ToStringExtens();
                    }
                    sendportlattice(intercept, otherParam);

                    errormsg = data["msg"].ToStringExtens() + curCode;
                    if (InterceptCodes.Contains(daTouBi))
                    {
                        exceptionCode = "Err_109";
                        codeMessage = errormsg;
                    }
                    else
                    {
                        exceptionCode = "Err_110";
                        codeMessage = errormsg;
                    }
                }
                else if (string.IsNullOrEmpty(latticeNo) || latticeNo == "0")
                {
                    // An empty or "0" lattice number yields Err_108. If the hook returns null
                    // nothing is sent to HKSocket, because this branch has no fallback message.
                    errormsg = errormsg + "无格口号" + daTouBi + " " + curCode;
                    var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(curCode);
                    if (inSsiWhiteList == "1" && message != null)
                    {
                        message.LATTICE_NO = data["data"]["latticeNo"].ToStringExtens();
                        message.EXTEND5 = data["data"]["latticeThreeCode"].ToStringExtens();
                    }
                    sendportlattice(message, otherParam);

                    exceptionCode = "Err_108";
                    codeMessage = "无格口";
                }
                else
                {
                    // Normal assignment: the hook's message wins when present, otherwise message2
                    // built from the server fields is sent. Example: waybill "123", lattice "7",
                    // three-code "0" are sent as "123|7|0".
                    errormsg = errormsg + "格口号: " + latticeNo;
                    var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(curCode);
                    if (inSsiWhiteList == "1" && message != null)
                    {
                        message.LATTICE_NO = data["data"]["latticeNo"].ToStringExtens();
                        message.EXTEND5 = data["data"]["latticeThreeCode"].ToStringExtens();
                    }
                    var message2 = new DwsSortQueryResponseNew
                    {
                        WAYBILL_NO = curCode,
                        LATTICE_NO = latticeNo,
                        EXTEND5 = extend5ThreeCode
                    };
                    sendportlattice(message ?? message2 , otherParam);
                }

                // Every success branch reports here; errormsg starts empty, so a normal result
                // shows e.g. "格口号: 7".
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { errormsg });
                SendCodeToView(curCode, createTime, extend5ThreeCode, daTouBi, latticeNo);
                // Removes at most one entry per reply once the map holds more than 50, so its size
                // stays close to that limit. The entry for curCode has already been fully used
                // above.
                if (CommonData.ModeNewItems.Count > 50)
                {
                    var firstkey = CommonData.ModeNewItems.Keys.First();
                    CommonData.ModeNewItems.TryRemove(firstkey, out _);
                }
                if (!string.IsNullOrEmpty(exceptionCode))
                {
                    // Queued for some other consumer of ExceptionBLL.QueueException; nothing here
                    // waits for it to be processed.
                    var exceptionData = ExceptionBLL.QueueException;
                    var exceptionEntity = new NORRAREL.Automation.Model.BusinessModel.ExceptionEntity
                    {
                        bussinessType = string.IsNullOrEmpty(Global.GlobalConfig.InOutFlag) ? 1 : int.Parse(Global.GlobalConfig.InOutFlag),
                        devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = curCode,
                        unusualCode = exceptionCode,
                        unusualMsg = codeMessage,
                        cqNumber = "",
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000,
                        opCode = 336
                    };
                    exceptionData.Enqueue(exceptionEntity);
                }
            }

        }
        /// <summary>
        /// Public entry point for TCP replies; the reply must carry the data.waybillNo that was
        /// sent by SetCodeCheckForTcp.
        /// </summary>
        public void GetThreeCodeTcpMessageAction(JObject data)
        {
            TcpCodeCallback(data);
        }

        /// <summary>
        /// 发送三段码光电数据给VUE
        /// </summary>
        /// <param name="strCode"></param>
        private void SendCodeToView(string strCode, string createTime, string extend5ThreeCode, string threeCode, string latticeNo)
        {
            // ReceiveDataType 14 tags this message for the front end; threeCode carries DA_TOU_BI,
            // and extend5ThreeCode carries the lattice three-code.
            var responseJson = new JObject
            {
                { "ReceiveDataType", 14 },
                { "strCode", strCode },
                { "createTime", createTime },
                { "extend5ThreeCode", extend5ThreeCode },
                { "threeCode", threeCode }, // DA_TOU_BI
                { "latticeNo", latticeNo },
            };
            // The JSON text is serialized again inside SendDataToVue, so the front end receives
            // Parameter as a JSON string literal holding this object.
            SendDataToVue(JsonConvert.SerializeObject(responseJson), strCode);
        }
        #endregion


        /// <summary>
        /// 发送数据到前端
        /// </summary>
        /// <param name="CodeInfo"></param>
        public void SendDataToVue(string CodeInfo, string tmp = "")
        {
            // webSocketServer is created by setParam; calling this before setParam dereferences a
            // null server.
            WebSocketAction webSocketAction = new WebSocketAction()
            {
                ActionName = "CodeReaderSetPackageData",
                Parameter = JsonConvert.SerializeObject(CodeInfo)
            };
            // Broadcasts to every session on the root path, so each connected page sees every
            // parcel, not just the page that caused it.
            webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(webSocketAction));
            // tmp is used only in this log line.
            LogHelper.WriteLog("发送VUE成功，单号" + tmp);
        }

        /// <summary>
        /// 有干扰因素
        /// setPackageData
        /// SetCodeCheckNew
        /// SendCodeToView
        /// SendDataToVue
        /// </summary>
        /// <param name="stPackageData"></param>
        /// <returns></returns>
        [LogMethod]
        public bool setPackageData(BizEntity.SixScan_Data stPackageData)
        {
            // Clears the front-end message, filters car labels, then routes through
            // SetCodeCheckNew. Returns true once routing has been started, whatever the sort
            // result turns out to be.
            try
            {
                LogHelper.WriteLog("setPackageData:" + stPackageData.code);
                // Any exception in here, including an unregistered errormsgcallback key, lands in
                // the catch and returns false.
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { string.Empty });

                //跳过车签
                CheckResult carBillResult = NORRARELHttpTransport.CheckCodesAndType(stPackageData.code.Split(), null, null, false);
                //成功状态
                if (carBillResult.ResultCode == "200" && carBillResult.Type == "CODE0004")
                {
                    // The check reports a code as a car label when ResultCode is "200" and Type is
                    // "CODE0004". Such scans are dropped with no sound and no routing. Split()
                    // with no arguments splits the code on whitespace.
                    LogHelper.WriteLog("扫到车签，过滤");
                    return false;
                }
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { string.Empty });
                // In TCP mode this returns before any reply, so the success sound below plays even
                // when the parcel later turns out to be intercepted or unroutable.
                SetCodeCheckNew(stPackageData.code);

                PlaySuccessSound();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SetCodeCheck(string strCode, string strWeight = "")
        {
            // Reset on every call so that a stale value from an earlier parcel never carries over.
            m_nTemp = 0;
            try
            {
                DWS_Sort_Input sortInput = new DWS_Sort_Input();
                DWS_Sort_Return sortReturn = new DWS_Sort_Return();
                sortInput.devMac = m_strMac;
                sortInput.devType = "0";
                // autoMode comes from configuration for the Getoff mode, unlike the fixed "14"
                // used by SetCodeCheckNew.
                sortInput.body.autoMode = ToolsSystemConfig.GetAutoMode(GetonOrGetoff.Getoff).ToString();
                sortInput.body.wayBillNo = strCode;
                sortInput.body.mac = m_strMacAndIp;
                sortInput.body.extend2 = "";
                sortInput.body.extend3 = "";
                string strRet = myHttpTransport.DwsSortQuery(sortInput, ref sortReturn, false);
                LogHelper.WriteLog("************拓展字段为:" + sortReturn.data.EXTEND1);
                m_strValidState = "";
                // Any result other than "OK" plays the fail sound, shows the server message and
                // returns false; HKSocket is not told.
                if (strRet != "OK")
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "失败提示音不存在" });
                    }
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { sortReturn.respMessage });
                    LogHelper.WriteLog("ScanForOutbound_Getoff " + strRet);
                    return false;
                }
                string daTouBi = sortReturn.data.DA_TOU_BI;
                // A DA_TOU_BI of -1, -2 or -3 sets the verdict to stop. The default sound is the
                // success voice; only -1 switches to the wanted-parcel voice. Each code shows its
                // own message prefix before the waybill.
                if (daTouBi == "-1" || daTouBi == "-2" || daTouBi == "-3")
                {
                    m_strValidState = "2";
                    soundPlayer.SoundLocation = strOperSuccessVoice;
                    if (daTouBi == "-1")
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "通缉件:" + strCode });
                        soundPlayer.SoundLocation = strWantedPackVoice;
                    }
                    else if (daTouBi == "-2")
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "退回件:" + strCode });
                    }
                    else if (daTouBi == "-3")
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "目的网点禁止派件:" + strCode });
                    }
                    m_nTemp = 1;
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "失败提示音不存在" });
                    }
                }
                else
                {
                    m_strValidState = "1";
                }
                // Only EXTEND1 "1" asks for a lattice check. Example: DA_TOU_BI "5" with
                // LATTICE_NO "" sets the verdict to "2" and m_nTemp to 2, so the method returns
                // false.
                if (sortReturn.data.EXTEND1 == "1")
                {
                    if (sortReturn.data.LATTICE_NO == "" || sortReturn.data.LATTICE_NO == null)
                    {
                        m_strValidState = "2";
                        string strMsg = "无格口号 " + sortReturn.data.DA_TOU_BI + " " + sortReturn.data.LATTICE_NO;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { strMsg });
                        m_nTemp = 2;
                    }
                }
                LogHelper.WriteLog("****DA_TOU_BI:" + sortReturn.data.DA_TOU_BI + "LATTICE_NO:" + sortReturn.data.LATTICE_NO);
                // HKSocket is only contacted when EXTEND1 is "1" and the verdict is "1"; it then
                // gets the default SendDataType and the text "1". A verdict of "2" is only logged.
                if (sortReturn.data.EXTEND1 == "1")
                {
                    if (m_strValidState == "2")
                    {
                        LogHelper.WriteLog("***通知海康让plc停  通知代码已注释! and m_strValidState = " + m_strValidState);
                    }
                    else if (m_strValidState == "1")
                    {
                        LogHelper.WriteLog("***通知海康让plc走and m_strValidState = " + m_strValidState);
                        HKSocket.SynSendDataCallBack(default(SendDataType), m_strValidState, null);
                    }
                }
                // True only for a "1" verdict; a non-negative DA_TOU_BI with EXTEND1 other than
                // "1" also ends up as "1".
                return m_strValidState == "1";
            }
            catch (Exception ex)
            {
                // Exceptions are logged and fall through to the false return below.
                LogHelper.WriteLog("ScanForOutbound_Getoff SetCodeCheck crash! " + ex);
            }
            return false;
        }

        /// <summary>
        /// 无干扰因素
        /// SetCodeCheckNew   
        /// sendportlattice
        /// 
        /// sendportlattice
        /// _http.DwsSortQueryNew
        /// SendCodeToView
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        [LogMethod]
        public void SetCodeCheckNew(string strCode)
        {
            string daTouBi = string.Empty;
            //运单跟踪
            string transportTracking = string.Empty;
            string extend5ThreeCode = string.Empty;
            string latticeNo = string.Empty;
            string exceptionCode = "";
            string codeMessage = "";
            // curCode is the waybill recorded in the exception entry; for NOREAD it is replaced by
            // the org code and local MAC joined with "_".
            string curCode = strCode;

            if (_http == null)
            {
                _http = new HttpFacade();
            }
            var time = DateTime.Now;
            // Second-precision time shown in the view; requests carry their own timestamps in a
            // different format.
            var createTime = time.ToString("yyyy-MM-dd HH:mm:ss");
            // The comparison ignores case, so "noread" also matches. Err_101 is queued, the hook's
            // message is sent if it is non-null, and the view gets an empty row.
            if (strCode.ToUpper() == "NOREAD")
            {
                exceptionCode = "Err_101";
                codeMessage = "需要补码";
                curCode = HttpTransport.ServiceConfigHelper.CurrentUserInfo.orgCode + "_" + GlobalConfig.LocalMac;
                var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(strCode);
                if (message != null)
                {
                    sendportlattice(message);
                }
                // Normalises the view text to upper case, since the input may have arrived in
                // lower case.
                strCode = "NOREAD";
                SendCodeToView(strCode, createTime, extend5ThreeCode, daTouBi, latticeNo);
            }
            else if (strCode.Contains("-") || strCode.Contains("MultiBar"))
            {
                // Any code containing "-" or "MultiBar" counts as a multi-code, e.g. "123-456".
                // Err_102 is queued and the code is written to the operation log.
                exceptionCode = "Err_102";
                codeMessage = "多条码";
                curCode = strCode;
                var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(strCode);
                if (message != null)
                {
                    sendportlattice(message);
                }
                _http.ClientOptLog(new[] { strCode },
                                   new[] { GlobalConfig.LocalMacIPv4 }, OptLogType);
                SendCodeToView(strCode, createTime, extend5ThreeCode, daTouBi, latticeNo);
            }
            else
            {
                curCode = strCode;
                // When the three-code channel exists, the TCP path is used and the method returns
                // at once. The reply is handled, and its exceptions queued, by TcpCodeCallback;
                // exceptionCode is still empty here, so nothing is lost by skipping the queue
                // below.
                if (GlobalData.ThreeCodeChenel != null)
                {
                    // Must be created before SetCodeCheckForTcp runs, because that method indexes
                    // the entry to store StartTime and Request.
                    CommonData.ModeNewItems[strCode] = new ModeNewItem();
                    CommonData.ModeNewItems[strCode].CreateTime = createTime;
                    AppEvents.ScanEvent?.TriggerBeforeSendModeNew(strCode);
                    SetCodeCheckForTcp(strCode);
                    return;
                }
                try
                {
                    LogHelper.WriteLog("http 开始请求格口：" + strCode);
                    AppEvents.ScanEvent?.TriggerBeforeSendModeNew(strCode);
                    // Uses the user code and employee name copied by setParam, so setParam must
                    // run before the HTTP path is reached.
                    var request = new BaseRequest<DwsSortQueryRequest>
                    {
                        devMac = GlobalConfig.LocalMac,
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        body = new DwsSortQueryRequest
                        {
                            autoMode = "14",
                            wayBillNo = strCode,
                            mac = GlobalConfig.LocalMacIPv4,
                            extend1 = "",
                            extend2 = "",
                            extend3 = "",
                            optFlag = "3",
                            inOutFlag = GlobalConfig.InOutFlag,
                            clientTime = DateTime.Now.ToStringByDateTimeFFF(),
                            createUserCode = m_stLoginReturn.userCode,
                            createUserName = m_stLoginReturn.employeeName
                        }
                    };
                    // Replaces any earlier entry for the same code, so a rescan restarts its
                    // timing.
                    CommonData.ModeNewItems[strCode] = new ModeNewItem();
                    CommonData.ModeNewItems[strCode].StartTime = Environment.TickCount;
                    CommonData.ModeNewItems[strCode].Request = request;
                    // Blocking call on the scanning thread; the before and after hooks wrap it so
                    // they can alter or observe the exchange.
                    var response = _http.DwsSortQueryNew(request);
                    AppEvents.ScanEvent?.TriggerAfterSendModeNew(strCode, request, response);
                    // On failure the hook's message (possibly null) is sent and the outcome is
                    // logged. No exception entry is queued for this case.
                    if (!response.isSuccess)
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { response.respMessage });
                        var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(strCode);
                        sendportlattice(message);
                        _http.ClientOptLog(new[] { strCode },
                                               new[] { request.body.autoMode, GlobalConfig.LocalMacIPv4, response.data.LATTICE_NO, response.data.DA_TOU_BI, response.data.EXTEND5 }, OptLogType);
                    }
                    else
                    {
                        // Defaults keep the view fields meaningful: no DA_TOU_BI gives "", and no
                        // EXTEND5 gives "0".
                        daTouBi = string.IsNullOrEmpty(response.data.DA_TOU_BI) ? "" : response.data.DA_TOU_BI;
                        extend5ThreeCode = string.IsNullOrEmpty(response.data.EXTEND5) ? "0" : response.data.EXTEND5;
                        string intercept = response.data?.IN_SSI_WHITE_LIST;
                        JObject otherParam = new JObject
                        {
                            {"InSsiWhiteList",intercept }
                        };
                        // Same intercept handling as the TCP path: whitelisted codes take the
                        // server's lattice, and the InterceptCodes list decides between Err_109
                        // and Err_110.
                        if (!string.IsNullOrEmpty(response.data.DA_TOU_BI) && response.data.DA_TOU_BI.StartsWith("-"))
                        {
                            var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(strCode);
                            if (intercept == "1" && message != null)
                            {
                                message.LATTICE_NO = response.data?.LATTICE_NO;
                                message.EXTEND5 = response.data?.EXTEND5;
                            }
                            sendportlattice(message, otherParam);

                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { response.respMessage + strCode });
                            _http.ClientOptLog(new[] { strCode },
                                               new[] { request.body.autoMode, GlobalConfig.LocalMacIPv4, response.data.LATTICE_NO, response.data.DA_TOU_BI, response.data.EXTEND5 }, OptLogType);
                            if (InterceptCodes.Contains(response.data.DA_TOU_BI))
                            {
                                exceptionCode = "Err_109";
                                codeMessage = response.respMessage;
                            }
                            else
                            {
                                exceptionCode = "Err_110";
                                codeMessage = response.respMessage;
                            }
                        }
                        else if (response.data.EXTEND1 == "1")//这里用来处理格口异常（判空格口码和格口号）
                        {
                            // Only responses with EXTEND1 "1" get the lattice check. Other
                            // successful non-negative responses send nothing to HKSocket and go
                            // straight to the view.
                            string tmperrormsg = string.Empty;
                            // Example: LATTICE_NO "0" counts as no lattice and gives Err_108 with
                            // the text "无格口".
                            if (string.IsNullOrEmpty(response.data.LATTICE_NO) || response.data.LATTICE_NO == "0")
                            {
                                tmperrormsg = "无格口号" + response.data.DA_TOU_BI + strCode;
                                var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(strCode);
                                if (intercept == "1" && message != null)
                                {
                                    message.LATTICE_NO = response.data?.LATTICE_NO;
                                    message.EXTEND5 = response.data?.EXTEND5;
                                }
                                sendportlattice(message, otherParam);
                                if (string.IsNullOrEmpty(exceptionCode))
                                {
                                    exceptionCode = "Err_108";
                                    codeMessage = "无格口";
                                }
                                _http.ClientOptLog(new[] { strCode },
                                                new[] { request.body.autoMode, GlobalConfig.LocalMacIPv4, response.data.LATTICE_NO, response.data.DA_TOU_BI, response.data.EXTEND5 }, OptLogType);
                            }
                            else
                            {
                                // Defaults EXTEND5 to "0" before forwarding, so the HKSocket
                                // string never ends with an empty third field.
                                if (string.IsNullOrEmpty(response.data.EXTEND5))
                                {
                                    response.data.EXTEND5 = "0";
                                }
                                // The response is stored on the item only for a usable lattice
                                // number.
                                CommonData.ModeNewItems[strCode].Response = response;
                                latticeNo = response.data.LATTICE_NO;
                                tmperrormsg = "格口号:" + response.data.LATTICE_NO;
                                var message = AppEvents.ScanEvent?.TriggerBeforeSendPort(strCode);
                                if (intercept == "1" && message != null)
                                {
                                    message.LATTICE_NO = response.data?.LATTICE_NO;
                                    message.EXTEND5 = response.data?.EXTEND5;
                                }
                                // Falls back to the server's own data when the hook yields
                                // nothing, so a valid lattice is always forwarded.
                                sendportlattice(message ?? response.data, otherParam);
                                _http.ClientOptLog(new[] { strCode },
                                            new[] { request.body.autoMode, GlobalConfig.LocalMacIPv4, response.data.LATTICE_NO, response.data.DA_TOU_BI, response.data.EXTEND5 }, OptLogType);
                            }
                            if (!string.IsNullOrEmpty(response?.data?.DA_TOU_BI) && response.data.DA_TOU_BI.StartsWith("-"))
                            {
                                tmperrormsg = response.respMessage + " " + strCode;
                            }
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { tmperrormsg });
                        }
                    }
                    // Runs for every HTTP outcome. An exception anywhere in the try block is
                    // swallowed and skips this view update, but the exception queue below still
                    // runs.
                    SendCodeToView(strCode, createTime, extend5ThreeCode, daTouBi, latticeNo);
                }
                catch (Exception)
                {
                }
            }
            // Queues the entries chosen by the NOREAD, multi-code and HTTP branches; the TCP path
            // returned earlier.
            if (!string.IsNullOrEmpty(exceptionCode))
            {
                var exceptionData = ExceptionBLL.QueueException;

                var exceptionEntity = new NORRAREL.Automation.Model.BusinessModel.ExceptionEntity
                {
                    bussinessType = string.IsNullOrEmpty(Global.GlobalConfig.InOutFlag) ? 1 : int.Parse(Global.GlobalConfig.InOutFlag),
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    waybillNo = curCode,
                    unusualCode = exceptionCode,
                    unusualMsg = codeMessage,
                    cqNumber = "",
                    optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000,
                    opCode = 336
                };
                exceptionData.Enqueue(exceptionEntity);
            }
        }
        private void sendportlattice(DwsSortQueryResponseNew response, JObject otherParam = null)
        {
            if (response == null)
            {
                return;
            }
            // Sent as "waybill|lattice|extend5", e.g. "123|7|0", together with the whitelist flag
            // when one is given.
            HKSocket.SynSendDataCallBack(SendDataType.sixFaceCheckRes, string.Concat(response.WAYBILL_NO, "|", response.LATTICE_NO, "|", response.EXTEND5), otherParam);
        }

        /// <summary>
        /// Plays the failure voice; a missing or unreadable file is ignored silently.
        /// </summary>
        private void PlayFailSound()
        {
            try
            {
                soundPlayer.SoundLocation = strOperFailVoice;

                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="camera_State"></param>
        /// <returns></returns>
        public bool RefreshState(BizEntity.Camera_State camera_State)
        {
            // Always returns true; failures inside RefreshStateAction are handled by its AutoCatch
            // attribute.
            RefreshStateAction(camera_State);
            return true;

        }
        [AutoCatch]
        [LogMethod(AttributeExclude = true)]
        private void RefreshStateAction(BizEntity.Camera_State camera_State)
        {
            // Builds one row per camera: index 0 becomes "设备1", and its status is "true" only when
            // camStatus is exactly "1".
            List<StateModel> stateModellist = new List<StateModel>();
            for (int i = 0; i < camera_State.cameraState.camList.Count; i++)
            {
                string devicestr = $"设备{i + 1}-" + "设备状态:" + camera_State.cameraState.camList[i].camStatus + "-设备模式:" + camera_State.cameraState.camList[i].camModel + "-设备Mac:" + camera_State.cameraState.camList[i].camMac;
                LogHelper.WriteLog("ScanForAcceptPacket*****" + devicestr);
                stateModellist.Add(new StateModel()
                {
                    title = devicestr,
                    name = $"设备{i + 1}",
                    status = "1".Equals(camera_State.cameraState.camList[i].camStatus) ? "true" : "false"
                });
            }
            // Checks for the key first, so camera updates that arrive before the page registers
            // are stored without error.
            if (callbackdic.Keys.Contains("getdevicestatecallback"))
            {
                callbackdic["getdevicestatecallback"]?.ExecuteAsync(new object[] { stateModellist });
            }
            // Stored last, so regist_getdevicestate can replay this state after a page reload.
            CAMERA_STATE = camera_State;
        }


        /// <summary>
        /// 插入历史数据并通知前端
        /// </summary>
        /// <param name="package_DataByQueue"></param>
        public void InsertDataToList(QueueSixScanEntity package_DataByQueue)
        {
            // Newest first; once there are more than 50 entries the oldest are dropped from the
            // end. Example: a 51st insert removes the last item and leaves 50.
            DataHistory.Insert(0, package_DataByQueue);
            while (DataHistory.Count > 50)
            {
                DataHistory.RemoveAt(DataHistory.Count - 1);
            }
            DataHistoryForm = new KeyValuePair<BindingList<QueueSixScanEntity>, int>(DataHistory, index);
            index += 1;
            // Needs datahistorycallback to be registered; the indexer throws otherwise.
            callbackdic["datahistorycallback"]?.ExecuteAsync(new object[] { DataHistoryForm });
        }
        /// <summary>
        /// ws页面注册
        /// </summary>
        /// <param name="callback"></param>
        public void regist_ranklistupdate(CefSharp.IJavascriptCallback callback)
        {
            // Each registration replaces the callback held under the same key.
            callbackdic["ranklistupdatecallback"] = callback;
        }
        public void DisPlayRankList(RankingListEntity rankingListEntity)
        {
            // Requires ranklistupdatecallback to be registered first.
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(new object[] { rankingListEntity });
        }
        public void regist_getdevicestate(CefSharp.IJavascriptCallback callback)
        {
            // Replays the last stored state once one with a camera list exists, so a freshly
            // loaded page shows current device status.
            callbackdic["getdevicestatecallback"] = callback;
            //添加前端刷新时重新发送状态
            if (CAMERA_STATE.cameraState.camList != null)
            {
                this.RefreshState(CAMERA_STATE);
            }
        }

        public void regist_updateformdata(CefSharp.IJavascriptCallback callback)
        {

            callbackdic["scanareacallback"] = callback;
        }
        public void regist_errormsgcallback(CefSharp.IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }

        public void regist_datahistorycallback(CefSharp.IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }
        public void regist_statisticaldata(CefSharp.IJavascriptCallback callback)
        {
            callbackdic["statisticaldatacallback"] = callback;
        }

        public void regist_setnewcount(CefSharp.IJavascriptCallback callback)
        {
            callbackdic["setnewcount"] = callback;

        }
        object SCANOBJECT;
        /// <summary>
        /// Only stores the object for scanArea_Click-style use and always returns true.
        /// </summary>
        public bool sendformdataaction(object scanobject)
        {
            try
            {
                SCANOBJECT = scanobject;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 外部设定发送Json的方法
        /// </summary>
        /// <param name="action"></param>
        public void SetSendTcpMessageAction(Action<object> action)
        {
            // Switches SetCodeCheckForTcp from log-only to actually sending.
            sendTcpMessageAction = action;
        }

        /// <summary>
        /// 更新区域表单赋值
        /// </summary>
        /// <param name="scanObject"></param>
        /// <param name="callback"></param>

        public void scanArea_Click(object scanObject, CefSharp.IJavascriptCallback callback)
        {

            // Reads input_ScanCode through dynamic indexing, then upper-cases and trims it before
            // validating.
            SCANOBJECT = scanObject;
            string scanArea = ((dynamic)SCANOBJECT)["input_ScanCode"].ToUpper().Trim();
            // Empty input plays the warning voice and reports "输入为空"; if the sound fails, a
            // combined message is shown instead.
            if (scanArea == "")
            {
                try
                {
                    soundPlayer.SoundLocation = strWarnVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "输入为空" });
                }
                catch (Exception)
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "输入为空,警告提示音不存在" });
                }
                return;
            }
            else if (!Regex.Match(scanArea, @"^[A-Za-z0-9]+$").Success)
            {
                // The pattern accepts only ASCII letters and digits, so "AB-12" or "A B" is
                // rejected without any server call.
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "输入数据非法，只能输入数字和字母" });
                return;
            }
            else
            {
                ((dynamic)SCANOBJECT)["input_ScanCode"] = scanArea;
                // Clears any earlier message before the server check starts.
                string str = "";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { str });
                try
                {
                    // Decides below whether the input field is cleared before the callback runs.
                    bool isSuccess = true;
                    HttpTransport.Code_Check_Input checkInData = new HttpTransport.Code_Check_Input();
                    checkInData.devMac = m_strMac;
                    checkInData.devType = "0";

                    checkInData.body.queryValue = scanArea;
                    checkInData.body.queryType = "0";
                    checkInData.body.viewType = "1";
                    checkInData.body.extend1 = "";
                    checkInData.body.extend2 = "";
                    checkInData.body.extend3 = "";

                    string strRet = "";
                    Code_Check_Return_Data checkCode = new HttpTransport.Code_Check_Return_Data();
                    // Queries the code type; the response message is shown at once, before the
                    // result is looked at.
                    strRet = myHttpTransport.CheckCode(checkInData, ref checkCode);
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { checkCode.respMessage });
                    if (strRet != "OK")
                    {
                        try
                        {
                            soundPlayer.SoundLocation = strOperFailVoice;

                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch (Exception)
                        {
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "失败提示音不存在" });
                        }
                        isSuccess = false;
                        // An empty or null message on failure is shown as "服务器掉线" rather than
                        // leaving the front end blank.
                        if (checkCode.respMessage == "" || checkCode.respMessage == null)
                        {
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "服务器掉线" });
                            LogHelper.WriteLog("ScanForOutbound_Getoff 服务器掉线", "");
                        }
                        else
                        {
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { checkCode.respMessage });
                            LogHelper.WriteLog("ScanForOutbound_Getoff " + strRet, "");
                        }
                    }
                    else if (checkCode.data.queryNoType == "CODE0001" || checkCode.data.queryNoType == "CODE0002")
                    { //正常区域

                        // CODE0001 and CODE0002 are accepted: the running total goes up, is pushed
                        // as totalScanCount, a history entry is added, and both input fields are
                        // cleared. This branch returns without calling the JS callback.
                        nTotalScanNum = nTotalScanNum + 1;
                        string totalCount = nTotalScanNum.ToString();
                        List<KeyValuePair<string, string>> dickeyvalue = new List<KeyValuePair<string, string>>();
                        dickeyvalue.Add(new KeyValuePair<string, string>("totalScanCount", totalCount));
                        callbackdic["statisticaldatacallback"]?.ExecuteAsync(new object[] { dickeyvalue });
                        QueueSixScanEntity package_DataByQueue = new QueueSixScanEntity
                        {
                            strCode = scanArea,
                            ScanTime = Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss")
                        };
                        InsertDataToList(package_DataByQueue);
                        PlaySuccessSound();
                        ((dynamic)SCANOBJECT)["input_ScanCode"] = "";
                        ((dynamic)SCANOBJECT)["input_TrueThingCode"] = "";
                        return;
                    }
                    else if (checkCode.data.queryNoType == "CODE0004" || checkCode.data.queryNoType == "CODE0007" || checkCode.data.queryNoType == "CODE0010")
                    {
                    }
                    else if (checkCode.data.queryNoType == "CODE0021")
                    { //已到达扫描-"运单已封发，还未分拣发出，请先操作分拣发出操作"
                        // CODE0021 triggers a second query with queryType "1", reusing the same
                        // input object. Its result picks the success or failure voice.
                        LineFrequencys_Return_Data checkLocation = new HttpTransport.LineFrequencys_Return_Data();

                        checkInData.body.queryType = "1";
                        string strRetLine = myHttpTransport.ChecklineFrequencys(checkInData, ref checkLocation);
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { checkCode.respMessage });
                        if (strRetLine != "OK")
                        {
                            try
                            {
                                soundPlayer.SoundLocation = strOperFailVoice;

                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception)
                            {
                                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "失败提示音不存在" });
                            }
                            isSuccess = false;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { checkLocation.respMessage });
                            LogHelper.WriteLog("ScanForOutbound_Getoff " + strRet, "");
                        }
                        else
                        {
                            try
                            {
                                soundPlayer.SoundLocation = strOperSuccessVoice;

                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception)
                            {
                                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "成功提示音不存在" });
                            }
                        }
                    }
                    else if (checkCode.data.queryNoType == "CODE0022" || checkCode.data.queryNoType == "CODE0026")
                    {
                    }
                    else if (checkCode.data.queryNoType == "CODE0049") { }

                    // Clears the field on success; the CODE0021 failure and the top-level failure
                    // set isSuccess false and keep the input.
                    if (isSuccess)
                    {
                        //成功就会清除
                        ((dynamic)SCANOBJECT)["input_ScanCode"] = "";
                    }
                    // The callback receives the updated form object, so the page sees the cleared
                    // field.
                    if (callback != null)
                    {
                        callback.ExecuteAsync(SCANOBJECT);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("ScanForOutbound_Getoff tbx_scanArea_KeyPress crash!" + ex, "");
                }
                return;
            }
        }
        /// <summary>
        /// Plays the success voice; a missing or unreadable file is ignored silently.
        /// </summary>
        private void PlaySuccessSound()
        {
            try
            {
                soundPlayer.SoundLocation = strOperSuccessVoice;

                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {

            }
        }

        private void LogThreeCodeTime(string code, int startTime, string serverUseTime)
        {
            // Client-side round trip in ms, logged next to the server's own reported processing
            // time.
            var useTime = (Environment.TickCount - startTime);
            LogHelper.WriteLog($"单号：{code}，三段码网关请求耗时：{useTime}，三段码网关处理耗时：{serverUseTime}");
        }

        internal bool setParam(HttpTransport.LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;


            // Fixed port, listening on all interfaces; the root-path service is the one
            // SendDataToVue broadcasts on.
            int Port = 40989;
            webSocketServer = new WebSocketServer(System.Net.IPAddress.Any, Port);
            webSocketServer.AddWebSocketService<ScanForSixScanBehavior>("/");
            webSocketServer.Start();
            LogHelper.PrintWriteLog($"开启{Port}端口WebSocket监听...");

            // Fetches the shared socket, which also covers instances made with the form-taking
            // constructor.
            HKSocket = HKSocket.GetHKSocket();

            return true;
        }

        internal bool SetConfigData(HttpTransport.SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Copies each voice path; until this runs every sound call loads an empty location.
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;

            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            return true;
        }

        //src列表
        static string[] InterceptCodes = new string[] { "-101", "-102", "-103", "-104", "-105" };

        public void VueLoaded()
        {
            // Two simulated clicks 200 ms apart; Thread.Sleep blocks the calling thread for that
            // time. setnewcount is then asked to fetch fresh data.
            webView.SimulationClick();
            Thread.Sleep(200);
            webView.SimulationClick();
            callbackdic["setnewcount"]?.ExecuteAsync(new object[] { true });//获取新数据

        }

        internal bool SetErrorCode(ErrorCode_Data IntErrorCode)
        {
            if (m_bNoNesseryMsg)
            {
                return false;
            }
            string strSpeaker = "";

            // int.Parse throws on a non-numeric code. Codes 8, 9 and any unmapped value leave an
            // empty string, which clears the front-end message.
            switch ((ErrorCode)int.Parse(IntErrorCode.errorCode))
            {
                case ErrorCode.NO_PACKAGE:			//	1	//	需要补码
                    strSpeaker = "需要补码";
                    break;
                case ErrorCode.MORE_HAS_NO_CYID:    //	2	//	多条码
                    strSpeaker = "多条码";
                    break;
                case ErrorCode.NO_WEIGHT:		        //	3	//	无重量
                    strSpeaker = "无重量";
                    break;
                case ErrorCode.WEIGHT_ERROR:		        //	4	//	超重
                    strSpeaker = "超重";
                    break;
                case ErrorCode.NO_VOLUME:           //	5	//	无体积
                    strSpeaker = "无体积";
                    break;
                case ErrorCode.BAGID_VOLUME_ERROR:   //	6	//	体积超长
                    strSpeaker = "体积超长";
                    break;
                case ErrorCode.ILLEGAL_TIME_EARLY:	//	7	//	超时，包裹不准入
                    strSpeaker = "超时，包裹不准入";
                    break;
                case ErrorCode.SCAN_POINT_DIS:		//	8	//	补码失败
                    strSpeaker = "";
                    break;
                case ErrorCode.SUCCESS:				//	9	//	补码成功
                    strSpeaker = "";
                    break;
                default:
                    break;
            }
            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { strSpeaker });

            return true;
        }

        public void ShowImageValue(string img64)
        {
            
        }

        internal void SetErrorInfo(ErrorInfo_Data stErrorInfo)
        {
        }

        #region 上报格口信息
        public void UploadDropLattice(ReceiveDataEventArgs e)
        {
            // Field names cross over: the JSON "code" is read into schemeId and "schemeId" into
            // waybillNo. Because GetDropUploadItem takes waybillNo first and schemeId last, "code"
            // ends up as the uploaded waybillNo and "schemeId" as schemeId.
            var schemeId = e.JsonObj["code"]?.Value<string>();
            var latticeNo = e.JsonObj["latticeNo"]?.Value<string>();
            var latticeThreeCode = e.JsonObj["threeCode"]?.Value<string>();
            var cart = e.JsonObj["car"]?.Value<string>();
            // The raw car value is converted by HttpHelper.GetCarNo; the unconverted value only
            // goes to the log.
            var carNo = HttpHelper.GetCarNo(cart);
            var lattice_FLAG = e.JsonObj["lattice_FLAG"]?.Value<string>();
            var waybillNo = e.JsonObj["schemeId"]?.Value<string>();
            // DropCount is static, so the sequence number runs across all instances for the life
            // of the process.
            LogHelper.dropOutput.LogDebug($"{++DropCount}, {schemeId}, {latticeNo}, {cart}, {latticeThreeCode}");


            var item = GetDropUploadItem(schemeId, carNo, latticeNo, latticeThreeCode, waybillNo, lattice_FLAG);

            // Blocking post through a new HttpFacade on each call.
            var response = new HttpFacade().HttpPostCommonNew<object, JObject>(item, ServiceInterfaceEnum.DropUpload);

            // The callback is optional; when present it gets the request and the response, each
            // serialized to JSON text.
            if (callbackdic.TryGetValue("dropUploadCallback", out var cb) && cb != null)
            {
                cb.ExecuteAsync(JsonConvert.SerializeObject(item), JsonConvert.SerializeObject(response));
            }
        }

        private Newtonsoft.Json.Linq.JObject GetDropUploadItem(string waybillNo, string carNo, string latticeNo, string latticeThreeCode, string schemeId, string lattice_FLAG = null)
        {
            // Millisecond timestamp shared by the signature and createTime, so the two always
            // agree.
            var createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            var signature = HttpTransport.HttpFacade.GetSignature("8624", createTime);
            var data = new Newtonsoft.Json.Linq.JObject
            {
                {"mty", "8624" },
                { "signature", signature },
                { "createTime", createTime },
                { "createUserCode", m_stLoginReturn.userCode },
                { "createUserName", m_stLoginReturn.userName },
                { "createOrgCode", m_stLoginReturn.orgCode },
                { "createOrgName", m_stLoginReturn.orgName },
                { "channel", "CV-PC" },
                { "deviceNo", Global.GlobalConfig.LocalIPv4 },
                { "deviceType", $"{GlobalConfig.CurrentDeviceType}" },

                { "waybillNo", waybillNo},
                { "latticeNo", latticeNo},
                { "latticeThreeCode", latticeThreeCode},
                { "cartNo", carNo},
                { "extend2", lattice_FLAG + string.Empty},
                { "schemeId", schemeId},
                { "mac", Global.GlobalConfig.LocalMac},
            };
            return data;
        }

        #region 格口上报
        /// <summary>
        /// Static counter behind the drop log's sequence numbers.
        /// </summary>
        private static int DropCount = 0;
        #endregion
        #endregion
        public void Register(string key, CefSharp.IJavascriptCallback callback)
        {
            // Generic registration for any key; among the shown methods it is the only way to add
            // "errormsg" and "dropUploadCallback".
            callbackdic[key] = callback;
        }
    }
}
