/*
 * Handles scan input for the boarding (上车) screen. A scanned or typed code is checked against a
 * regex and the server, then handled in one of three ways: it becomes the current car label, it
 * selects a line or next organization, or it is enqueued as a package record. State is shared
 * through the SCANOBJECT model and the label_* fields. Results reach the browser page through
 * JavaScript callbacks kept in callbackdic under fixed keys, which the setters store and the
 * handlers look up by the same strings. ProcessScanInput is the main path, and SelectLine repeats
 * much of its dictionary lookup for a chosen id. RemoveDataHistoryItem uploads a deletion before
 * adjusting the counters.
 */
using Camera;
using common;
using CommonUserControl;
using CommonUserControl.EntryForceControl;
using CommonUserControl.MapForceControl;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using Global;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.Enum;
using NORRAREL.Automation.Model.HttpModel;
using CefSharp;
using BizEntity;
using NORRAREL.Automation.Model.BusinessModel.Request;

namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        /// <summary>
        /// Sets the success sound from strOperSuccessVoice, loads it and plays it on each call. Any
        /// exception, such as a missing file, is swallowed, so a sound problem does not interrupt
        /// scanning.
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
            { }
        }

        /// <summary>
        /// 通过车签号查询车牌信息
        /// </summary>
        /// <returns></returns>
        private string QueryCarPlateByCarInfo(string carCodeInfo)
        {
            // Returns the server's extend1 value for the scanned car-info code. It returns an
            // empty string when the field is absent or any step throws, and ProcessScanInput
            // treats that empty string as not found and stops the scan.
            string carCode = string.Empty;
            try
            {
                // The body carries the scanned value in queryValue with fixed queryType and extend
                // fields. GetAutoCreatedCarCode2 builds its request with the same field layout.
                JObject jsonObj = new JObject();
                jsonObj.Add("queryValue", carCodeInfo);
                jsonObj.Add("queryType", "30");
                jsonObj.Add("viewType", "");
                jsonObj.Add("extend1", "1");
                jsonObj.Add("extend2", "");
                jsonObj.Add("extend3", "");
                NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject> requestDataEntity = new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>()
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = jsonObj
                };
                HttpFacade httpBll = new HttpFacade();
                var serversRes = httpBll.GetCqNoByCpNo(requestDataEntity);
                JObject data = serversRes.data;
                // The property check keeps a response without extend1 from replacing the empty
                // default. A null data object throws here and is caught below, which also yields
                // the empty string.
                if (data.Property("extend1") != null)
                {
                    carCode = data.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("上车页面根据车辆信息查车牌异常，函数名【DoWithCarInfoCode】，异常详情: " + ex, "");
            }

            return carCode;
        }
        /// <summary>
        /// Replaces the shared model wholesale. ProcessScanInput does the same on each call, so
        /// callbacks send whichever object was set last.
        /// </summary>
        public void SetScanObject(InputDataModel scanobject)
        {
            SCANOBJECT = scanobject;
        }
        /// <summary>
        /// Stores the callback that SelectLine uses to pass raw line-detail JSON to the page before
        /// that JSON is parsed.
        /// </summary>
        public void SetNextOrgsCallback(IJavascriptCallback callback)
        {
            callbackdic["nextorgscallback"] = callback;
        }
        public void SetRankListUpdateCallback(IJavascriptCallback callback)
        {
            callbackdic["ranklistupdatecallback"] = callback;
        }
        /// <summary>
        /// Pushes the ranking entity through the callback stored by SetRankListUpdateCallback. The
        /// null-conditional call skips a stored null.
        /// </summary>
        private void NotifyRankListUpdated(RankingListEntity rankingListEntity)
        {
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(rankingListEntity);

        }
        /// <summary>
        /// Besides storing the callback, this passes the current CAMERA_STATE to RefreshState when
        /// a camera list already exists. A page that registers after the cameras have reported can
        /// then receive their state straight away.
        /// </summary>
        public void SetDeviceStateCallback(IJavascriptCallback callback)
        {
            callbackdic["getdevicestatecallback"] = callback;
            if (CAMERA_STATE.cameraState.camList != null)
            {
                RefreshState(CAMERA_STATE);
            }
        }
        /// <summary>
        /// This is the main update channel. ProcessScanInput and SelectLine send SCANOBJECT through
        /// it after most outcomes, so the page mirrors the model.
        /// </summary>
        public void SetScanAreaCallback(IJavascriptCallback callback)
        {
            callbackdic["scanareacallback"] = callback;
        }
        public void SetErrorMsgCallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }
        public void SetErrorMsgShowCallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgshowcallback"] = callback;
        }

        public void SetSuccessMsgShowCallback(IJavascriptCallback callback)
        {
            callbackdic["successmsgshowcallback"] = callback;
        }
        /// <summary>
        /// RemoveDataHistoryItem uses this callback to resend the whole DataHistory list after a
        /// deletion.
        /// </summary>
        public void SetDataHistoryCallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }
        public void SetStatisticalDataCallback(IJavascriptCallback callback)
        {
            callbackdic["statisticaldatacallback"] = callback;
        }

        //输入库存文号进行回车处理
        public void ProcessScanInput(InputDataModel inputDataModel)
        {
            // Each scan starts with an empty message and an empty wanted-code map. The map must be
            // cleared because the Add call further down throws on a repeated key.
            label_scanReturnError = "";
            checkWantedCode.Clear();
            // The passed model becomes the shared SCANOBJECT. Every field change below is made on
            // it, and it is what scanareacallback sends back.
            SCANOBJECT = inputDataModel;
            // Normalizes the input, so " ab12 " becomes "AB12" for every check that follows.
            string scanAreaContent = SCANOBJECT.input_ScanCode.ToUpper().Trim();
            // Empty input only plays the warning sound and sets the message. No callback is sent,
            // because this return is outside the try/finally that pushes the model.
            if (scanAreaContent == "")
            {
                try
                {
                    ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strWarnVoice);
                    label_scanReturnError = "输入为空";
                }
                catch (Exception ex)
                {
                    label_scanReturnError = "输入为空,警告提示音不存在";
                }
                return;
            }
            else
            {
                // Only ASCII letters and digits pass, so "AB-12" is rejected with a modal notice
                // and the model is left untouched.
                if (!Regex.Match(scanAreaContent, @"^[A-Za-z0-9]+$").Success)
                {
                    NorrarelControl.MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", true);
                    return;
                }
                label_scanReturnError = "";
                // Every non-empty valid code goes to CameraBLL.EnqueueFacade with operation 上车
                // before it is classified. This includes codes that are rejected further down.
                CameraBLL.EnqueueFacade(new CameraPrintCodeEntity
                {
                    WayBillNo = scanAreaContent,
                    OpCodeEnum = NORRAREL.Automation.Model.HttpModel.OpCodeEnum.上车,
                    UserName = m_stLoginReturn.employeeName,
                    NextOrgCode = SCANOBJECT.input_NextWebPoint,
                    OpName = "上车"
                });
                if (SCANOBJECT.input_ScanCode.Trim() == "")
                {
                    try
                    {
                        ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strWarnVoice);
                        label_scanReturnError = "输入为空";
                    }
                    catch (Exception ex)
                    {
                        label_scanReturnError = "输入为空,警告提示音不存在";
                    }
                    return;
                }
                else
                {
                    try
                    {
                        // isSuccessful decides at the end whether input_ScanCode is cleared. Only
                        // failures in the dictionary-lookup path set it to false.
                        bool isSuccessful = true; // 上车扫描操作是否进行
                        //车签增加以GLB开头的条码
                        bool isGlb = false;
                        // Matches exactly "GLB" plus six digits, such as "GLB123456". That is nine
                        // characters, so without this flag it would fail the length test below.
                        if(Regex.Match(scanAreaContent, @"^GLB[0-9]{6}$").Success)
                        {
                            isGlb = true;
                        }
                        bool hasLinePrefix = false;
                        // Codes of ten or more characters, and GLB codes, go through the server
                        // code check unless they start with a line prefix. Shorter codes and
                        // line-prefixed codes fall through to the dictionary lookup further down.
                        if (scanAreaContent.Length >= 10 || isGlb)
                        {
                            // Uses the prefixes in LineCodePreFixCollect, and falls back to
                            // linePrefixRuleIds only when that collection is empty.
                            // ValidateCarCode picks its prefixes the same way.
                            if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
                            {
                                hasLinePrefix = linePrefixRuleIds.Where(t => scanAreaContent.StartsWith(t)).Any();
                            }
                            else
                            {
                                hasLinePrefix = LineCodePrefix.LineCodePreFixCollect.Where(t => scanAreaContent.StartsWith(t)).Any();
                            }
                            if (!hasLinePrefix)
                            {
                                // Sends the single code with fixed type "131" and the current car
                                // label. The returned ResultCode and Type drive every branch
                                // below.
                                var result = NORRARELHttpTransport.CheckCodesAndType(new List<string>() { scanAreaContent }.ToArray(), "131", SCANOBJECT.input_CarLabel,false);
                                // GLB codes are forced to result 200 with type CODE0001 whatever
                                // the server answered. They therefore skip the car-label branch
                                // and continue on the package path.
                                if (isGlb)
                                {
                                    result.ResultCode = "200";
                                    result.Type = "CODE0001";
                                }
                                if (result.ResultCode == "200")
                                {
                                    bool isCarInfoCode = false;
                                    //车签信息生成新车签号和clientId
                                    if (result.Type == "CODE0018")
                                    {
                                        // CODE0018 codes are first converted through
                                        // QueryCarPlateByCarInfo. The converted value is then
                                        // handled by the same branch as CODE0004.
                                        isCarInfoCode = true;
                                        scanAreaContent = QueryCarPlateByCarInfo(scanAreaContent);
                                        // An empty result here means the lookup failed or threw,
                                        // since QueryCarPlateByCarInfo's result is the only source; the
                                        // scan stops and the operator is asked to rescan.
                                        if (string.IsNullOrEmpty(scanAreaContent))
                                        {
                                            NorrarelControl.MessageFrm.NoticeFrmShow("  未查询到车签号，请重扫或直接扫描车\r\n签号条码！", "", "", true);
                                            return;
                                        }
                                        GetCarNumInfoByCQ(scanAreaContent);
                                    }
                                    //如果车签号
                                    if ((result.Type == "CODE0004") || isCarInfoCode)
                                    {
                                        // A locked car label cannot be replaced. The scan stops
                                        // without changing SCANOBJECT, and the finally block still
                                        // pushes it to the page.
                                        if (SCANOBJECT.checked_CarCodelocked)
                                        {
                                            label_scanReturnError = "车签已锁定，请先解锁";
                                            return;
                                        }
                                        // Switching to a different car label resets the displayed
                                        // package count. Rescanning the current label keeps the
                                        // count.
                                        if (scanAreaContent != SCANOBJECT.input_CarLabel)
                                        {
                                            label_PackageNumInCar = "0";
                                        }
                                        //判断是否为自动生成的车牌
                                        if(scanAreaContent.Length == 20)
                                        {
                                            label_scanReturnError = "不允许输入自动生成的车签";
                                            return;
                                        }
                                        // Accepting a new label clears the line, next organization
                                        // and organization list, so a route chosen for the
                                        // previous label is not carried over. The query below
                                        // refills them.
                                        SCANOBJECT.input_CarLabel = scanAreaContent;
                                        label_SumWeight = "0";
                                        carCode = scanAreaContent;
                                        SCANOBJECT.input_PanelLine = string.Empty;
                                        SCANOBJECT.input_NextWebPoint = string.Empty;
                                        SCANOBJECT.input_PanelLineName = string.Empty;
                                        showDataModel.orgModels = new List<OrgModel>();
                                        SCANOBJECT.input_NextorgSelect = "";
                                        // The input is cleared before the server query, so it
                                        // stays empty even when that query fails.
                                        SCANOBJECT.input_ScanCode = string.Empty;

                                        //通过车签查询 下一网点信息和线路信息
                                        BaseResponse<GetCQInfoByCodeResponse> serversRes = HttpBLL.GetCQInfoByCode(scanAreaContent);
                                        // On a failed or null response only a log entry is
                                        // written. The new label is already stored, and the route
                                        // fields stay empty.
                                        if (serversRes == null || !serversRes.isSuccess)
                                        {
                                            LogHelper.WriteLog($"车签查询失败, 错误信息:{serversRes?.respMessage}，错误代码：{serversRes?.respcode}");
                                            return;
                                        }
                                        GetCarNumInfoByCQ(scanAreaContent);
                                        // When data is null or lineCode is empty,
                                        // panel_line_ValueChanged receives an empty string.
                                        panel_line_ValueChanged(serversRes.data == null ? "" : (string.IsNullOrEmpty(serversRes.data.lineCode) ? "" : serversRes.data.lineCode), "");

                                        try
                                        {
                                            ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperSuccessVoice);
                                        }
                                        catch (Exception ex)
                                        {
                                            label_scanReturnError = "成功提示音不存在";
                                        }
                                        //显示到界面
                                        callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
                                        return;
                                    }

                                    // Any code that is not a car label must pass CheckMainData
                                    // before it is treated as a package. On failure the model is
                                    // pushed back and the scan ends.
                                    if (!CheckMainData())
                                    {
                                        callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
                                        return;
                                    }

                                    //判断是否有遗失件催查
                                    HttpBLL bll = new HttpBLL();
                                    // A successful response here marks the code as a wanted item.
                                    // The code then gets the wanted sound, a message containing
                                    // the code, and an entry in checkWantedCode.
                                    var checkWantedResponse = bll.NewCheckWanted(scanAreaContent);
                                    if (checkWantedResponse.IsSuccess)
                                    {
                                        PlayWantedSound();
                                        label_scanReturnError = checkWantedResponse.Msg + scanAreaContent;
                                        checkWantedCode.Add(scanAreaContent, checkWantedResponse.Msg);
                                        // The abnormal-part upload runs in the background so the
                                        // scan does not wait on it; the request is built from
                                        // SCANOBJECT now, before the enqueue below resets it.
                                        NORRAREL.Automation.Model.HttpModel.BaseRequest<AbnormalMovingPartRequest> abnormalRequest = BuildAbnormalMovingPartRequest(
                                        scanAreaContent,
                                        checkWantedResponse.Msg,
                                        SCANOBJECT.input_RecvType,
                                        checkWantedResponse.Code);
                                        // Exceptions thrown inside SendAbnormalMovingPart stay in
                                        // the background task and do not reach this method's catch
                                        // block.
                                        Task.Run(() =>
                                        {
                                            SendAbnormalMovingPart(abnormalRequest);
                                        });
                                        // On device type 4 a wanted item is not enqueued at all.
                                        // On other device types the warning is shown and the
                                        // package is still recorded below.
                                        if (Global.GlobalConfig.CurrentDeviceType == 4)
                                        {
                                            return;
                                        }
                                    }
                                    SCANOBJECT.input_PacketCode = scanAreaContent;
                                    if (SCANOBJECT.input_ScanCode.ToUpper().StartsWith("R02T") || SCANOBJECT.input_ScanCode.ToUpper().StartsWith("R02Z"))
                                    {
                                        SCANOBJECT.input_ScanCode.ToUpper().Replace("R02T", "").Replace("R02Z", "");
                                    }
                                    bool isCarMovmentOp = false;
                                    // Only CODE0002 codes are flagged as car-movement operations.
                                    // Only those codes get the bag weight check, and only when
                                    // checked_IsCheckBagWeight is set.
                                    if (result.Type == "CODE0002")
                                    {
                                        isCarMovmentOp = true;
                                        if (SCANOBJECT.checked_IsCheckBagWeight)
                                        {
                                            var weight =  GetWeight(scanAreaContent);
                                            // A failed weight check returns before enqueueing,
                                            // which leaves input_ScanCode as it was typed.
                                            if (!checkWeight(weight, scanAreaContent))
                                            {
                                                return;
                                            }
                                        }
                                    }
                                    //单件数据入库并上传
                                    FacadeEnqueue(new Package_DataByQueueGetOn()
                                    {
                                        code = scanAreaContent,
                                        height = "0",
                                        length = "0",
                                        mac = "",
                                        weight = "0",
                                        width = "0",
                                        DataType = "",
                                        CarSignNum = SCANOBJECT.input_CarLabel,
                                        NextWebPoint = SCANOBJECT.input_NextorgSelect,
                                        RecvType = SCANOBJECT.input_RecvType,
                                        optArea = ""
                                    }, isCarMovmentOp);
                                    // The input is cleared only after the enqueue call. The
                                    // finally block then pushes the model to the page.
                                    SCANOBJECT.input_ScanCode = "";
                                    return;
                                }
                                else
                                {
                                    // Any result other than 200 is reported as the server's Info
                                    // text followed by the code, for example "...单号：AB12", and the
                                    // input is kept.
                                    LogHelper.WriteLog($@"输入条码非法，条码：{scanAreaContent}返回条码类型为：{result.Type}");
                                    label_scanReturnError = $@"{result.Info}单号：{scanAreaContent}";
                                    return;
                                }
                            }
                        }


                        // 查字典
                        HttpTransport.Code_Check_Input inputCode = new HttpTransport.Code_Check_Input();
                        // Dictionary lookup for short or line-prefixed codes, using queryType "0"
                        // and viewType "1". CheckNextOrgCode and SelectLine use the same request
                        // shape.
                        inputCode.devMac = m_strMac;
                        inputCode.devType = "0";
                        inputCode.body.queryValue = scanAreaContent;
                        inputCode.body.queryType = "0";
                        inputCode.body.viewType = "1";
                        inputCode.body.extend1 = "";
                        inputCode.body.extend2 = "";
                        inputCode.body.extend3 = "";
                        HttpTransport.Code_Check_Return_Data data = new HttpTransport.Code_Check_Return_Data();
                        // CheckCode fills data by reference and returns "OK" on success. The
                        // server message is shown first and replaced below when the call fails.
                        string res = myHttpTransport.CheckCode(inputCode, ref data);
                        label_scanReturnError = data.respMessage;
                        if (res != "OK")
                        {
                            try
                            {
                                ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperFailVoice);
                            }
                            catch (Exception ex)
                            {
                                label_scanReturnError = "失败提示音不存在";
                            }
                            isSuccessful = false;
                            // A failure with an empty respMessage is shown as 服务器掉线.
                            if (data.respMessage == "")
                            {
                                label_scanReturnError = "服务器掉线";
                            }
                            else
                            {
                                label_scanReturnError = data.respMessage;
                            }
                        }
                        else
                        {
                            // Only CODE0010 and CODE0021 are acted on. Any other type leaves the
                            // server message in the label and still clears the input.
                            if (data.data.queryNoType == "CODE0010")
                            {
                                //是否改判到发车规则的 网点
                                //判断是否在线路
                                OrgModel model = showDataModel.orgModels.Where(a => a.ID == data.data.queryNo).FirstOrDefault();
                                if (model != null)
                                {
                                    SCANOBJECT.input_NextorgSelect = model.Name;
                                    SCANOBJECT.input_NextWebPoint = model.ID;
                                }
                                else
                                {
                                    // An organization that is not on the line is accepted only
                                    // when routeNextOrgCode is "1", after a second lookup through
                                    // CheckNextOrgCode. For any other value it is refused with
                                    // 输入网点不在线路上.
                                    if (routeNextOrgCode == "1")
                                    {
                                        //查询网点信息
                                        string nextOrgJson = CheckNextOrgCode(data.data.queryNo);
                                        // The JSON is the whole serialized lookup response. The
                                        // display name therefore comes from the second lookup,
                                        // while the stored code comes from the first.
                                        HttpTransport.Code_Check_Return_Data resData = JsonConvert.DeserializeObject<HttpTransport.Code_Check_Return_Data>(nextOrgJson);
                                        if (resData.respcode == "000")
                                        {
                                            SCANOBJECT.input_NextorgSelect = resData.data.nextOrgCodeName;
                                            SCANOBJECT.input_NextWebPoint = data.data.queryNo;
                                        }
                                        else
                                        {
                                            label_scanReturnError = "未查询到网点信息";
                                        }
                                    }
                                    else
                                    {
                                        label_scanReturnError = "输入网点不在线路上";
                                    }
                                }
                            }
                            else if (data.data.queryNoType == "CODE0021")
                            {
                                HttpTransport.LineFrequencys_Return_Data data_line = new HttpTransport.LineFrequencys_Return_Data();
                                //根据线路查线路下第一网点
                                inputCode.body.queryType = "1";
                                string res_line = myHttpTransport.ChecklineFrequencys(inputCode, ref data_line);
                                label_scanReturnError = data.respMessage;
                                if (res_line != "OK")
                                {
                                    try
                                    {
                                        ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperFailVoice);
                                    }
                                    catch (Exception ex)
                                    {
                                        label_scanReturnError = "失败提示音不存在";
                                    }

                                    isSuccessful = false;
                                    label_scanReturnError = data_line.respMessage;
                                    LogHelper.WriteLog("上车页面根据线路查下网点失败.");
                                }
                                else
                                {
                                    try
                                    {
                                        ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperSuccessVoice);
                                    }
                                    catch (Exception ex)
                                    {
                                        label_scanReturnError = "成功提示音不存在";
                                    }
                                    // The line code and line name from the frequency data are
                                    // passed on to panel_line_ValueChanged.
                                    panel_line_ValueChanged(data_line.data.queryNo, data_line.data.extend1);
                                }
                            }
                        }
                        // Failed lookups keep the typed code so the operator can correct it.
                        if (isSuccessful)
                        {
                            SCANOBJECT.input_ScanCode = "";
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and the method returns. The finally block still
                        // sends SCANOBJECT, including any changes made before the throw.
                        LogHelper.WriteLog("上车页面，手动输入数据处理异常，函数名【tbx_scanArea_KeyPress】，异常详情: " + ex, "");
                        return;
                    }
                    finally
                    {
                        // Runs on every exit from the try block, including the early returns for
                        // locked labels, failed checks and wanted items.
                        callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
                    }
                }
            }
        }
        /// <summary>
        /// Looks up value in the dictionary and returns the whole response as JSON only when its
        /// type is CODE0010. Values of ten or more characters return "" with no request, so
        /// "A1234567890" gives "". Failures and other types also return "", and a failure writes
        /// the server message to label_scanReturnError.
        /// </summary>
        string CheckNextOrgCode(string value)
        {
            if (value.Length < 10)
            {
                HttpTransport.Code_Check_Input inputCode = new HttpTransport.Code_Check_Input();
                inputCode.devMac = m_strMac;
                inputCode.devType = "0";
                inputCode.body.queryValue = value;
                inputCode.body.queryType = "0";
                inputCode.body.viewType = "1";
                inputCode.body.extend1 = "";
                inputCode.body.extend2 = "";
                inputCode.body.extend3 = "";
                HttpTransport.Code_Check_Return_Data data = new HttpTransport.Code_Check_Return_Data();
                string res = myHttpTransport.CheckCode(inputCode, ref data);
                if (res != "OK")
                {
                    label_scanReturnError = data.respMessage;
                }
                else if (data.data.queryNoType == "CODE0010")
                {
                    return JsonConvert.SerializeObject(data);
                }
            }
            return "";
        }

        /// <summary>
        /// Returns routeNextOrgCode as stored. This code compares it with "-1", "0" and "1" to
        /// decide how the next organization is chosen.
        /// </summary>
        string GetRouteNextOrgCode()
        {
            return routeNextOrgCode;
        }

        private void ShowLabelToolTip(object sender, EventArgs e)
        {
            // The sender must be a Label, otherwise the cast throws. The tooltip text is the
            // label's own text.
            Label label = (Label)sender;
            // 当鼠标悬停时，创建动态创建ToolTips
            tslb.SetToolTip(label, label.Text);
        }

        private void HideToolTip(object sender, EventArgs e)
        {
            // 当鼠标离开悬停区域时，ToolTips的Visable属性为false，
            // 这个属性的设置必须放在这个区域
            tslb.ShowAlways = false;
        }

        private void OnPanelResize(object sender, EventArgs e)
        {

        }

        private void OnPanelPaint(object sender, EventArgs e)
        {

        }

        private void OnPanelLoad(object sender, EventArgs e)
        {

        }

        private void OnPanelEnter(object sender, EventArgs e)
        {

        }

        private void OnPanelLeave(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 删除指定的历史记录 是否上传
        /// </summary>
        /// <param name="queueGetOnEntity"></param>
        void RemoveDataHistoryItem(QueueGetOnEntity queueGetOnEntity)
        {
            // Matches on both code and index, which tells apart repeated scans of the same code.
            // When nothing matches, historyEntry is null.
            QueueGetOnEntity historyEntry = DataHistory.Where(a => a.code == queueGetOnEntity.code && a.index == queueGetOnEntity.index).FirstOrDefault();
            //  删除指定数据,并上传到服务器 0成功，1失败
            if (UploadDataFromDgvToServer(historyEntry) == 0)
            {
                //删除行
                DataHistory.Remove(historyEntry);
                // Sends the whole updated list to the page, not just the removed item.
                callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistory);
                //重新统计数据
                clearData();

                label_scanReturnError = "删除成功！";
                LogHelper.WriteLog("下车页面删除数据成功，单号: " + historyEntry?.code);

                // Both counters are decremented but not taken below zero, so a count of 0 stays 0
                // after a deletion.
                if (nTotalScanNum > 0)
                {
                    nTotalScanNum--;
                }
                label_totalScanNum = nTotalScanNum.ToString();

                if (PackageNumInCar > 0)
                {
                    PackageNumInCar--;

                }
                label_PackageNumInCar = PackageNumInCar.ToString();
            }
        }

        /// <summary>
        /// Returns true for any id that starts with a line prefix, without asking the server.
        /// Otherwise it returns true only when the server check's first key is "200", and an empty
        /// result gives false.
        /// </summary>
        private bool ValidateCarCode(string id)
        {
            bool hasLinePrefix;
            if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
            {
                hasLinePrefix = linePrefixRuleIds.Where(t => id.StartsWith(t)).Any();
            }
            else
            {
                hasLinePrefix = LineCodePrefix.LineCodePreFixCollect.Where(t => id.StartsWith(t)).Any();
            }
            if (!hasLinePrefix)
            {
                Dictionary<string, string> checkResult = NORRARELHttpTransport.CheckCodes(new List<string>() { id }.ToArray());
                return checkResult.Count > 0 && "200".Equals(checkResult.Keys.FirstOrDefault());
            }
            return true;
        }

        /// <summary>
        /// Handles a selected or typed id as a car label, a next organization or a line, depending
        /// on the lookup type, then pushes the updated model. An empty id only clears the error
        /// text and returns without a callback.
        /// </summary>
        private void SelectLine(string id, string content)
        {
            label_scanReturnError = "";
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }
                bool isSuccessful = true;
                HttpTransport.Code_Check_Input inputCode = new HttpTransport.Code_Check_Input();
                HttpTransport.Code_Check_Return_Data data = new HttpTransport.Code_Check_Return_Data();
                inputCode.devMac = m_strMac;
                inputCode.devType = "0";
                // The query sends the upper-cased id, while NativeCheck and GetLineDetail receive
                // the id as passed.
                inputCode.body.queryValue = id.ToUpper();
                inputCode.body.queryType = "0";
                inputCode.body.viewType = "1";
                inputCode.body.extend1 = "";
                inputCode.body.extend2 = "";
                inputCode.body.extend3 = "";
                // NativeCheck runs before any network call. A rejected id sets 输入号码非法 and returns
                // without a callback.
                if (!NativeCheck(id))
                {
                    label_scanReturnError = "输入号码非法";
                    return;
                }
                string res = myHttpTransport.CheckCode(inputCode, ref data);
                label_scanReturnError = data.respMessage;
                if (res != "OK")
                {
                    isSuccessful = false;
                    if (data.respMessage == "")
                    {
                        label_scanReturnError = "服务器掉线";
                    }
                    else
                    {
                        label_scanReturnError = data.respMessage;
                    }
                }
                else if (data.data.queryNoType == "CODE0004")
                {
                    // A locked label is kept, and only the message is set. Execution still reaches
                    // the callback below.
                    if (SCANOBJECT.checked_CarCodelocked)
                    {
                        label_scanReturnError = "车签已锁定，请先解锁";
                    }
                    else
                    {
                        SCANOBJECT.input_CarLabel = data.data.queryNo;
                        carCode = data.data.queryNo;
                        SCANOBJECT.input_PanelLine = string.Empty;
                        SCANOBJECT.input_NextWebPoint = string.Empty;
                        SCANOBJECT.input_PanelLineName = string.Empty;
                        showDataModel.orgModels = new List<OrgModel>();
                        SCANOBJECT.input_NextorgSelect = "";
                    }
                }
                else if (data.data.queryNoType == "CODE0010")
                {
                    // For an organization code, the code is taken directly when routeNextOrgCode
                    // is "-1" or "0", and cleared when it is "1". Any other value leaves the field
                    // unchanged.
                    if (routeNextOrgCode == "-1" || routeNextOrgCode == "0")
                    {
                        SCANOBJECT.input_NextWebPoint = data.data.queryNo;
                    }
                    else if (routeNextOrgCode == "1")
                    {
                        SCANOBJECT.input_NextWebPoint = "";
                    }
                }
                else if (data.data.queryNoType == "CODE0021")
                {
                    string lineDetail = myHttpTransport.GetLineDetail(id);
                    // The raw line-detail JSON goes to the page before it is parsed, so the page
                    // gets it even when parsing fails below.
                    callbackdic["nextorgscallback"]?.ExecuteAsync(lineDetail);
                    if (lineDetail != null)
                    {
                        try
                        {
                            // Expects data.busiDataArray in the response. If that path is missing,
                            // the throw is logged by the inner catch and the frequency query below
                            // still runs.
                            JArray busiDataArray = JsonConvert.DeserializeObject<JObject>(lineDetail).Value<JObject>("data").Value<JArray>("busiDataArray");
                            showDataModel.FormName = "下一网点";
                            showDataModel.orgModels = new List<OrgModel>();
                            foreach (JToken item in busiDataArray)
                            {
                                // endOrgType is detected by searching the item's JSON text. Items
                                // without it are added with no OrgType.
                                if (item.ToString().Contains("endOrgType"))
                                {
                                    showDataModel.orgModels.Add(new OrgModel()
                                    {
                                        ID = item.Value<string>("endOrgCode"),
                                        Name = item.Value<string>("endOrgName"),
                                        OrgType = item.Value<string>("endOrgType")
                                    });
                                }
                                else
                                {
                                    showDataModel.orgModels.Add(new OrgModel()
                                    {
                                        ID = item.Value<string>("endOrgCode"),
                                        Name = item.Value<string>("endOrgName")
                                    });
                                }
                            }
                            // In "-1" or "0" mode the first organization on the line becomes the
                            // next organization. An empty list leaves both fields null.
                            if (routeNextOrgCode == "-1" || routeNextOrgCode == "0")
                            {
                                SCANOBJECT.input_NextorgSelect = showDataModel?.orgModels.FirstOrDefault()?.Name;
                                SCANOBJECT.input_NextWebPoint = showDataModel?.orgModels.FirstOrDefault()?.ID;
                                // An automatic car code is requested only at a transfer center and
                                // only when the first organization's type is not 转运中心. In every
                                // other case the car label is cleared.
                                if (SCANOBJECT.checked_AutoCreateCarCode)
                                {
                                    if (Global.GlobalConfig.CurrentOrgType == "TRANSFER_CENTER"
                                        && showDataModel?.orgModels.FirstOrDefault()?.OrgType != "转运中心")
                                    {
                                        carCode = GetAutoCarCode(SCANOBJECT.input_NextWebPoint);
                                    }
                                    else
                                    {
                                        SCANOBJECT.input_CarLabel = "";
                                    }
                                }
                            }
                            else if (routeNextOrgCode == "1")
                            {
                                SCANOBJECT.input_NextorgSelect = "";
                                SCANOBJECT.input_NextWebPoint = "";
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("上车页面根据线路查询下一网点信息处理异常，异常详情: " + ex, "");
                        }
                    }
                    HttpTransport.LineFrequencys_Return_Data data_line = new HttpTransport.LineFrequencys_Return_Data();
                    inputCode.body.queryType = "1";
                    // Same request with queryType "1", which fetches the line name and line code
                    // for the panel fields.
                    string res_line = myHttpTransport.ChecklineFrequencys(inputCode, ref data_line);
                    label_scanReturnError = data.respMessage;
                    if (res_line != "OK")
                    {
                        isSuccessful = false;
                        label_scanReturnError = data_line.respMessage;
                        LogHelper.WriteLog("上车页面根据线路号查询线路名称信息失败.", "");
                    }
                    else
                    {
                        // A non-empty nextOrgCode from the frequency data overrides the
                        // first-organization choice made above, but only in "-1" or "0" mode.
                        if ((routeNextOrgCode == "-1" || routeNextOrgCode == "0") && !string.IsNullOrEmpty(data_line.data.nextOrgCode))
                        {
                            SCANOBJECT.input_NextWebPoint = data_line.data.nextOrgCode;
                        }
                        SCANOBJECT.input_PanelLineName = data_line.data.extend1;
                        SCANOBJECT.input_PanelLine = data_line.data.queryNo;
                    }
                }
                if (isSuccessful)
                {
                    SCANOBJECT.input_ScanCode = "";
                }
                // Sent for every outcome that reaches this point, including a locked label or a
                // failed lookup. An exception skips it and is only logged.
                callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("选择线路：" + ex, "");
            }
        }

        private void OnDataGridCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

        }

        private void OnDataGridCellMouseEvent(object sender, DataGridViewCellMouseEventArgs e)
        {

        }

        private void InitImageAction(Image image)
        {
            Action<Image> imageAction = img => { };
        }

        /// <summary>
        /// Requests an automatically created car label for nextOrgCode. On success it stores the
        /// label in SCANOBJECT.input_CarLabel and the carCode field, resets the sum weight, and
        /// returns the label. It returns "" when the response or its data is null.
        /// </summary>
        private string GetAutoCreatedCarCode2(string nextOrgCode)
        {
            string carCode = string.Empty;
            try
            {
                JObject jsonObj = new JObject();
                jsonObj.Add("queryValue", nextOrgCode);
                jsonObj.Add("queryType", "");
                jsonObj.Add("viewType", "");
                jsonObj.Add("extend1", null);
                jsonObj.Add("extend2", null);
                jsonObj.Add("extend3", null);
                NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject> requestDataEntity = new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>()
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = jsonObj
                };
                HttpFacade httpBll = new HttpFacade();
                var serversRes = httpBll.GetAutoCreatedCarCode(requestDataEntity);
                if(serversRes == null || !serversRes.isSuccess)
                {
                    LogHelper.WriteLog($"获取");
                }
                // A null response is tolerated here and leads to the empty return below.
                JObject data = serversRes?.data;
                if(data == null)
                {
                    return carCode;
                }
                if (data.Property("waybillno") != null)
                {
                    carCode = data.Value<string>("waybillno");
                    // loginDate is the six characters starting at index 8 of waybillno. A value
                    // shorter than 14 characters throws, and the catch then returns the code
                    // already held in the local without updating SCANOBJECT or this.carCode.
                    loginDate = carCode.Substring(8, 6);
                    SCANOBJECT.input_CarLabel = carCode;
                    // The local carCode hides the field of the same name, so the field is written
                    // through this.
                    this.carCode = carCode;
                    label_SumWeight = "0";
                }
            } catch (Exception e)
            {
                LogHelper.WriteLog($"获取车牌出现异常:{e}");
            }

            return carCode;
        }

        private void SetNextOrgSelection(string id, string content)
        {
            // Sets the display name and the code together, matching what ProcessScanInput does for
            // organizations on the line.
            SCANOBJECT.input_NextorgSelect = content;
            SCANOBJECT.input_NextWebPoint = id;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {

        }

        private void OnInputKeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void OnDigitsOnlyKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and backspace (character 8) are let through. Every other key is marked
            // handled and is not inserted.
            if (e.KeyChar != 8 && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private ConfigData BuildConfigData()
        {
            ConfigData configData = new ConfigData();
            // All three weight-related flags follow InOutFlag "2" together.
            if (Global.GlobalConfig.InOutFlag == "2")
            {
                configData.isWeightShow = true;
                configData.isCheckBagWeightShow = true;
                configData.isSumWeightChecked = true;
            }
            else
            {
                configData.isWeightShow = false;
                configData.isCheckBagWeightShow = false;
                configData.isSumWeightChecked = false;
            }
            // The auto-create option is shown only at a transfer center, the same org type
            // SelectLine requires before generating an automatic car code.
            if (Global.GlobalConfig.CurrentOrgType == "TRANSFER_CENTER")
            {
                configData.isAutoCreateCarCodeShow = true;
            }
            else
            {
                configData.isAutoCreateCarCodeShow = false;
            }
            return configData;
        }

        /// <summary>
        /// Attaches the camera handlers when loading is true and detaches them when it is false.
        /// isLoadCameraReceiveEnent records the current state, so repeated calls neither subscribe
        /// twice nor remove handlers that are not attached.
        /// </summary>
        private void ToggleCameraEvents(bool loading)
        {
            if (!loading)
            {
                if (isLoadCameraReceiveEnent)
                {
                    Camera.CodeReader.GetInstance().SetOperationType("上车").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent -= Form_ScanForGetOn_ReceiveDataEvent;
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent -= Form1_CameraStateChangedEvent;
                    isLoadCameraReceiveEnent = false;
                }
            }
            else if (!isLoadCameraReceiveEnent)
            {
                Camera.CodeReader.GetInstance().SetOperationType("上车").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += Form_ScanForGetOn_ReceiveDataEvent;
                Camera.CodeReader.GetInstance().CameraStateChangedEvent += Form1_CameraStateChangedEvent;
                isLoadCameraReceiveEnent = true;
            }
        }

        public partial class ConfigData
        {
            bool weightShowFlag;
            bool checkBagWeightShowFlag;
            bool sumWeightCheckedFlag;
            bool autoCreateCarCodeShowFlag;
        }
    }
}
