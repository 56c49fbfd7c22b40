/*
 * Builds and routes JSON messages between this scan screen and its outside parties: a WebSocket
 * front end, the camera code reader, the WCS, a TCP sort-code gateway and HTTP services. Outbound
 * sender delegates are injected through SetWcsTcpSender and SetTcpMessageSender, and no TCP
 * message goes out until they are set. A sort-code request is recorded in CommonData.ModeNewItems
 * under its waybill number. The gateway reply is later written back onto that entry, where
 * WaitForCodeCheckResponse polls for it. The attach and drop-upload methods read the same
 * per-waybill entries, and user-facing errors go out through callbackdic["errormsgcallback"].
 */
#pragma warning disable 1591

namespace ScanForAcceptPacket
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Global;
    using HttpTransport;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using NORRAREL.Automation.Model;
    using BizEntity;
    using common;
    using common.Models;
    using NORRAREL.Automation.Model.BusinessModel;
    using NORRAREL.Automation.Model.HttpModel;
    using NORRAREL.Automation.Task.Vo;

    public partial class ScanForAcceptPacketCore
    {
        /// <summary>
        /// Wraps the argument as a CodeReaderForDws action and pushes it to every session on the
        /// root WebSocket service; a broadcast failure is logged and not rethrown.
        /// </summary>
        private void BroadcastCodeReaderAction(string arg)
        {
            try
            {
                WebSocketAction action = new WebSocketAction { ActionName = "CodeReaderForDws", Parameter = arg };
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(action));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽收发送数据至VUE异常,函数名【Form_ScanForAcceptPacket_ReceiveDataForDws】，异常详情:" + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Returns false when the current operator or the line frequency number is missing, after
        /// reporting the error through the callback. Only an input_PersonNow equal to the empty
        /// string counts as missing here, while the frequency check also rejects null.
        /// </summary>
        private bool ValidateScanInput(InputDataModel obj = null)
        {
            if (SCANOBJECT.input_PersonNow == "")
            {
                // A missing or unplayable fail sound is reported as its own error before the
                // missing-information error, so the callback can fire twice for one call.
                try
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                }
                catch (Exception)
                {
                    scanReturnError = "失败提示音不存在";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                }
                // m_bNoNesseryMsg is set true only on the missing-operator path and reset to false
                // only when both checks pass; a frequency failure leaves it as it was.
                m_bNoNesseryMsg = true;
                scanReturnError = "缺少必要信息";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                return false;
            }
            if (string.IsNullOrEmpty(SCANOBJECT.input_LineFrequencyNo))
            {
                scanReturnError = "频率不能为空";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                return false;
            }
            m_bNoNesseryMsg = false;
            return true;
        }

        /// <summary>
        /// Plays the configured fail sound; any exception from loading or playing becomes a
        /// missing-sound message for the error callback.
        /// </summary>
        private void PlayFailSound2()
        {
            try
            {
                soundPlayer.SoundLocation = strOperFailVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {
                scanReturnError = "失败提示音不存在";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
            }
        }

        /// <summary>
        /// Works like PlayFailSound2, but with the success sound file and its own missing-sound
        /// message.
        /// </summary>
        private void PlaySuccessSound2()
        {
            try
            {
                soundPlayer.SoundLocation = strOperSuccessVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {
                scanReturnError = "成功提示音不存在";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
            }
        }

        /// <summary>
        /// Attaches or detaches this screen's data and camera-state handlers on the shared
        /// CodeReader instance. isLoadCameraReceiveEnent records whether they are attached, so
        /// repeated calls with the same argument neither subscribe twice nor remove twice.
        /// </summary>
        private void ToggleCameraReceiveEvents(bool loading)
        {
            if (!loading)
            {
                if (isLoadCameraReceiveEnent)
                {
                    // Removing a freshly created delegate works because C# delegate equality
                    // compares target and method, not the delegate instance. The operation type
                    // and org are set on the reader first, as on the attach path.
                    Camera.CodeReader.GetInstance().SetOperationType("揽收").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent -= new Camera.CodeReader.ReceiveDataDelegate(Form_ScanForAcceptPacket_ReceiveDataEvent);
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent -= new Camera.CodeReader.CameraStateChangedHandler(Form_ScanForAcceptPacket_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = false;
                }
            }
            else if (!isLoadCameraReceiveEnent)
            {
                Camera.CodeReader.GetInstance().SetOperationType("揽收").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new Camera.CodeReader.ReceiveDataDelegate(Form_ScanForAcceptPacket_ReceiveDataEvent);
                Camera.CodeReader.GetInstance().CameraStateChangedEvent += new Camera.CodeReader.CameraStateChangedHandler(Form_ScanForAcceptPacket_CameraStateChangedEvent);
                isLoadCameraReceiveEnent = true;
            }
        }

        /// <summary>
        /// Stores the delegate that NotifyWcsWithWaybill sends through; a null value makes later
        /// sends do nothing.
        /// </summary>
        private void SetWcsTcpSender(Action<object> action)
        {
            sendWcsTcpMessageAction = action;
        }

        /// <summary>
        /// Sends a waybill and an optional weight to the WCS over the injected TCP sender, but only
        /// when TCP communication with WCS is enabled; exceptions are logged, not thrown.
        /// </summary>
        private void NotifyWcsWithWaybill(string waybillNo, string weight = null, int againScanFlag = 0)
        {
            try
            {
                if (!GlobalConfig.IsCommunicateWithWcsForTcp)
                {
                    return;
                }
                // Only againScanFlag 1 marks the scan as a repeat; any other value, such as 0 or
                // 2, leaves repeat null.
                bool isRepeat = false;
                if (againScanFlag == 1)
                {
                    isRepeat = true;
                }
                string createTime = CommonExtensions.ToStringByDateTimeFFF(DateTime.Now);
                // The signature is computed from the same createTime string that goes into the
                // message, so both must come from one timestamp.
                JObject message = new JObject
                {
                    { "mty", "8100" },
                    { "signature", HttpFacade.GetSignature("8602", createTime) },
                    { "createTime", createTime },
                    { "createUserCode", GlobalConfig.LoginInfoData.userCode },
                    { "createUserName", GlobalConfig.LoginInfoData.userName },
                    { "createOrgCode", m_stLoginReturn.orgCode },
                    { "createOrgName", m_stLoginReturn.orgName },
                    { "channel", "CV-PC" },
                    { "deviceMac", GlobalConfig.LocalMac },
                    { "deviceIp", GlobalConfig.LocalIPv4 },
                    { "devName", GlobalConfig.CompName },
                    { "deviceNo", "" },
                    { "deviceType", GlobalConfig.CurrentDeviceType.ToString() },
                    { "txId", "" },
                    { "waybillNo", waybillNo },
                    { "weight", weight },
                    { "repeat", isRepeat ? "1" : null },
                    { "assignCode", assignCode },
                    { "assignName", assignName }
                };
                // The logged duration covers only the sender call, measured in TickCount
                // milliseconds.
                int startTick = Environment.TickCount;
                sendWcsTcpMessageAction?.Invoke(message);
                LogHelper.WriteLog(string.Format("扫码(tcp方式)发送至WCS成功,单号:{0},重量:{1},耗时{2}毫秒", waybillNo, weight, Environment.TickCount - startTick), "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽收界面发送单号和重量至WCS时异常，函数名【ScanInfoNoticeWcs】，异常详情: " + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Sends waybill and weight to the WCS by HTTP through HttpFacade.ScanNoticeWcs rather than
        /// the TCP sender, under the same enabling flag. The outcome only goes to the log.
        /// </summary>
        private void NotifyWcsWeightOnly(string waybillNo, string weight)
        {
            try
            {
                if (!GlobalConfig.IsCommunicateWithWcsForTcp)
                {
                    return;
                }
                string createTime = CommonExtensions.ToStringByDateTimeFFF(DateTime.Now);
                JObject message = new JObject
                {
                    { "mty", "8100" },
                    { "signature", HttpFacade.GetSignature("8100", createTime) },
                    { "createTime", createTime },
                    { "createUserCode", GlobalConfig.LoginInfoData.userCode },
                    { "createUserName", GlobalConfig.LoginInfoData.userName },
                    { "createOrgCode", m_stLoginReturn.orgCode },
                    { "createOrgName", m_stLoginReturn.orgName },
                    { "deviceMac", GlobalConfig.LocalMac },
                    { "deviceType", GlobalConfig.CurrentDeviceType.ToString() },
                    { "channel", "CV-PC" },
                    { "waybillNo", waybillNo },
                    { "weight", weight }
                };
                if (new HttpFacade().ScanNoticeWcs(message).isSuccess)
                {
                    LogHelper.WriteLog("扫码发送至WCS成功,单号:" + waybillNo + ",重量:" + weight, "");
                }
                else
                {
                    LogHelper.WriteLog("扫码发送至WCS失败,单号:" + waybillNo + ",重量:" + weight, "");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽收界面发送单号和重量至WCS时异常，函数名【ScanWeightNoticeWcs】，异常详情: " + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Logs the raw message and forwards its faultMsg text to the error callback, without
        /// checking the message type.
        /// </summary>
        private void HandleFaultMessage(JObject data)
        {
            LogHelper.WriteLog("收到数据:" + data.ToString(), "");
            string faultMsg = CommonExtensions.ToStringExtens(data["faultMsg"]);
            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { faultMsg });
        }

        /// <summary>
        /// Dispatches a WCS message by mty. Type 8103 carries a waybill and weight to the front
        /// end, 8005 carries a fault text to the error callback, and any other type is only logged.
        /// A message without mty throws here, since nothing in this method catches.
        /// </summary>
        private void HandleIncomingWcsMessage(JObject data)
        {
            LogHelper.WriteLog("收到数据:" + data.ToString(), "");
            string mty = data["mty"].ToString();
            if (mty == "8103")
            {
                // Builds the type 9 payload. waybillNo and weight are read as strings, and a
                // missing key throws.
                string payload = JsonConvert.SerializeObject(new
                {
                    type = "9",
                    data = new
                    {
                        waybillNo = data["waybillNo"].Value<string>(),
                        weight = data["weight"].Value<string>()
                    }
                });
                // Parameter is the already-serialized payload serialized again, so it arrives as a
                // JSON string whose content is the payload text, and the receiver has to parse it
                // twice.
                WebSocketAction action = new WebSocketAction { ActionName = "WebSocketData", Parameter = JsonConvert.SerializeObject(payload) };
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(action));
                return;
            }
            if (mty == "8005")
            {
                string faultMsg = CommonExtensions.ToStringExtens(data["faultMsg"]);
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { faultMsg });
            }
        }

        /// <summary>
        /// Builds an 8661 sort-code request for a waybill and sends it over the injected TCP
        /// sender. The request is recorded in CommonData.ModeNewItems first, so the reply can be
        /// matched by waybill number.
        /// </summary>
        private void SendCodeCheckRequest(string waybillNo, string weight, string otherJson)
        {
            try
            {
                LogHelper.WriteLog("开始请求格口", "");
                string clientTime = CommonExtensions.ToStringByDateTimeFFF(DateTime.Now);
                // Waybills beginning with R02T or R02Z in any letter case, such as r02t123, take
                // the configured get-off auto mode. For other waybills, nCurrentMode 0 or 3 gives
                // "3", and any other value, such as 1, gives "2".
                bool isSpecialWaybill = waybillNo.ToUpper().StartsWith("R02T") || waybillNo.ToUpper().StartsWith("R02Z");
                string autoMode = isSpecialWaybill
                    ? ToolsSystemConfig.GetAutoMode(GetonOrGetoff.Getoff).ToString()
                    : nCurrentMode == 0 ? "3" : nCurrentMode == 3 ? "3" : "2";
                JObject request = new JObject
                {
                    { "mty", "8661" },
                    { "signature", HttpFacade.GetSignature("8602", clientTime) },
                    { "autoMode", autoMode },
                    { "waybillNo", waybillNo },
                    { "deviceIp", GlobalConfig.LocalIPv4 },
                    { "deviceMac", GlobalConfig.LocalMac },
                    { "weight", weight },
                    { "optFlag", "2" },
                    { "inOutFlag", GlobalConfig.InOutFlag },
                    { "containerNo", "" },
                    { "timeout", "" },
                    { "clientTime", clientTime },
                    { "createUserCode", GlobalConfig.LoginInfoData.userCode },
                    { "createUserName", GlobalConfig.LoginInfoData.userName },
                    { "versionNo", GlobalConfig.LoginVision },
                    { "channel", "CV-PC" },
                    { "deviceType", GlobalConfig.CurrentDeviceType },
                    { "txId", Guid.NewGuid().ToString("N") }
                };
                // otherJson is merged over the built request, so a non-null value for a shared key
                // such as weight replaces the built one. Invalid JSON throws and is logged below.
                if (!string.IsNullOrEmpty(otherJson))
                {
                    request.Merge(JObject.Parse(otherJson));
                }
                if (sendTcpMessageAction != null)
                {
                    // A new entry replaces any earlier one for the same waybill, so no response
                    // from a previous request stays attached. StartTime feeds the elapsed-time log
                    // when the reply arrives.
                    CommonData.ModeNewItems[waybillNo] = new ModeNewItem();
                    CommonData.ModeNewItems[waybillNo].StartTime = Environment.TickCount;
                    CommonData.ModeNewItems[waybillNo].Request = request;
                    sendTcpMessageAction?.Invoke(request);
                }
                else
                {
                    LogHelper.WriteLog("揽收，三段码未连接", "");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽收页面TCP通讯函数异常，函数名【SetCodeCheckForTcp】，异常详情: " + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Stores the delegate that SendCodeCheckRequest checks; while it is null, requests are
        /// only logged as not connected.
        /// </summary>
        private void SetTcpMessageSender(Action<object> action)
        {
            sendTcpMessageAction = action;
        }

        /// <summary>
        /// Starts a request through SetCodeCheckForTcp, then blocks the calling thread while
        /// polling the waybill's ModeNewItems entry until a Response appears or timeout
        /// milliseconds pass. Returns the response JSON text, or null on timeout.
        /// </summary>
        private string WaitForCodeCheckResponse(string waybillNo, string weight, int timeout, string otherJson)
        {
            SetCodeCheckForTcp(waybillNo, weight, otherJson);
            int startTick = Environment.TickCount;
            // Elapsed time is the current TickCount minus the start. With timeout 3000 and start
            // 1000, polling stops once TickCount reaches 4000.
            while (Environment.TickCount - startTick < timeout)
            {
                ModeNewItem item;
                object response = CommonData.ModeNewItems.TryGetValue(waybillNo, out item) ? item?.Response : null;
                if (response != null)
                {
                    // The cast expects the JObject that HandleScanOutboundResponse stores; a
                    // Response of any other type throws InvalidCastException here.
                    return ((JObject)response).ToString();
                }
                // Sleeping between polls keeps the loop from spinning; the real wait per pass can
                // be longer than 1 ms.
                Thread.Sleep(1);
            }
            return null;
        }

        /// <summary>
        /// Passes the message straight to TcpCodeCallback.
        /// </summary>
        private void ForwardTcpCodeCallback(JObject data)
        {
            TcpCodeCallback(data);
        }

        /// <summary>
        /// Logs a waybill's round-trip time since startTime in TickCount milliseconds, next to the
        /// server-reported processing time, which is logged as given.
        /// </summary>
        private void LogThreeCodeTime2(string code, int startTime, string serverUseTime)
        {
            int elapsed = Environment.TickCount - startTime;
            LogHelper.WriteLog(string.Format("单号：{0}，三段码网关请求耗时：{1}，三段码网关处理耗时：{2}", code, elapsed, serverUseTime), "");
        }

        /// <summary>
        /// Turns a sort-code gateway reply into the front-end model, logs its timing against the
        /// recorded request, and stores the result as the Response of the waybill's ModeNewItems
        /// entry. Failures are written to the console only.
        /// </summary>
        private void HandleScanOutboundResponse(JObject data)
        {
            try
            {
                HttpTransport.BaseResponseNew<ScanForOutboundGetOffTcpModeNewResponse> response = data.ToObject<HttpTransport.BaseResponseNew<ScanForOutboundGetOffTcpModeNewResponse>>();
                ScanForOutboundGetOffTcpModeNewResponse source = response.data;
                // The front-end model gets a field-by-field copy, so a field added to the source
                // type is not carried over unless it is also added here.
                ScanForOutboundGetOffTcpModeNewResponseForVue forVue = new ScanForOutboundGetOffTcpModeNewResponseForVue
                {
                    AckSdmFlag = source.AckSdmFlag,
                    CurrentTime = source.CurrentTime,
                    CustomerCode = source.CustomerCode,
                    CustomerName = source.CustomerName,
                    DaTouBi = source.DaTouBi,
                    DestName = source.DestName,
                    DestOrg = source.DestOrg,
                    DevInfo = source.DevInfo,
                    EmployeeCode = source.EmployeeCode,
                    EmployeeName = source.EmployeeName,
                    EndCodeId = source.EndCodeId,
                    ErrorMsg = source.ErrorMsg,
                    Extend1 = source.Extend1,
                    Extend2 = source.Extend2,
                    Extend3 = source.Extend3,
                    InOutFlag = source.InOutFlag,
                    InterceptFlag = source.InterceptFlag,
                    LatticeDestOrgCode = source.LatticeDestOrgCode,
                    LatticeFlag = source.LatticeFlag,
                    LatticeNo = source.LatticeNo,
                    LatticeSchemeOffer = source.LatticeSchemeOffer,
                    Line = source.Line,
                    PopFlag = source.PopFlag,
                    SchemeId = source.SchemeId,
                    ServerTime = source.ServerTime,
                    SoundFloorNo = source.SoundFloorNo,
                    TxId = source.TxId,
                    Type = source.Type,
                    UploadErrorFlag = source.UploadErrorFlag,
                    UploadOptFlag = source.UploadOptFlag,
                    WaybillNo = source.WaybillNo,
                    Wight = source.Wight,
                    LatticeThreeCode = source.LatticeThreeCode,
                    CreateUserCode = source.CreateUserCode,
                    CreateUserName = source.CreateUserName
                };
                string waybillNo = source.WaybillNo;
                // The recorded request's StartTime and the server's ConsumeTime go to
                // LogThreeCodeTime.
                if (CommonData.ModeNewItems.ContainsKey(waybillNo))
                {
                    ModeNewItem item = CommonData.ModeNewItems[waybillNo];
                    LogThreeCodeTime(source.WaybillNo, item.StartTime, source.ConsumeTime);
                }
                else
                {
                    LogHelper.WriteLog("三段码返回数据，但三段码请求未记录，单号为：" + waybillNo, "");
                }
                // respcode and respMessage come from the response envelope, and data comes from
                // the copied model.
                JObject result = new JObject
                {
                    { "respcode", response.code },
                    { "respMessage", response.msg },
                    { "data", JObject.FromObject(forVue) }
                };
                // This write is what ends the wait in WaitForCodeCheckResponse.
                CommonData.ModeNewItems[waybillNo].Response = result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Adds upload_OPT_FLAG to an incoming TCP message when the entry for its code holds a
        /// DwsSortQueryResponseNew, then passes the updated JSON text back through SetJsonData.
        /// With no entry, or a Response of any other type including a JObject, the args are left
        /// unchanged.
        /// </summary>
        private void AttachUploadOptFlag(MyTcpSocket.ReceiveDataEventArgs receiveDataEventArgs)
        {
            string code = receiveDataEventArgs.JsonObj["code"].ToString();
            ModeNewItem item;
            if (CommonData.ModeNewItems.TryGetValue(code, out item))
            {
                DwsSortQueryResponseNew response = item?.Response as DwsSortQueryResponseNew;
                if (response != null)
                {
                    receiveDataEventArgs.JsonObj["upload_OPT_FLAG"] = response.UPLOAD_OPT_FLAG;
                    receiveDataEventArgs.SetJsonData(receiveDataEventArgs.JsonObj.ToString());
                }
            }
        }

        /// <summary>
        /// Uses the same lookup as AttachUploadOptFlag, but copies EXTEND5 into latticeThreeCode.
        /// </summary>
        private void AttachLatticeThreeCode(MyTcpSocket.ReceiveDataEventArgs receiveDataEventArgs)
        {
            string code = receiveDataEventArgs.JsonObj["code"].ToString();
            ModeNewItem item;
            if (CommonData.ModeNewItems.TryGetValue(code, out item))
            {
                DwsSortQueryResponseNew response = item?.Response as DwsSortQueryResponseNew;
                if (response != null)
                {
                    receiveDataEventArgs.JsonObj["latticeThreeCode"] = response.EXTEND5;
                    receiveDataEventArgs.SetJsonData(receiveDataEventArgs.JsonObj.ToString());
                }
            }
        }

        /// <summary>
        /// Uploads a lattice drop report for the waybill named by code, using the lattice
        /// three-code and scheme id from its stored DwsSortQueryResponseNew. With no entry, or
        /// another response type, it only logs.
        /// </summary>
        private void UploadLatticeDrop(JObject dropInfo)
        {
            try
            {
                string latticeNo = dropInfo["latticeNo"].ToString();
                // car may be absent, in which case null is passed to HttpHelper.GetCarNo.
                string carNo = HttpHelper.GetCarNo(dropInfo["car"]?.ToString());
                string waybillNo = dropInfo["code"].ToString();
                ModeNewItem item;
                if (CommonData.ModeNewItems.TryGetValue(waybillNo, out item))
                {
                    DwsSortQueryResponseNew response = item?.Response as DwsSortQueryResponseNew;
                    if (response != null)
                    {
                        Dictionary<string, object> uploadItem = GetDropUploadItem(waybillNo, carNo, latticeNo, response.EXTEND5, response.SCHEME_ID);
                        new HttpFacade().HttpPostCommon<object, NORRAREL.Automation.Model.HttpModel.BaseResponse<object>>(uploadItem, ServiceInterfaceEnum.LatticeDropUpload);
                        return;
                    }
                }
                LogHelper.WriteLog("落格单号: " + waybillNo + ", 找不到三段码请求记录", "");
            }
            catch (Exception ex)
            {
                // A missing latticeNo or code key throws and ends up here, with the message body
                // logged indented.
                LogHelper.WriteLog(string.Format("揽收落格失败:{0} 请求体: {1}", ex, dropInfo?.ToString(Formatting.Indented)), "");
            }
        }

        /// <summary>
        /// Builds the 8624 lattice drop body; the signature is computed from the same createTime
        /// string that is sent.
        /// </summary>
        private Dictionary<string, object> BuildDropUploadItem(string waybillNo, string carNo, string latticeNo, string latticeThreeCode, string schemeId)
        {
            string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string signature = HttpFacade.GetSignature("8624", createTime);
            Dictionary<string, object> item = new Dictionary<string, object> { { "mty", "8624" } };
            item.Add("signature", signature);
            item.Add("createTime", createTime);
            // User and org fields come from m_stLoginReturn here, whereas the WCS messages take
            // user fields from GlobalConfig.LoginInfoData.
            item.Add("createUserCode", m_stLoginReturn.userCode);
            item.Add("createUserName", m_stLoginReturn.userName);
            item.Add("createOrgCode", m_stLoginReturn.orgCode);
            item.Add("createOrgName", m_stLoginReturn.orgName);
            item.Add("channel", "CV-PC");
            // deviceNo carries the local IPv4 address, and deviceType becomes a string through
            // concatenation.
            item.Add("deviceNo", GlobalConfig.LocalIPv4);
            item.Add("deviceType", GlobalConfig.CurrentDeviceType + string.Empty);
            item.Add("waybillNo", waybillNo);
            item.Add("latticeNo", latticeNo);
            item.Add("latticeThreeCode", latticeThreeCode);
            item.Add("cartNo", carNo);
            item.Add("extend2", "");
            item.Add("schemeId", schemeId);
            item.Add("mac", GlobalConfig.LocalMac);
            return item;
        }

        /// <summary>
        /// Copies key/value pairs into QueryTimeTypesList from args[0], which must be an object
        /// array of dictionaries. Anything else in that slot, and any element that is not a
        /// dictionary, is skipped. Entries are assigned through the indexer, so a key given again
        /// takes the newer value.
        /// </summary>
        private void UpdateQueryTimeTypes(object[] args)
        {
            if (args.Length != 0)
            {
                object[] entries = args[0] as object[];
                if (entries != null)
                {
                    foreach (object entry in entries)
                    {
                        Dictionary<string, object> pair = entry as Dictionary<string, object>;
                        if (pair != null)
                        {
                            // A dictionary without a "key" or "value" entry throws
                            // KeyNotFoundException, and a null value throws on ToString; neither
                            // is caught here.
                            QueryTimeTypesList[pair["key"].ToString()] = pair["value"].ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates isSortingByWeightRange only when args[0] is a boxed bool. An empty array or any
        /// other type, such as the string "true", leaves the flag unchanged.
        /// </summary>
        private void SetSortingByWeightRange(object[] args)
        {
            if (args.Length != 0)
            {
                if (args[0] is bool)
                {
                    isSortingByWeightRange = (bool)args[0];
                }
            }
        }
    }
}
