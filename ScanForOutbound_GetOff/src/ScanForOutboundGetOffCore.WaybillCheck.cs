/*
 * Decides where a scanned parcel barcode goes on the unloading line: it filters the code through
 * local checks, asks the sort service for a chute, then drives the conveyor over HKSocket and
 * reports the result. SetCodeCheckNew runs the prechecks only on a first attempt, builds a
 * DwsSortQueryRequest, and turns the reply into the shared m_strValidState ("1", "2" or "3").
 * Later steps read that state to decide on the supplement code, the PLC signal and the return
 * value, where "1" and "3" mean accepted. Per-barcode results also go into codeInterceptioLevel
 * and the current* fields. These are instance fields with no locking here, so overlapping calls
 * for different parcels would mix their values. SetCodeChecNewAgain sends a plain re-query, and
 * the FormatErrorMessage overloads build operator messages.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BizEntity;
using CefSharp;
using common;
using Global;
using HttpTransport;
using MyTcpSocket;
using LannoZo;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using static common.CommonHelper;
using static common.LogHelper;
using PostSharp.Aspects;
using log4net;
using Newtonsoft.Json;
using System.Media;
using WebSocketSharp;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// Returns true when the parcel is accepted. That is a big-bag code the service confirms, a
        /// special-shape or scanner path that OnlyDwsFun approves, or a sort reply that leaves
        /// m_strValidState at "1" or "3". IsRequestAgain marks the retry made after the operator
        /// confirms a repeat-scan prompt; it skips all local prechecks and asks the service not to
        /// prompt again. With sendOrder false the service is still queried and state updated, but
        /// the in-time chute order is not put on the socket.
        /// </summary>
        public bool SetCodeCheckNew(CodeCheck_Data codeCheckData, string strWeight = "", bool IsRequestAgain = false, bool sendOrder = true)
        {
            _output.Info($"setcodechecknew, {codeCheckData.code}, {strWeight}, , ");
            string strSpeedValue = "";
            if (IsRequestAgain == false)
            {
                // Once the fail counter reaches 5, every call stops here: the operator is told to
                // restart, and the line gets a reset and speed sync with value "1" instead of a
                // chute order.
                if (nDebusOnlyFailCount >= 5)
                {
                    NorrarelControl.MessageFrm.NoticeFrmShow("下车数据异常，请重启软件或联系现场IT !", "", "", false);
                    ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_复位及速度同步, "1");
                    return false;
                }
                // A locally intercepted code sets isExceptionStatus. Later in this method that
                // flag suppresses chute orders and the no-chute handling. On the two sorter types
                // the code is still sent with chute "153".
                if (IsInterceptCode(codeCheckData.code))
                {
                    isExceptionStatus = true;
                    if (GlobalConfig.CurrentDeviceType == DeviceType.H00短滑代理 || GlobalConfig.CurrentDeviceType == DeviceType.H00自动分拣机)
                    {
                        ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, codeCheckData.code + "|153");
                    }
                    LogHelper.WriteLog("自定义拦截条码:" + codeCheckData.code);
                    _output.Info($"IsInterceptCode_Flase, {codeCheckData.code}, {strWeight}, , ");
                    return false;
                }
                // The code is registered before further checks. After the service reply, the
                // writes to codeInterceptioLevel[code] index the entry without a ContainsKey
                // check, so a missing entry throws into the outer catch and the call returns
                // false.
                SaveCodeToDictionary(codeCheckData.code);
                //匹配大包条码
                Match m = bigbagRegex.Match(codeCheckData.code);
                // A big-bag code is checked with the service first; Split() with no arguments
                // splits on whitespace, so a plain code becomes a one-element array. Only a "200"
                // result of type "CODE0002" outside nMode 1 short-circuits: the service's Info and
                // regex group 2 are sent as the order and the rest of the method is skipped. Any
                // other result falls through to the normal path.
                if (m.Success)
                {
                    CheckResult result = NORRARELHttpTransport.CheckCodesAndType(codeCheckData.code.Split(), "171", GetCarSignNumValue(), false);
                    if (result.ResultCode == "200" && result.Type == "CODE0002" && nMode != 1)
                    {
                        ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, result.Info+"|"+ m.Groups[2].Value);
                        return true;
                    }
                }
                if (CheckMainData() == false)
                {

                    _output.Info($"CheckMainData_Flase, {codeCheckData.code}, {strWeight}, , ");
                    return false;
                }

                // On H00自动分拣机 a code that ItemHelper refuses is rejected as a duplicate, except
                // codes starting with "HBS", which skip this check.
                if (!codeCheckData.code.StartsWith("HBS") && GlobalConfig.CurrentDeviceType == DeviceType.H00自动分拣机 && ItemHelper.CanSetItem(codeCheckData.code) == false)
                {

                    _output.Info($"CanSetItem_Flase, {codeCheckData.code}, {strWeight}, , ");

                    LogHelper.WriteLog("相同条码");
                    return false;
                }

                // With special-shape sorting on, the two sorter types never query the sort
                // service. OnlyDwsFun runs first, then the code is sent to
                // GlobalConfig.SpecialLitticeNo, or to "153" if that is empty. OnlyDwsFun's result
                // is returned whichever chute was sent.
                if (GlobalConfig.IsAllowSpecialShapedSorting && isSepcialSharpCheck)
                {
                    if (GlobalConfig.CurrentDeviceType == DeviceType.H00自动分拣机 || GlobalConfig.CurrentDeviceType == DeviceType.H00短滑代理)
                    {
                        bool isDwsSpecialCode = OnlyDwsFun(codeCheckData.code);
                        if (!string.IsNullOrEmpty(GlobalConfig.SpecialLitticeNo))
                        {
                            ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, codeCheckData.code + "|" + GlobalConfig.SpecialLitticeNo);
                        }
                        else
                        {
                            ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, codeCheckData.code + "|153");
                        }
                        return isDwsSpecialCode;
                    }
                }
                // The handheld scanner device also leaves the decision to OnlyDwsFun and returns
                // its result without a sort query.
                if (GlobalConfig.CurrentDeviceType == DeviceType.D00扫描枪)
                {
                    _output.Info($"OnlyDwsFun, {codeCheckData.code}, {strWeight}, , ");
                    return OnlyDwsFun(codeCheckData.code);
                }
                // On H00到发发货打单 the scan must match the code held in
                // GlobalCommonConfig.currentCode; a mismatch blocks upload for this code and
                // rejects it. An empty currentCode lets any code through.
                if (GlobalConfig.CurrentDeviceType == DeviceType.H00到发发货打单)
                {
                    if (!common.GlobalCommonConfig.currentCode.IsNullOrEmpty())
                    {
                        if (common.GlobalCommonConfig.currentCode != codeCheckData.code)
                        {
                            LogHelper.WriteLog("当前单号与实际单号不一致，当前单号：" + codeCheckData.code + "最新单号：" + common.GlobalCommonConfig.currentCode);
                            if (codeInterceptioLevel.ContainsKey(codeCheckData.code))
                            {
                                codeInterceptioLevel[codeCheckData.code].isAllowUpload = false;
                            }


                            _output.Info($"codeInterceptioLevel_Flase, {codeCheckData.code}, {strWeight}, , ");
                            return false;
                        }
                    }
                }
                // Reached only after every precheck has passed, so upload is enabled again for
                // this code.
                if (codeInterceptioLevel.ContainsKey(codeCheckData.code))
                {
                    codeInterceptioLevel[codeCheckData.code].isAllowUpload = true;
                }
            }


            // From here on, first attempts and confirmed retries share the same path.
            strExceptionCode = codeCheckData.code;

            // m_nTemp restarts at 0 for each query; the intercept branch sets it to 1 and the
            // no-chute branch to 2.
            m_nTemp = 0;
            // The weight value goes into extend1 only in ModeType.风暴卡 mode with nCurrentMode 1 or
            // 2, or with nCurrentMode 4 and CommunicationMode "1"; otherwise extend1 is sent
            // empty.
            if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == ModeType.风暴卡)
            {
                if (nCurrentMode == 1 || nCurrentMode == 2 || (nCurrentMode == 4 && ToolsSystemConfig.GetConfig().ModeInfo.CommunicationMode == "1"))
                {
                    strSpeedValue = strWeight;
                }
            }
            try
            {
                // validateRepeat is "2" on a retry or when NotCheckReScan() holds, else "1".
                // timeout falls back to 400 when LatticeOverTime is null.
                BaseRequest<DwsSortQueryRequest> httpSendData = new BaseRequest<DwsSortQueryRequest>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = Convert.ToString(GlobalConfig.CurrentDeviceType),
                    body = new DwsSortQueryRequest
                    {
                        autoMode = Convert.ToString(ToolsSystemConfig.GetAutoMode(BizEntity.GetonOrGetoff.下车)),
                        wayBillNo = codeCheckData.code,
                        mac = GlobalConfig.LocalMacIPv4,
                        extend1 = strSpeedValue,
                        extend2 = "",
                        extend3 = IsNeedVoiceLayer() ? "1" : "",
                        optFlag = "1",
                        inOutFlag = GlobalConfig.InOutFlag,
                        containerNo = GetCarSignNumValue(),
                        validateRepeat = IsRequestAgain ? "2" : NotCheckReScan() ? "2" : "1",//1 验证重复扫描，0 不验证，2 不提示
                        timeout = Convert.ToString(GlobalConfig.LatticeOverTime ?? 400),
                        clientTime = DateTime.Now.ToStringByDateTimeFFF(),
                        createUserCode = m_stLoginReturn.userCode,
                        createUserName = m_stLoginReturn.employeeName,
                    }
                };
                LogHelper.WriteLog($"开始请求格口");
                // The per-parcel fields are cleared before the call, so a failed or thrown query
                // never leaves the previous parcel's chute, label or destination in place.
                currentGeKou = "";
                currentDaTouBi = "";
                latticeOrgCode = "";
                currentDestOrgCode = "";
                empCode = "";
                // Only the service call is timed. For example, start 10000 and end 10350 give 350
                // ms, which counts as in time against a LatticeOverTime of 400.
                int tickStartCount = Environment.TickCount;

                if (_http == null)
                {
                    _http = new HttpTransport.HttpFacade();
                }
                // 三段码接口
                BaseResponse<DwsSortQueryResponseNew> dwsQueryResponseNew = _http.DwsSortQueryNew(httpSendData);

                int tickEndCount = Environment.TickCount - tickStartCount;
                _output.Info($"modenewend, {codeCheckData.code}, {strWeight}, , ");
                // A failed call plays the failure sound, shows the message and returns false, and
                // the response code "-999" is also recorded as a network-timeout abnormal part. A
                // missing sound file only produces an on-screen note.
                if (dwsQueryResponseNew.isSuccess == false)
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception e)
                    {
                        SetErrorMsg("失败提示音不存在");
                    }
                    SetScanAreaTextError?.ExecuteAsync(codeCheckData.code, dwsQueryResponseNew.respMessage ?? "");
                    if (dwsQueryResponseNew.respcode == "-999")
                    {
                        NewAbnormalMovingPartUpload(codeCheckData.code, "网络超时，下车失败", GetRecvTypeValue(), null, null, GetCarSignNumValue());
                        SetErrorMsg("【3】无格口-网络超时");
                    }
                    LogHelper.WriteLog($"【下车】三段码接口返回失败：{dwsQueryResponseNew.respMessage}");
                    return false;
                }

                bool POP_FLAG = false;
                // The service can ask for operator confirmation with POP_FLAG "1". Confirming
                // recurses with IsRequestAgain true, which skips the prechecks and sends
                // validateRepeat "2", so the prompt is not raised again. Cancelling records a
                // repeat-scan abnormal part and rejects the parcel.
                if (dwsQueryResponseNew.data?.POP_FLAG == "1")
                {
                    NorrarelControl.MessageFrm.NoticeFrmShow(dwsQueryResponseNew.respMessage, "确认", "取消", true);
                    if (NorrarelControl.MessageFrm.bIsOk)
                    {
                        _output.Info($"SetCodeCheckNew2, {codeCheckData.code}, {strWeight}, , ");
                        return SetCodeCheckNew(codeCheckData, strWeight, true, sendOrder);
                    }
                    else
                    {
                        NewAbnormalMovingPartUpload(codeCheckData.code, "重复扫描", GetRecvTypeValue(), strWeight, dwsQueryResponseNew.data.DA_TOU_BI, GetCarSignNumValue());
                        _output.Info($"重复扫描, {codeCheckData.code}, {strWeight}, , ");
                        return false;
                    }

                }
                // Reply fields are copied both to the instance fields for the current parcel and
                // to the code's codeInterceptioLevel entry, with null turned into empty strings.
                // schemeId and serverTime are taken as returned, null included.
                common.GlobalCommonConfig.schemeId = dwsQueryResponseNew.data?.SCHEME_ID;
                currentDestOrgCode = string.IsNullOrEmpty(dwsQueryResponseNew.data?.DEST_ORG) ? "" : dwsQueryResponseNew.data?.DEST_ORG;
                currentDaTouBi = string.IsNullOrEmpty(dwsQueryResponseNew.data?.DA_TOU_BI) ? "" : dwsQueryResponseNew.data?.DA_TOU_BI;
                latticeOrgCode = string.IsNullOrEmpty(dwsQueryResponseNew.data?.ORG_CODE) ? "" : dwsQueryResponseNew.data?.ORG_CODE;
                codeInterceptioLevel[codeCheckData.code].destOrgCode = string.IsNullOrEmpty(dwsQueryResponseNew.data?.DEST_ORG) ? "" : dwsQueryResponseNew.data?.DEST_ORG;
                codeInterceptioLevel[codeCheckData.code].RoutingLabel = string.IsNullOrEmpty(dwsQueryResponseNew.data?.DA_TOU_BI) ? "" : dwsQueryResponseNew.data?.DA_TOU_BI;
                codeInterceptioLevel[codeCheckData.code].currentLatticeOrgCode = string.IsNullOrEmpty(dwsQueryResponseNew.data?.ORG_CODE) ? "" : dwsQueryResponseNew.data?.ORG_CODE;
                codeInterceptioLevel[codeCheckData.code].currentLatticeOrgName = string.IsNullOrEmpty(dwsQueryResponseNew.data?.ORG_NAME) ? "" : dwsQueryResponseNew.data?.ORG_NAME;
                codeInterceptioLevel[codeCheckData.code].currentLatticeThreeCode = string.IsNullOrEmpty(dwsQueryResponseNew.data?.EXTEND5) ? "" : dwsQueryResponseNew.data?.EXTEND5;
                empCode = string.IsNullOrEmpty(dwsQueryResponseNew.data?.EMPLOYEE_NO) ? "" : dwsQueryResponseNew.data?.EMPLOYEE_NO;
                codeInterceptioLevel[codeCheckData.code].serverTime = dwsQueryResponseNew?.data?.CURRENT_TIME;
                // A routing label starting with "-" marks an intercepted parcel. Level 3 is set
                // first and becomes 1 below when INTERCEPT_FLAG is "1".
                if (!string.IsNullOrEmpty(dwsQueryResponseNew.data?.DA_TOU_BI) && dwsQueryResponseNew.data.DA_TOU_BI.StartsWith("-")) //拦截件判读
                {

                    if (codeInterceptioLevel.ContainsKey(codeCheckData.code))
                    {
                        codeInterceptioLevel[codeCheckData.code].level = 3;
                        codeInterceptioLevel[codeCheckData.code].optFlag = dwsQueryResponseNew.data?.UPLOAD_OPT_FLAG;
                        codeInterceptioLevel[codeCheckData.code].errorFlag = dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG;
                    }


                    string strInfo = string.Empty;
                    //特殊提示语
                    if (CommonHelper.exceptionPromotCode.ContainsKey(dwsQueryResponseNew.data?.DA_TOU_BI) && GlobalConfig.CurrentDeviceType != DeviceType.H00转运码拣选 && GlobalConfig.CurrentDeviceType!=DeviceType.H00到发发货打单)
                    {
                        SetErrorMsg(CommonHelper.exceptionPromotCode[dwsQueryResponseNew.data?.DA_TOU_BI] + codeCheckData.code);
                    }
                    else
                    {
                        if (!POP_FLAG)
                            SetErrorMsg(FormatErrorMessage(dwsQueryResponseNew.data.DA_TOU_BI, dwsQueryResponseNew.respMessage, codeCheckData.code));
                    }
                    _interceptorList[codeCheckData.code] = dwsQueryResponseNew.respMessage;
                    strInfo = FormatErrorMessage(dwsQueryResponseNew.data.DA_TOU_BI, dwsQueryResponseNew.respMessage, codeCheckData.code);
                    // Only the sound file is chosen here. It is loaded and played further down,
                    // and only in the non-cross-belt branch where UPLOAD_OPT_FLAG is not "1".
                    if (dwsQueryResponseNew.data?.INTERCEPT_FLAG == "1")
                    {
                        if (interceptVoiceDict.ContainsKey(dwsQueryResponseNew.data.DA_TOU_BI))
                        {
                            soundPlayer.SoundLocation = interceptVoiceDict[dwsQueryResponseNew.data.DA_TOU_BI];
                        }
                        else
                        {
                            soundPlayer.SoundLocation = strWantedPackVoice;
                        }
                        if (codeInterceptioLevel.ContainsKey(codeCheckData.code))
                        {
                            codeInterceptioLevel[codeCheckData.code].level = 1;
                        }
                    }
                    else
                    {
                        soundPlayer.SoundLocation = strOperFailVoice;
                    }
                    //如果上传标识为0则上传为错误
                    if (!common.GlobalCommonConfig.isCrossBelt)
                    {
                        if (dwsQueryResponseNew.data?.UPLOAD_OPT_FLAG == "1" && dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG != "1")
                        {
                            m_strValidState = "1";
                        }
                        else
                        {
                            InterceptExceptionUpload(codeCheckData.code, dwsQueryResponseNew.data?.DA_TOU_BI, dwsQueryResponseNew.respMessage);
                            if (dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG == "1")
                            {
                                // The abnormal-part upload runs in the background, so this method
                                // carries on without waiting for it; the lambda captures strInfo
                                // and the reply.
                                Task.Run(() =>
                                {
                                    NewAbnormalMovingPartUpload(codeCheckData.code, strInfo, GetRecvTypeValue(), null, dwsQueryResponseNew.data.DA_TOU_BI, GetCarSignNumValue());
                                });
                            }

                            m_strValidState = "2";
                            m_nTemp = 1;
                            // m_nTemp stays 1 even when UPLOAD_OPT_FLAG brings the state back to
                            // "1".
                            if (dwsQueryResponseNew.data?.UPLOAD_OPT_FLAG == "1")
                            {
                                m_strValidState = "1";
                            }
                            else
                            {
                                try
                                {
                                    soundPlayer.Load();
                                    soundPlayer.Play();
                                }
                                catch (Exception e)
                                {
                                }
                            }
                        }
                    }
                }
                else//正常件
                {
                    m_strValidState = "1";
                }
                // A floor number from the service is shown as text and spoken in the background,
                // whatever the chute outcome.
                if (!string.IsNullOrEmpty(dwsQueryResponseNew.data?.SOUND_FLOOR_NO))
                {
                    SetErrorMessage.ExecuteAsync($"{dwsQueryResponseNew.data?.SOUND_FLOOR_NO}层");
                    Task.Run(() =>
                    {
                        PlaySoundFloor(dwsQueryResponseNew.data?.SOUND_FLOOR_NO, true);
                    });
                }
                // Only when EXTEND1 is "1" does this method act on the chute in the reply.
                // Otherwise it sends no chute order, makes no swing-arm call and, further down,
                // sends no PLC signal.
                if (dwsQueryResponseNew.data?.EXTEND1 == "1")
                {
                    bool bNoGeKou = false;
                    if (dwsQueryResponseNew.data?.LATTICE_NO == "" || dwsQueryResponseNew.data?.LATTICE_NO == null)//如果返回格口号为空，则转固定格口153
                    {
                        codeInterceptioLevel[codeCheckData.code].ChuteCode = "";

                        // No-chute handling is skipped while isExceptionStatus is set and for
                        // codes already at the 拦截 or 自定义拦截 level, so those keep their own state.
                        // All other codes get state "3", an Err_108 exception record and a
                        // background abnormal upload.
                        if (!isExceptionStatus)//不是异常状态，才算无格口
                        {
                            if (codeInterceptioLevel.ContainsKey(codeCheckData.code))
                            {
                                var codeInfo = codeInterceptioLevel[codeCheckData.code];
                                //设置条码状态
                                if (codeInfo.level != (int)codeAlarmLevel.拦截 && codeInfo.level != (int)codeAlarmLevel.自定义拦截)
                                {
                                    m_strValidState = "3";
                                    SetErrorMsg("无格口号 " + dwsQueryResponseNew.data?.DA_TOU_BI + " " + dwsQueryResponseNew.data.WAYBILL_NO);
                                    // optTime is in milliseconds since the Unix epoch. Ticks/10000
                                    // counts milliseconds from year 1, and 62135596800000 is the
                                    // millisecond offset to 1970, so the epoch instant itself
                                    // gives 0. bussinessType runs int.Parse on InOutFlag, so a
                                    // non-numeric flag throws into the outer catch.
                                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                                    {
                                        OpCodeEnum = OpCodeEnum.下车_16进制,
                                        bussinessType = string.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag),
                                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                                        waybillNo = dwsQueryResponseNew.data?.WAYBILL_NO,
                                        unusualCode = "Err_108",
                                        unusualMsg = "无格口号",
                                        cqNumber = GetCarSignNumValue(),
                                        optTime = Clock.GetNow().ToUniversalTime().Ticks / 10000 - 62135596800000L,
                                        opCode = 171,
                                        Extend2 = currentDestOrgCode
                                    });
                                    Task.Run(() =>
                                    {
                                        if (GlobalConfig.CurrentDeviceType == DeviceType.H00到发发货打单)
                                        {
                                            PlaySoundFloor("7", false);
                                        }
                                        NewAbnormalMovingPartUpload(codeCheckData.code, "无格口号", GetRecvTypeValue(), null, codeInterceptioLevel.ContainsKey(codeCheckData.code) ? codeInterceptioLevel[codeCheckData.code].RoutingLabel : null, GetCarSignNumValue());
                                    });

                                }
                            }
                        }
                        // Whatever the level, an empty chute is replaced by "153", and bNoGeKou
                        // keeps the chute message below from being shown.
                        m_nTemp = 2;
                        bNoGeKou = true;
                        dwsQueryResponseNew.data.LATTICE_NO = "153";
                    }
                    else
                    {
                        currentGeKou = string.IsNullOrEmpty(dwsQueryResponseNew.data.LATTICE_NO) ? "" : dwsQueryResponseNew.data.LATTICE_NO;
                        codeInterceptioLevel[codeCheckData.code].ChuteCode = currentGeKou;
                    }
                    // int.Parse needs a numeric LATTICE_NO; a non-numeric value throws into the
                    // outer catch after the state above has already been set.
                    SwingArmOrder?.Invoke(dwsQueryResponseNew.data?.WAYBILL_NO, int.Parse(dwsQueryResponseNew.data?.LATTICE_NO));
                    // LatticeOverTime is nullable, so when it is null this lifted comparison is
                    // false and the late branch runs. An in-time order is sent only when
                    // isExceptionStatus is false and sendOrder is true.
                    if (tickEndCount <= GlobalConfig.LatticeOverTime)
                    {
                        if (!isExceptionStatus)
                        {
                            if (sendOrder)
                            {
                                ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, dwsQueryResponseNew.data?.WAYBILL_NO + "|" + dwsQueryResponseNew.data?.LATTICE_NO);
                                if (!bNoGeKou)
                                {
                                    if (dwsQueryResponseNew.data.DA_TOU_BI?.StartsWith("-") == true)
                                    {
                                        SetErrorMsg(FormatErrorMessage(dwsQueryResponseNew.data.DA_TOU_BI, dwsQueryResponseNew.respMessage, codeCheckData.code) + ";格口号：" + dwsQueryResponseNew.data?.LATTICE_NO);
                                    }
                                    else
                                    {
                                        if (!isExceptionStatus)
                                        {
                                            SetErrorMsg("格口号：" + dwsQueryResponseNew.data?.LATTICE_NO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A late answer on the scanner, short-slide or transfer-code device types
                        // sends the parcel to chute "0" and sets isExceptionStatus. Other types
                        // send no order and only show the chute message.
                        if (!isExceptionStatus && (GlobalConfig.CurrentDeviceType == DeviceType.D00扫描枪 || GlobalConfig.CurrentDeviceType == DeviceType.H00短滑代理 || GlobalConfig.CurrentDeviceType == DeviceType.H00转运码拣选))
                        {
                            SetErrorMsg("【3】无格口-网络超时");
                            isExceptionStatus = true;
                            LogHelper.WriteLog($"请求格口超时(>{GlobalConfig.LatticeOverTime}ms)-- "+tickEndCount.ToString()+ "ms"+ dwsQueryResponseNew.data.DA_TOU_BI +" "+dwsQueryResponseNew.data.LATTICE_NO);
                            dwsQueryResponseNew.data.LATTICE_NO = "0";
                            ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_串口发送扫码信息, dwsQueryResponseNew.data?.WAYBILL_NO + "|" + dwsQueryResponseNew.data?.LATTICE_NO);

                        }
                        else
                        {
                            if (!bNoGeKou)
                            {
                                if (dwsQueryResponseNew.data.DA_TOU_BI?.StartsWith("-") == true)
                                {
                                    SetErrorMsg(FormatErrorMessage(dwsQueryResponseNew.data.DA_TOU_BI, dwsQueryResponseNew.respMessage, codeCheckData.code) + ";格口号：" + dwsQueryResponseNew.data?.LATTICE_NO);
                                }
                                else
                                {
                                    if (!isExceptionStatus)
                                    {
                                        SetErrorMsg("格口号：" + dwsQueryResponseNew.data?.LATTICE_NO);
                                    }
                                }
                            }
                        }
                    }
                }
                // A pending supplement-code request is served only for an accepted parcel (state
                // "1", or "3" with EXTEND1 "1"), and the flag is cleared after sending. Any other
                // state returns false here, skips the PLC signal below and leaves the request
                // pending for a later parcel.
                if (m_bNeedSuppleCode == true)
                {
                    if (m_strValidState == "1" || (dwsQueryResponseNew.data?.EXTEND1 == "1" && m_strValidState == "3"))
                    {
                        Thread.Sleep(30);
                        LogHelper.WriteLog("【下车】需要补码，包裹准入code = " + codeCheckData.code);
                        ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_控制箱补码, codeCheckData.code);
                        m_bNeedSuppleCode = false;
                        Thread.Sleep(100);
                    }
                    else
                    {

                        _output.Info($"m_bNeedSuppleCode_false, {codeCheckData.code}, {strWeight}, , ");

                        return false;
                    }

                }
                // Only state "1" sends a PLC signal, with that state as its value; state "2" is
                // only logged and state "3" sends nothing.
                if (dwsQueryResponseNew.data?.EXTEND1 == "1")
                {
                    if (m_strValidState == "2")
                    {
                        LogHelper.WriteLog($"【下车】业务网关取格口，通知海康让plc停  通知代码已注释! and m_strValidState = {m_strValidState}");
                    }
                    else
                    if (m_strValidState == "1")
                    {
                        LogHelper.WriteLog($"【下车】业务网关取格口，通知海康让plc走and m_strValidState = {m_strValidState}");
                        ScanForOutboundGetOffCore.HKSocket.SynSendDataCallBack(SendDataType.走E线_PLC信号, m_strValidState);
                    }
                }

                _output.Info($"m_bNeedSuppleCode_false_{m_strValidState}, {codeCheckData.code}, {strWeight}, , ");

                // States "1" and "3" both count as accepted. codeCheckCount grows only for
                // accepted parcels on H00到发发货打单 or when IsNeedVoiceLayer() holds.
                if (m_strValidState == "1" || m_strValidState == "3")
                {
                    if (GlobalConfig.CurrentDeviceType == DeviceType.H00到发发货打单 || IsNeedVoiceLayer())
                    {
                        codeCheckCount++;
                    }
                    return true;
                }
                else
                {
                    LogHelper.WriteLog($"m_strValidState = {m_strValidState}；当前设备类型:{GlobalConfig.CurrentDeviceType}; DaTouBi = {dwsQueryResponseNew.data?.DA_TOU_BI}; UPLOAD_OPT_FLAG = {dwsQueryResponseNew.data?.UPLOAD_OPT_FLAG};" +
                    $"UPLOAD_ERROR_FLAG ={dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG} ");
                    return false;
                }



            }
            catch (Exception e)
            {
                // Any exception in the query path is logged and turns into false. Every successful
                // path returns inside the try, so the lines below run only after an exception.
                LogHelper.WriteLog("【下车】调用三段码接口异常：" + e);
            }
            _output.Info($"setcodechecknewend, {codeCheckData.code}, {strWeight}, , ");

            return false;
        }
        /// <summary>
        /// Sends the sort query again with validateRepeat "2" and strWeight in extend1, with no
        /// mode check, and leaves out the timeout, clientTime and user fields. It goes through a
        /// newly constructed HttpFacade and ignores the reply. True only means no exception was
        /// thrown, and no state in this class changes.
        /// </summary>
        public bool SetCodeChecNewAgain(string code, string strWeight = "")
        {

            try
            {
                BaseRequest<DwsSortQueryRequest> httpSendData = new BaseRequest<DwsSortQueryRequest>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = Convert.ToString(GlobalConfig.CurrentDeviceType),
                    body = new DwsSortQueryRequest
                    {
                        autoMode = Convert.ToString(ToolsSystemConfig.GetAutoMode(BizEntity.GetonOrGetoff.下车)),
                        wayBillNo = code,
                        mac = GlobalConfig.LocalMacIPv4,
                        extend1 = strWeight,
                        extend2 = "",
                        extend3 = IsNeedVoiceLayer() ? "1" : "",
                        optFlag = "1",
                        inOutFlag = GlobalConfig.InOutFlag,
                        containerNo = GetCarSignNumValue(),
                        validateRepeat = "2"//1 验证重复扫描，0 不验证，2 不提示
                    }
                };
                if (_http == null)
                {
                    _http = new HttpTransport.HttpFacade();
                }
                new HttpTransport.HttpFacade().DwsSortQueryNew(httpSendData);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 格式化错误提示信息
        /// </summary>
        /// <param name="respcode"></param>
        /// <param name="respMessage"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        [PostSharp.Patterns.Diagnostics.LogAttribute()]
        private string FormatErrorMessage(BaseResponse<NewCheckWantedResult> response, string code)
        {
            // A null response passes null as both code and message to the three-argument overload.
            return FormatErrorMessage(response?.respcode, response?.respMessage, code);
        }

        /// <summary>
        /// Codes in InterceptTipCodes return the message alone. Any other code gets the barcode
        /// appended with no separator, so "abc" and "123" give "abc123". SetCodeCheckNew passes the
        /// routing label DA_TOU_BI here as respcode, so the lookup is on that label.
        /// </summary>
        private string FormatErrorMessage(string respcode, string respMessage, string code)
        {
            if (InterceptTipCodes.Contains(respcode))
            {
                return respMessage;
            }
            else
            {
                return respMessage + code;
            }
        }
    }
}
