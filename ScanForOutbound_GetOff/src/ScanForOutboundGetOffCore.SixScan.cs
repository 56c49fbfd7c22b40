/*
 * Handles barcodes from the six-sided scanner in the unloading scan workflow, along with the sort
 * query, exception reporting, sound prompts and deleting a record. SetCodeCheckNewForSixScan and
 * AutomationCheck each send a waybill to the sort service and copy the reply into the current
 * fields (destination org, DA_TOU_BI, chute) and into the per-code entry in codeInterceptioLevel.
 * A reply whose DA_TOU_BI starts with "-" marks the parcel as intercepted: it sets a level on that
 * entry and drives the error message, the sound and the exception upload. Unreadable or multiple
 * codes skip the query and become placeholder records through InsertDataToList. Deletion asks the
 * delete service first and updates the history, counter and summary only after it reports success.
 */
using BizEntity;
using CefSharp;
using common;
using Global;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebSocketSharp.Server;
using NorrarelControl;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Task.Vo;
using LannoZo;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// Entry point for one six-scan reading. It sets isSixScanMode first, so PlaySoundFloor
        /// later uses the six-scan voice path. Valid codes are enqueued only if the sort query
        /// succeeds and nothing in its try block throws; otherwise the method returns with at most
        /// an error message.
        /// </summary>
        public void SetCodeCheckNewForSixScan(SixScan_Data stPackageData)
        {
            isSixScanMode = true;

            // The comparison with NOREAD ignores case, but the check for "-" treats any code
            // containing a hyphen as a multi-code reading. For example, "123-456" shows "123-456"
            // as the error text and gets a placeholder record instead of a sort query.
            if (stPackageData.code.ToUpper() == "NOREAD" || stPackageData.code.Contains("-"))
            {
                if (stPackageData.code.ToUpper() == "NOREAD")
                {
                    SetErrorMsg("NOREAD");
                }
                else
                {
                    SetErrorMsg(stPackageData.code);
                }

                LogHelper.WriteLog("Noread or MulCode", "");
                // Every descriptive field is "-" and the state text marks the record as not for
                // upload, so this entry only records the scan in the history with its time.
                QueueGetOffEntity package_DataByQueue = new QueueGetOffEntity()
                {
                    code = stPackageData.code,//条形码
                    CarSignNum = "-",//车签号
                    cbxFee = "-",//保价费用
                    DataType = "-",//资料状态(快递材料、保价包装服务。)
                    EffectiveTypeCode = "-",//有效类型（11 承诺件、12 预约件、17 交接件、0 其他）
                    height = "-",//高度
                    Info = "-",//返回信息
                    length = "-",//长度
                    mac = "-",//重量获取终端mac
                    NextWebPoint = "-",//下一个下车点
                    NextWebPointName = "-",//下一个下车点名称
                    optArea = "-",//下车场地
                    PreviousWebPoint = "-",//上一个上车点
                    PreviousWebPointName = "-",//上一个下车点名称
                    PutinWeight = "-",//称重实际重量
                    RecvType = "-",//下车方式
                    UploadStateName = "无需上传",//异常扫描不予上传
                    ScanTime = Clock.GetNow()//扫描时间
                };
                // InsertDataToList also raises nTotalScanNum, so unreadable readings count toward
                // the scan total even though they are never uploaded.
                InsertDataToList(package_DataByQueue);
            }
            else
            {


                #region 有格口判断

                // The sort request sends the raw code as read. It is uppercased and trimmed only
                // later, so the query and the codeInterceptioLevel keys use the untrimmed text.
                try
                {
                    //有格口判断
                    BaseRequest<NORRAREL.Automation.Model.HttpModel.DwsSortQueryRequest> request = new BaseRequest<NORRAREL.Automation.Model.HttpModel.DwsSortQueryRequest>
                    {
                        devMac = GlobalConfig.LocalMac,
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        body = new NORRAREL.Automation.Model.HttpModel.DwsSortQueryRequest()
                        {
                            autoMode = "14",
                            wayBillNo = stPackageData.code,
                            mac = GlobalConfig.LocalMacIPv4,
                            extend1 = "",
                            extend2 = "",
                            extend3 = "",
                            optFlag = ""
                        }
                    };

                    // The HTTP facade is created lazily on first use and then kept for later
                    // scans.
                    if (this._http == null)
                    {
                        this._http = new HttpFacade();
                    }

                    // These four fields are cleared before each query, so a failed or thrown query
                    // leaves them empty and cannot carry over the previous parcel's chute or
                    // destination.
                    currentGeKou = "";
                    currentDaTouBi = "";
                    latticeOrgCode = "";
                    currentDestOrgCode = "";

                    // The code is stored before the query, and the lines below index
                    // codeInterceptioLevel by this same raw code.
                    SaveCodeToDictionary(stPackageData.code);

                    //响应结果
                    BaseResponse<DwsSortQueryResponseNew> resp = _http.DwsSortQueryNew(request);

                    // A failed response ends the method, so nothing is enqueued. An exception
                    // anywhere in the try block is logged and ends the method the same way.
                    if (!resp.isSuccess)
                    {
                        SetErrorMsg(resp.respMessage);
                        return;
                    }
                    else
                    {
                        // The null-conditional on data keeps the check from throwing when the
                        // reply has no body. A DA_TOU_BI such as "-3" makes the parcel an
                        // intercepted one, but the method goes on and still enqueues it below.
                        if (!string.IsNullOrEmpty(resp.data?.DA_TOU_BI) && resp.data.DA_TOU_BI.StartsWith("-")) {

                            SetErrorMsg(FormatErrorMessage(resp.data.DA_TOU_BI, resp.respMessage,stPackageData.code));

                            // Level 3 and the server's upload flags are written only when the
                            // entry exists. The writes at the next block index the entry without
                            // this check.
                            if (this.codeInterceptioLevel.ContainsKey(stPackageData.code))
                            {
                                this.codeInterceptioLevel[stPackageData.code].level = 3;
                                this.codeInterceptioLevel[stPackageData.code].optFlag = resp.data?.UPLOAD_OPT_FLAG;
                                this.codeInterceptioLevel[stPackageData.code].errorFlag = resp.data?.UPLOAD_ERROR_FLAG;
                            }
                        }

                        // Each reply field is normalised so that null and empty both become "",
                        // and the same values are copied into both the current fields and the
                        // per-code entry.
                        this.currentDestOrgCode = string.IsNullOrEmpty(resp.data?.DEST_ORG) ? "" : resp.data?.DEST_ORG;
                        this.currentDaTouBi = string.IsNullOrEmpty(resp.data?.DA_TOU_BI) ? "" : resp.data?.DA_TOU_BI;
                        this.latticeOrgCode = string.IsNullOrEmpty(resp.data?.ORG_CODE) ? "" : resp.data?.ORG_CODE;

                        // These per-code fields are what other handlers read back for this
                        // waybill, including the routing label, the destination and the lattice
                        // org name and code.
                        this.codeInterceptioLevel[stPackageData.code].destOrgCode = string.IsNullOrEmpty(resp.data?.DEST_ORG) ? "" : resp.data?.DEST_ORG;
                        this.codeInterceptioLevel[stPackageData.code].RoutingLabel = string.IsNullOrEmpty(resp.data?.DA_TOU_BI) ? "" : resp.data?.DA_TOU_BI;
                        this.codeInterceptioLevel[stPackageData.code].currentLatticeOrgCode = string.IsNullOrEmpty(resp.data?.ORG_CODE) ? "" : resp.data?.ORG_CODE;
                        this.codeInterceptioLevel[stPackageData.code].currentLatticeOrgName = string.IsNullOrEmpty(resp.data?.ORG_NAME) ? "" : resp.data?.ORG_NAME;
                        this.codeInterceptioLevel[stPackageData.code].currentLatticeThreeCode = string.IsNullOrEmpty(resp.data?.EXTEND5) ? "" : resp.data?.EXTEND5;

                        // The employee number from the reply replaces empCode for every later use,
                        // and it becomes "" when the reply carries none.
                        this.empCode = string.IsNullOrEmpty(resp.data?.EMPLOYEE_NO) ? "" : resp.data?.EMPLOYEE_NO;
                        this.codeInterceptioLevel[stPackageData.code].serverTime = resp?.data?.CURRENT_TIME;

                        // The chute branch runs only when EXTEND1 is exactly "1". Any other value,
                        // including null, leaves currentGeKou and ChuteCode empty.
                        if (resp.data.EXTEND1 == "1") //1 有格口 0 ：无
                        {
                            // A missing chute or chute "0" is treated as no chute: only the
                            // message and these reply fields change, and nothing is sent to the
                            // socket.
                            if (string.IsNullOrEmpty(resp.data.LATTICE_NO) || resp.data.LATTICE_NO == "0")
                            {
                                SetErrorMsg("无格口号" + resp.data.DA_TOU_BI + stPackageData.code);
                                resp.data.DA_TOU_BI = "153";
                                resp.data.EXTEND5 = "0";
                            }
                            else
                            {
                                // EXTEND5 defaults to "0" so the socket message below always has
                                // three non-null parts.
                                if (string.IsNullOrEmpty(resp.data.EXTEND5))
                                {
                                    resp.data.EXTEND5 = "0";
                                }
                                SetErrorMsg("格口号:" + resp.data.LATTICE_NO);
                                // The message is pipe-joined as waybill|chute|EXTEND5. For
                                // example, waybill "ABC", chute "12" and no EXTEND5 produce
                                // "ABC|12|0".
                                HKSocket.SynSendDataCallBack(SendDataType.Photoelectric16, resp.data.WAYBILL_NO + "|" + resp.data.LATTICE_NO + "|" + resp.data.EXTEND5);
                                this.currentGeKou = string.IsNullOrEmpty(resp.data.LATTICE_NO) ? "" : resp.data.LATTICE_NO;
                                this.codeInterceptioLevel[stPackageData.code].ChuteCode = this.currentGeKou;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("SetCodeCheckNewForSixScan exception " + ex, "");
                    return;
                }

                bool isNoCode = false;
                // Normalising happens only now, so FacadeEnqueue and the code check see the
                // uppercased, trimmed code. For example, " abc1 " becomes "ABC1".
                stPackageData.code = stPackageData.code.ToUpper().Trim();//将条码改为大写
                // Split with an empty separator array splits on white space. After the trim, a
                // code without inner spaces gives a one-element array.
                CheckResult result = NORRARELHttpTransport.CheckCodesAndType(stPackageData.code.Split(new char[0]), "171", GetCarSignNumValue(), false);
                // Only this exact result type sets isNoCode; every other type, including failures,
                // leaves it false.
                if (result.Type == "CODE0002")
                {
                    isNoCode = true;
                }

                // The six-scan reading carries no measurements, so the dimensions and the weight
                // are fixed zero strings and the data type is fixed at "2".
                Package_Data package_Data = new Package_Data
                {
                    DataType = "2",
                    code = stPackageData.code,
                    height = "0.00",
                    width = "0.00",
                    length = "0.00",
                    weight = "0",
                    mac = GlobalConfig.LocalMac
                };

                // The enqueued package uses the normalised code, while the lookups above stored
                // their results under the raw code.
                FacadeEnqueue(package_Data, isNoCode, true, "1");

                #endregion
            }
        }//end_fun: SetCodeCheckNewForSixScan

        /// <summary>
        /// 六爪机-包裹下滑推箱子
        /// </summary>
        public void DropDataUpload(string CodeInfo)
        {
            try
            {
                // CodeInfo is serialized on its own and then again inside the action. The
                // Parameter therefore holds a JSON string literal, so "A1" is sent as "\"A1\""
                // inside the outer JSON.
                WebSocketAction webSocketAction = new WebSocketAction
                {
                    ActionName = "DropLatticeData",
                    Parameter = JsonConvert.SerializeObject(CodeInfo)
                };
                // The message goes to every session connected to the "/" service. With no
                // sessions, the broadcast sends nothing and the success log is still written.
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(webSocketAction));
                LogHelper.WriteLog("发送成功");
            }
            catch (Exception ex)
            {
                throw;
            }
        }//end_fun: DropDataUpload

        /// <summary>
        /// 异常拦截原因上传
        /// </summary>
        /// <param name="strCode"></param>
        /// <param name="DA_TOU_BI"></param>
        /// <param name="exMsg"></param>
        private void InterceptExceptionUpload(string strCode, string DA_TOU_BI, string exMsg = null, string latticeNo = null)
        {
            // Both strings start empty, and an empty or null DA_TOU_BI skips everything, so
            // nothing is queued for that case.
            string unusualCode = string.Empty, unusualMsg = string.Empty;
            if (String.IsNullOrEmpty(DA_TOU_BI) == false)
            {
                // Each known negative code sets the upload code and text and updates the shared
                // ExceptionDetailType. Only "-1" and the "-10x" codes also set
                // ExpExceptionDetialType; the other cases leave its previous value in place.
                switch (DA_TOU_BI)
                {
                    case "-1":
                        //异常未知件上传
                        unusualCode = "Err_109";
                        unusualMsg = "拦截件";
                        ExceptionDetailType = 9;
                        ExpExceptionDetialType = 0;
                        break;
                    case "-3":
                        unusualCode = "Err_110";
                        unusualMsg = "网点停派件";
                        ExceptionDetailType = 10;
                        break;
                    case "-4":
                        unusualCode = "Err_112";
                        unusualMsg = "操作漏扫件";
                        ExceptionDetailType = 11;
                        break;
                    case "-5":
                        unusualCode = "Err_113";
                        unusualMsg = "单号非法";
                        ExceptionDetailType = 12;
                        break;
                    case "-6":
                        unusualCode = "Err_114";
                        unusualMsg = "网点管家欠费件";
                        ExceptionDetailType = 13;
                        break;
                    case "-7":
                        unusualCode = "Err_108";
                        unusualMsg = "无格口件";
                        // In through mode "-7" still sets the code and text but leaves
                        // ExceptionDetailType unchanged. Nothing is uploaded in that mode anyway,
                        // because of the check after the switch.
                        if (isThroughMode)
                        {
                            break;
                        }
                        ExceptionDetailType = 8;
                        break;
                    case "-8":
                        unusualCode = "Err_115";
                        unusualMsg = "物料校验失败";
                        ExceptionDetailType = 14;
                        break;
                    case "-101":
                        unusualCode = "Err_109_101";
                        unusualMsg = "退回件";
                        ExceptionDetailType = 9;
                        ExpExceptionDetialType = 1;
                        break;
                    case "-102":
                        unusualCode = "Err_109_102";
                        ExceptionDetailType = 9;
                        unusualMsg = "更址件";
                        ExpExceptionDetialType = 2;
                        break;
                    case "-103":
                        unusualCode = "Err_109_103";
                        unusualMsg = "拦截代派件";
                        ExceptionDetailType = 9;
                        ExpExceptionDetialType = 3;
                        break;
                    case "-104":
                        unusualCode = "Err_109_104";
                        unusualMsg = "预售件";
                        ExceptionDetailType = 9;
                        ExpExceptionDetialType = 4;
                        break;
                    // Any unlisted value, for example "-9" or a non-negative code, is uploaded as
                    // Err_109 with the caller's exMsg as its text, which may be null.
                    default:
                        unusualCode = "Err_109"; //-1 及其他
                        unusualMsg = exMsg;
                        break;
                }

                // The record is queued for a background uploader rather than sent here.
                // bussinessType parses InOutFlag with int.Parse, which throws on non-numeric text.
                // optTime is milliseconds since the Unix epoch: ticks minus the epoch's tick
                // count, divided by 10000 ticks per millisecond.
                if (isThroughMode == false)
                {
                    //异常件上传
                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                    {
                        OpCodeEnum = NORRAREL.Automation.Model.HttpModel.OpCodeEnum._171,
                        bussinessType = string.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag),
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = strCode,
                        unusualCode = unusualCode,
                        unusualMsg = unusualMsg,
                        cqNumber = GetCarSignNumValue(),
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000,
                        opCode = 171
                    });
                }
            }

        }//end_fun: InterceptExceptionUpload

        /// <summary>
        /// Runs on the UI thread through InvokeByUI. Outside six-scan mode it plays the default
        /// wanted-parcel sound, because PlayWantedSound gets no error code.
        /// </summary>
        public void PlaySoundFloor(string floor, bool bIsFloor = true)
        {
            // 播放楼层音
            this.InvokeByUI(delegate ()
            {
                //优先播报异常件信息
                if (isSixScanMode == false)
                {
                    this.PlayWantedSound();
                }
                else
                {
                    //键出池出
                    if (isSixScanMode == true)
                    {
                        // When no wanted-parcel voice is set, wait.wav under the startup folder is
                        // stored into strWantedPackVoice. It then stays the wanted voice for later
                        // calls, including PlayWantedSound and AutomationCheck.
                        if (string.IsNullOrEmpty(this.strWantedPackVoice))
                        {
                            this.strWantedPackVoice = Application.StartupPath + "\\Wav\\wait.wav";
                        }
                        this.soundPlayer.SoundLocation = this.strWantedPackVoice;
                        // Load and Play are not wrapped in try here, so a missing sound file
                        // throws inside the UI invoke.
                        this.soundPlayer.Load();
                        this.soundPlayer.Play();
                    }
                }

            });
        }//end_fun: PlaySoundFloor

        /// <summary>
        /// Builds the body for an abnormal-parcel upload. The waybill prefix chooses the IO type by
        /// reverse lookup in dicIoType: the key whose value is the wanted name.
        /// </summary>
        private BaseRequest<AbnormalMovingPartRequest> GetAbnormalMovingPartUploadRequest(string code, string strInfo, string strIoTypeName = null, string strWeight = null, string DaTouBi = null)
        {
            string strioType = string.Empty;
            // The prefix tests are case-sensitive and come before the uppercase step, so only
            // uppercase prefixes select the return or address-change type.
            if (code.StartsWith("R02T"))
            {
                if (dicIoType.ContainsValue("退回"))
                {
                    // FirstOrDefault takes the first key whose value matches, in dictionary
                    // enumeration order. The ContainsValue check ensures such a key exists.
                    KeyValuePair<string, string> keyValue = dicIoType.FirstOrDefault(q => q.Value == "退回");
                    strioType = keyValue.Key;
                }
            }
            else if (code.StartsWith("R02Z"))
            {
                if (dicIoType.ContainsValue("更址"))
                {
                    KeyValuePair<string, string> keyValue = dicIoType.FirstOrDefault(q => q.Value == "更址");
                    strioType = keyValue.Key;
                }
            }
            else if (string.IsNullOrEmpty(strIoTypeName) == false && dicIoType.ContainsValue(strIoTypeName))
            {
                // The caller's type name is used only when the code has neither prefix and the
                // name is present as a value in dicIoType.
                KeyValuePair<string, string> keyValue = dicIoType.FirstOrDefault(q => q.Value == strIoTypeName);
                strioType = keyValue.Key;
            }

            // Replace removes every occurrence, not only a leading one. For example, "r02t123"
            // becomes "R02T123" and then "123".
            code = code.ToUpper().Replace("R02T", "").Replace("R02Z", "");

            // Empty IO type and weight are sent as null rather than "". createTime uses the same
            // epoch-to-millisecond conversion as the exception upload.
            var result = new BaseRequest<AbnormalMovingPartRequest>
            {
                devMac = GlobalConfig.LocalMac,
                devType = GlobalConfig.CurrentDeviceType.ToString(),
                body = new AbnormalMovingPartRequest
                {
                    containerNo = GetCarSignNumValue(),
                    effectiveTypeCode = null,// 有效类型
                    frequencyNo = null, // 航次号
                    empCode = this.m_stLoginReturn.userCode,
                    ioType = string.IsNullOrEmpty(strioType) ? null : strioType,// 集散邮件类型
                    nextOrgCode = GetNextWebPointValue(),// 下一操作网点
                    opCode = "171", // 操作方式
                    orgCode = this.m_stLoginReturn.orgCode,//操作网点 
                    createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000, //操作时间
                    previousOrgCode = "",// 上一操作网点
                    waybillNo = code, //运单号
                    weight = string.IsNullOrEmpty(strWeight) ? null : strWeight,
                    deviceType = strInfo,// 设备类型
                    errorCode = DaTouBi,
                    extend1 = "",
                    extend2 = "",
                    extend3 = ""
                }
            };

            return result;
        }//end_fun: GetAbnormalMovingPartUploadRequest

        /// <summary>
        /// Runs the sort query for a code and acts on the reply. It returns false on failure or
        /// exception, and also for intercepted parcels on certain device types; otherwise it
        /// returns true.
        /// </summary>
        public bool AutomationCheck(string strCode)
        {
            try
            {
                // The code is registered before the query, and the entry in codeInterceptioLevel
                // is updated below only when the key exists.
                SaveCodeToDictionary(strCode);

                // The auto mode is the only body field that varies by configuration; the device
                // type is always "0".
                DWS_Sort_Input request = new DWS_Sort_Input();
                DWS_Sort_Return response = new DWS_Sort_Return();
                request.devMac = m_strMac;
                request.devType = "0";
                // Auto mode comes from the configuration for the unloading side (GetonOrGetoff._1).
                request.body.autoMode = ToolsSystemConfig.GetAutoMode(GetonOrGetoff._1).ToString();
                request.body.wayBillNo = strCode;
                request.body.mac = m_strMacAndIp;
                request.body.extend1 = "";
                request.body.extend2 = "";
                request.body.extend3 = "";

                string strOutData = "";
                // The two branches differ only in the last argument, which passes the WCS flag
                // from the configuration.
                if (ToolsSystemConfig.GetConfig(null).WscConfig.WcsUserd == true)
                {
                    strOutData = myHttpTransport.DwsSortQuery(request, ref response, true);
                }
                else
                {
                    strOutData = myHttpTransport.DwsSortQuery(request, ref response, false);
                }

                // Only the literal result "OK" counts as success. Any other text plays the fail
                // sound and shows the reply message, and the raw result is logged.
                if (strOutData != "OK")
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch
                    {
                        SetErrorMsg("失败提示音不存在");
                    }
                    SetErrorMsg(response.respMessage);
                    LogHelper.WriteLog("【下车】三段码接口返回失败：" + strOutData, "");
                    return false;
                }
                else
                {
                    // The scheme id is written to a global and stays in place for later users
                    // until the next successful query.
                    GlobalCommonConfig.schemeId = response.data.SCHEME_ID;
                    currentDestOrgCode = string.IsNullOrEmpty(response.data.DEST_ORG) ? "" : response.data.DEST_ORG;

                    if (this.codeInterceptioLevel.ContainsKey(strCode))
                    {
                        this.codeInterceptioLevel[strCode].RoutingLabel = response.data.DA_TOU_BI;
                        this.codeInterceptioLevel[strCode].destOrgCode = this.currentDestOrgCode;
                        this.codeInterceptioLevel[strCode].ChuteCode = response.data.LATTICE_NO;
                    }

                    // The non-empty check keeps Substring(0, 1) in range; a leading "-" means the
                    // parcel is intercepted.
                    if (!string.IsNullOrEmpty(response.data.DA_TOU_BI) && response.data.DA_TOU_BI.Substring(0, 1) == "-")
                    {
                        m_strValidState = "2";
                        string strInfo = string.Empty;
                        SetErrorMsg(response.respMessage + strCode);
                        strInfo = response.respMessage + strCode;
                        soundPlayer.SoundLocation = strWantedPackVoice;

                        // The upload runs on a background task and is not awaited. The method
                        // carries on to sounds and the return value while the upload is still in
                        // progress.
                        Task.Run(() =>
                        {
                            NewAbnormalMovingPartUpload(strCode, strInfo, GetRecvTypeValue(), null, response.data.DA_TOU_BI, GetCarSignNumValue());
                        });

                        // The voice defaults to strWantedPackVoice and is replaced by a
                        // code-specific one only when the code is tracked and has an entry in
                        // interceptVoiceDict.
                        if (this.codeInterceptioLevel.ContainsKey(strCode))
                        {

                            if (interceptVoiceDict.ContainsKey(response.data.DA_TOU_BI))
                            {
                                soundPlayer.SoundLocation = interceptVoiceDict[response.data.DA_TOU_BI];
                            }

                            // InterceptorCode is a comma-separated list. With "-1,-3", a DA_TOU_BI
                            // of "-3" gets level 1 and "-7" gets level 3.
                            if (InterceptorCode.Split(',').Contains(response.data.DA_TOU_BI))
                            {
                                this.codeInterceptioLevel[strCode].level = 1;
                            }
                            else
                            {
                                this.codeInterceptioLevel[strCode].level = 3;
                            }

                        }

                        // Play failures are ignored silently here, unlike the fail-sound path
                        // above.
                        m_nTemp = 1;
                        try
                        {
                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch
                        {
                        }

                        // For device types 1 and 2, and for types 5 and 7 outside through mode, an
                        // intercepted parcel returns false; every other device type returns true.
                        if (GlobalConfig.CurrentDeviceType == 1 || GlobalConfig.CurrentDeviceType == 2 || (((!isThroughMode) && (GlobalConfig.CurrentDeviceType == 5 || GlobalConfig.CurrentDeviceType == 7))))
                        {
                            //通知分拣播滑道提示音
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Only parcels that are not intercepted reach this step, which sends
                        // OpenOrClose "1" to the socket before returning true.
                        HKSocket.SynSendDataCallBack(SendDataType.OpenOrClose, "1");
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a reply with null data, is logged and reported as
                // false.
                LogHelper.WriteLog("AutomationCheck exception " + ex, "");
                return false;
            }
        }//end_fun: AutomationCheck

        #region 入私有集合
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="package_DataByQueue"></param>
        public void InsertDataToList(QueueGetOffEntity package_DataByQueue)
        {
            // nTotalScanNum counts the scans; PublishInsertedPackage numbers the record (Index2), puts it
            // first in the history, sends the pass order and shows it on the page.
            nTotalScanNum++;
            PublishInsertedPackage(package_DataByQueue);
        }//end_fun: InsertDataToList
        #endregion

        #region 播放异常声音
        /// <summary>
        /// A missing or unplayable fail sound is turned into an on-screen message instead of an
        /// exception.
        /// </summary>
        private void PlayFailSound()
        {
            try
            {
                soundPlayer.SoundLocation = strOperFailVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch
            {
                SetErrorMsg("失败提示音不存在");
            }
        }//end_fun: PlayFailSound
        #endregion

        #region 播放异常件声音

        /// <summary>
        /// 播放异常声音
        /// </summary>
        private void PlayWantedSound(string errorCode = null)
        {
            try
            {
                // A known error code picks its own voice. A null, empty or unmapped code falls
                // back to strWantedPackVoice.
                soundPlayer.SoundLocation = !string.IsNullOrEmpty(errorCode) && interceptVoiceDict.ContainsKey(errorCode) ? interceptVoiceDict[errorCode] : strWantedPackVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch
            {
                SetErrorMsg("失败提示音不存在");
            }
        }//end_fun: PlayWantedSound

        /// <summary>
        /// 播放成功声音
        /// </summary>
        private void PlaySuccessSound()
        {
            try
            {
                // Same pattern as the fail sound, with the success voice and its own missing-file
                // message.
                soundPlayer.SoundLocation = strOperSuccessVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch
            {
                SetErrorMsg("成功提示音不存在");
            }
        }//end_fun: PlaySuccessSound
        #endregion

        #region 删除
        public bool DeleteClick(QueueGetOffEntity model)
        {
            // Only records whose UploadStateCode equals NoUpload pass this check; every other
            // state returns false with the notice shown.
            if (model.UploadStateCode != Convert.ToInt32(UploadStateEnum.NoUpload))
            {
                MessageFrm.NoticeFrmShow("未上传，不能删除", "错误", MessageBoxButtons.OK);
                return false;
            }
            // Nothing changes until the user confirms. Cancelling returns focus to the scan area
            // and returns false.
            if (MessageFrm.NoticeFrmShow("是否确定要删除此数据？", "删除", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                string strInfo = string.Empty;
                int iType = -1;
                // The delete service is chosen by the cross-belt flag, and a result of 0 is the
                // only one treated as success.
                if (GlobalCommonConfig.isCrossBelt)
                {
                    iType = DeleteDataForCrossBelt(model, "DELETE", ref strInfo);
                }
                else
                {
                    iType = DeleteData(model, "DELETE", ref strInfo);
                }

                // Local state is updated only after the delete service succeeds: the history
                // entry, the delete event, the form, the message and the log.
                if (iType == 0)
                {
                    this.DataHistory.Remove(model);
                    this.SetDeleteSuccess?.ExecuteAsync();
                    this.ClearData();
                    this.SetErrorMsg("删除成功！");
                    LogHelper.WriteLog("ScanGetOff_Delete:Barcode " + model.code + " is Deleted");

                    // The counter never goes below zero, so deleting after a reset leaves it at 0.
                    if (this.nTotalScanNum > 0)
                    {
                        this.nTotalScanNum--;
                    }

                    // The record's weight must parse as a number; double.Parse throws a
                    // FormatException on text such as "-".
                    this.SummaryClose.ExecuteAsync(double.Parse(model.weight), -1);

                    // A second lookup by Index2 removes any other history entry that carries the
                    // same number as the deleted model.
                    QueueGetOffEntity currentValue = this.DataHistory.FirstOrDefault(x => x.Index2 == model.Index2);
                    if (currentValue != null)
                    {
                        this.DataHistory.Remove(currentValue);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Both UI commands are optional and skipped when null, so focus handling is left
                // out if they are not set.
                this.SetScanAreaFocus?.ExecuteAsync();
                this.SelectScanArea?.ExecuteAsync();

                return false;
            }

        }// end fun: DeleteClick

        #endregion
    }

}
