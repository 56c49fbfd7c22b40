/*
 * Queries the sort gateway for a scanned waybill's chute and decides whether the parcel may enter.
 * It tells the conveyor device over HKSocket and fills stAcceptPacketReturnData for the UI. It
 * also holds the handlers the Vue page calls through CefSharp callbacks, plus the camera and
 * WebSocket setup. Shared fields carry state between methods: HandleErrorCode sets
 * m_bNeedSuppleCode, which RequestChuteAndAccept consumes; SetScanObject replaces SCANOBJECT,
 * whose destination, person, voice and repeat settings shape each request; codeInterceptioLevel
 * and m_strValidState hold the latest decision. OnPageLoaded must run first, because it subscribes
 * the camera events and creates the WebSocket server that OnCodeReceived broadcasts through.
 */
using BizEntity;
using CefSharp;
using Global;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Script.Serialization;

namespace ScanForAcceptPacket
{
    public partial class ScanForAcceptPacketCore
    {
        #region 获取格口
        /// <summary>
        /// 这个函数里只去调用请求，将返回的数据存储好
        /// </summary>
        /// <param name="codeCheckData"></param>
        /// <param name="strWeight"></param>
        /// <returns></returns>
        bool RequestChuteAndAccept(CodeCheck_Data codeCheckData, [Optional] string strWeight)
        {
            // Returns true only when the decision ends as "1" (admitted) or "3" (no chute under
            // EXTEND1 "1"), and only after the UI return data has been filled. A gateway failure,
            // a "2" rejection, a pending supplement code that cannot be sent, or any exception
            // returns false.
            m_nTemp = 0;
            // No request is made once nCollectOnlyFailCount has reached 5; the operator gets a
            // notice instead. This method only reads the counter and never changes it.
            if (nCollectOnlyFailCount >= 5)
            {
                NorrarelControl.MessageFrm.NoticeFrmShow("揽收数据异常，请重启软件或现场IT !");
                return false;
            }

            // The per-code interception level is reset to 0 on every query, so a code rescanned
            // after a rejection starts clean. It becomes 1 below only when entry is forbidden, and
            // the no-chute branch reads it so it does not overwrite a rejection.
            if (!codeInterceptioLevel.ContainsKey(codeCheckData.code))
            {
                codeInterceptioLevel.Add(codeCheckData.code, 0);
            }
            else
            {
                codeInterceptioLevel[codeCheckData.code] = 0;
            }
            try
            {
                var deviceName = "";
                var desOrgName = "";
                // Only the part of input_DestinationOrgNow before the first '|' is used. For
                // example, "A01|North" with voice on yields deviceName "A01;1". A value without
                // '|' yields ";1" or ";" depending on the voice setting.
                if (!string.IsNullOrEmpty(SCANOBJECT.input_DestinationOrgNow) && SCANOBJECT.input_DestinationOrgNow.Contains("|"))
                {
                    desOrgName = SCANOBJECT.input_DestinationOrgNow.Split('|')[0];
                }

                if (!string.IsNullOrEmpty(desOrgName))
                {
                    deviceName = desOrgName;
                }
                else
                {
                    deviceName = "";
                }
                if (SCANOBJECT.checked_Voice)
                {
                    deviceName += ";1";
                }
                else
                {
                    deviceName += ";";
                }

                // Codes starting with R02T or R02Z, compared case-insensitively through ToUpper,
                // take a different request shape: autoMode comes from ToolsSystemConfig, extend3
                // carries only the voice flag, and optFlag is "1" instead of "2".
                bool isZjh = codeCheckData.code.ToUpper().StartsWith("R02T") || codeCheckData.code.ToUpper().StartsWith("R02Z");
                common.LogHelper.WriteLog("开始请求格口: " + codeCheckData.code);

                // For other codes autoMode is "3" when nCurrentMode is 0 or 3, and "2" for any
                // other mode; mode 1, for example, gives "2". validateRepeat maps true to "2" and
                // false to "1". strWeight goes out unchanged in extend1 and may be null.
                var baseRequest = new NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.DwsSortQueryRequest>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = new NORRAREL.Automation.Model.HttpModel.DwsSortQueryRequest()
                    {
                        autoMode =
                            isZjh ? common.ToolsSystemConfig.GetAutoMode((GetonOrGetoff)1).ToString() :
                            nCurrentMode == 0 ? "3" : nCurrentMode == 3 ? "3" : "2",

                        wayBillNo = codeCheckData.code,
                        mac = GlobalConfig.LocalMacIPv4,
                        extend1 = strWeight,
                        extend2 = "",
                        extend3 = isZjh ? (SCANOBJECT.checked_Voice ? "1" : "") : deviceName,

                        optFlag = isZjh ? "1" : "2",
                        inOutFlag = GlobalConfig.InOutFlag,
                        validateRepeat = SCANOBJECT.validateRepeat ? "2" : "1",
                        destOrgCode = "",
                        createUserCode = GlobalConfig.LoginInfoData.userCode,
                        createUserName = GlobalConfig.LoginInfoData.userName,
                    }
                };

                // The previous parcel's destination text and chute are cleared before the call, so
                // a failed request leaves them empty rather than stale.
                currentDaTouBi = "";
                currentGeKou = "";

                // The gateway call runs on the caller's thread, so the whole scan path waits for
                // the reply before deciding.
                var dwsQueryResponseNew = new HttpFacade().DwsSortQueryNew(baseRequest);
                // On a failed gateway call the fail sound plays and the gateway message goes to
                // the page's error callback. Nothing is sent to the device, and m_strValidState
                // keeps its previous value.
                if (!dwsQueryResponseNew.isSuccess)
                {
                    PlayFailSound();
                    scanReturnError =  dwsQueryResponseNew.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    common.LogHelper.WriteLog("【揽收】三段码接口返回失败：" + dwsQueryResponseNew.respMessage);
                    return false;
                }

                // RETURN_FLAG is recorded against the code before any decision is made, so
                // rejected codes get an entry too; the null-conditional access passes null when
                // data is missing.
                HttpTransport.R02TZService.R02TZHelper.SaveCodeAndIotypeToDict(codeCheckData.code, dwsQueryResponseNew?.data?.RETURN_FLAG);

                // DA_TOU_BI and LATTICE_NO are copied with null turned into an empty string. These
                // values stay set even if a later step throws.
                currentDaTouBi = string.IsNullOrEmpty(dwsQueryResponseNew?.data.DA_TOU_BI) ? "" : dwsQueryResponseNew?.data.DA_TOU_BI;
                currentGeKou = string.IsNullOrEmpty(dwsQueryResponseNew?.data.LATTICE_NO) ? "" : dwsQueryResponseNew?.data.LATTICE_NO;

                // A DA_TOU_BI starting with '-' marks a problem parcel, and its message and code
                // are shown. It is still admitted as "1" only when UPLOAD_OPT_FLAG is "1" and
                // UPLOAD_ERROR_FLAG is not "1"; every other combination forbids entry as "2".
                if (!string.IsNullOrEmpty(dwsQueryResponseNew.data?.DA_TOU_BI) && dwsQueryResponseNew.data.DA_TOU_BI.StartsWith("-"))
                {
                    string strInfo = string.Empty;
                    scanReturnError = dwsQueryResponseNew.respMessage + codeCheckData.code;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    strInfo = dwsQueryResponseNew.respMessage;
                    // The voice file is chosen here but played only in the forbidden branch, so an
                    // admitted problem parcel stays silent.
                    if (dwsQueryResponseNew.data?.INTERCEPT_FLAG == "1")
                    {
                        soundPlayer.SoundLocation = strWantedPackVoice;
                    }
                    else
                    {
                        soundPlayer.SoundLocation = strOperFailVoice;
                    }
                    //播放错误异常语音
                    
                    if (dwsQueryResponseNew.data?.UPLOAD_OPT_FLAG == "1" && dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG != "1")
                    {
                        m_strValidState = "1"; //通过
                    }
                    else
                    {
                        //上传异常信息,放到线程池里异步,则不会阻塞主进程了
                        if (dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG == "1")
                        {
                            // With UPLOAD_ERROR_FLAG "1" the abnormal record is uploaded on a pool
                            // thread, with DA_TOU_BI passed as the error code. The task is not
                            // awaited, and its failures are only logged inside
                            // UploadAbnormalMovingPart.
                            var task = System.Threading.Tasks.Task.Run(() =>
                            {
                                UploadAbnormalMovingPart(codeCheckData.code, strInfo, strWeight, dwsQueryResponseNew.data.DA_TOU_BI);
                            });
                        }
                        // Level 1 marks the code as intercepted. The no-chute branch below checks
                        // it, so a rejected parcel keeps state "2" instead of being turned into
                        // "3".
                        if (codeInterceptioLevel.ContainsKey(codeCheckData.code))
                        {
                            codeInterceptioLevel[codeCheckData.code] = 1;
                        }
                        m_strValidState = "2"; //禁止准入
                        m_nTemp = 1;
                        // Playback errors are swallowed, so a missing or unreadable sound file
                        // cannot abort the decision steps that follow.
                        try
                        {
                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    m_strValidState = "1"; //通过
                }

                // A non-empty SOUND_FLOOR_NO is shown as the floor number followed by "层" and
                // announced through VoiceLayerHelper. This happens whatever the decision state is.
                if (!string.IsNullOrEmpty(dwsQueryResponseNew.data.SOUND_FLOOR_NO))
                {
                    common.LogHelper.WriteLog("揽收：进入声音分层" + dwsQueryResponseNew.data.SOUND_FLOOR_NO);
                    callbackdic["errormsgcallback"]?.ExecuteAsync(dwsQueryResponseNew.data.SOUND_FLOOR_NO + "层");
                    common.VoiceLayerHelper.OnPlaySoundFloor(dwsQueryResponseNew.data.SOUND_FLOOR_NO, null);
                }
                //打印格口
                if (dwsQueryResponseNew.data.EXTEND1 == "1")
                {
                    // Chute handling and the device chute message run only when EXTEND1 is "1";
                    // otherwise the device is not told any chute from this method.
                    bool noChute = false;
                    if (dwsQueryResponseNew.data.LATTICE_NO == "" || dwsQueryResponseNew.data.LATTICE_NO == null)
                    {
                        // An empty or null LATTICE_NO sets state "3" and queues an Err_108
                        // exception only when the code was not intercepted above. An intercepted
                        // code keeps "2", but the no-chute upload and the device chute message
                        // still go out.
                        if (codeInterceptioLevel.ContainsKey(codeCheckData.code) && codeInterceptioLevel[codeCheckData.code] != 1)
                        {
                            m_strValidState = "3";
                            scanReturnError = "无格口号 " + dwsQueryResponseNew.data.DA_TOU_BI + " " + dwsQueryResponseNew.data.WAYBILL_NO;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                            NORRAREL.Automation.Business.ExceptionBLL.QueueException.Enqueue(new NORRAREL.Automation.Model.BusinessModel.ExceptionEntity()
                            {
                                OpCodeEnum = NORRAREL.Automation.Model.HttpModel.OpCodeEnum._310,
                                bussinessType = 1,
                                devType = GlobalConfig.CurrentDeviceType.ToString(),
                                waybillNo = dwsQueryResponseNew.data.WAYBILL_NO,
                                unusualCode = "Err_108",
                                unusualMsg = "无格口号"
                            });
                        }

                        // The no-chute upload runs for every empty LATTICE_NO, intercepted or not,
                        // and passes no DA_TOU_BI error code.
                        var task = System.Threading.Tasks.Task.Run(() =>
                        {
                            UploadAbnormalMovingPart(codeCheckData.code, "无格口号", strWeight);
                        });
                        noChute = true;
                        common.LogHelper.WriteLog(scanReturnError);
                        // A fixed chute number replaces the empty LATTICE_NO. The device message
                        // below therefore always carries a chute. noChute stays true, so the screen
                        // keeps the no-chute text instead of showing this number.
                        dwsQueryResponseNew.data.LATTICE_NO = "153";

                    }
                    else
                    {
                        currentGeKou = dwsQueryResponseNew.data.LATTICE_NO;
                    }

                    // UPLOAD_OPT_FLAG is overwritten with "0" on the response object itself, so
                    // the copy stored in ModeNewItems below carries "0" rather than the gateway
                    // value.
                    dwsQueryResponseNew.data.UPLOAD_OPT_FLAG = "0";

                    if (noChute == false)
                    {
                        scanReturnError = "格口号：" + dwsQueryResponseNew.data.LATTICE_NO;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    }

                    // With TsMode on and device type 8, the response is stored per waybill in
                    // ModeNewItems, replacing any earlier entry, and the chute goes out as JSON
                    // Port_Data under HK70003. Extend3 is "1" only when IN_OUT_FLAG is "2". Every
                    // other setup sends the plain text "waybill|chute" under HK20002.
                    if (GlobalConfig.TsMode && GlobalConfig.CurrentDeviceType == 8)
                    {
                        common.CommonData.ModeNewItems[dwsQueryResponseNew.data.WAYBILL_NO] = new common.Models.ModeNewItem();
                        common.CommonData.ModeNewItems[dwsQueryResponseNew.data.WAYBILL_NO].Response = dwsQueryResponseNew.data;

                        var waitRe = dwsQueryResponseNew.data.IN_OUT_FLAG == "2";

                        Port_Data prot = new Port_Data
                        {
                            Code = dwsQueryResponseNew.data.WAYBILL_NO,
                            LatticeNo = dwsQueryResponseNew.data.LATTICE_NO,
                            Extend1 = dwsQueryResponseNew.data.EXTEND5, //大头笔
                            Extend2 = null,//称重
                            Extend3 = waitRe? "1": "0", //是否暂存 wcs判断当没有正在揽收包裹时降升机直接下降。
                            Extend4 = null,
                            Extend5 = null,//volume 体积接口
                            DataType = "PortData"
                        };
                        common.LogHelper.WriteLog($"发送底层格口({prot.Code}): {prot.LatticeNo}, 大头笔: {prot.Extend1}, 重量检查: {prot.Extend3}");
                        HKSocket.SynSendDataCallBack(SendDataType.HK70003, JsonConvert.SerializeObject(prot), null);
                    }
                    else
                    {
                        HKSocket.SynSendDataCallBack(SendDataType.HK20002, $"{dwsQueryResponseNew.data.WAYBILL_NO}|{dwsQueryResponseNew.data.LATTICE_NO}", null);
                    }
                }

                //补码
                if (m_bNeedSuppleCode)
                {
                    // The test reads as state "1" or (EXTEND1 "1" and state "3"), since && binds
                    // tighter than ||. If it fails, the method returns false with
                    // m_bNeedSuppleCode still set, so a later query retries the supplement. On
                    // success the flag is cleared after HK10002 is sent.
                    if (m_strValidState == "1" || dwsQueryResponseNew.data.EXTEND1 == "1" && m_strValidState == "3")
                    {
                        //海康问题 通知两次准入，不能太快
                        System.Threading.Thread.Sleep(30);

                        common.LogHelper.WriteLog("【揽收】需要补码，包裹准入code = " + codeCheckData.code);
                        HKSocket.SynSendDataCallBack(SendDataType.HK10002, codeCheckData.code, null);
                        m_bNeedSuppleCode = false;
                        System.Threading.Thread.Sleep(100);
                    }
                    else
                    {
                        return false;
                    }
                }

                //包裹不准入
                if (m_strValidState == "2")
                {
                    // A forbidden parcel only produces this log line. No HK10001 is sent for state
                    // "2" or state "3".
                    common.LogHelper.WriteLog("【揽收】业务网关取格口，通知海康让plc停  通知代码已注释! and m_strValidState = " + m_strValidState);
                }
                //包裹准入
                else if (m_strValidState == "1")
                {
                    common.LogHelper.WriteLog("【揽收】业务网关取格口，通知海康让plc走and m_strValidState = " + m_strValidState);
                    // The go signal carries the state string itself, which is always "1" on this
                    // branch.
                    HKSocket.SynSendDataCallBack(SendDataType.HK10001, m_strValidState, null);
                }

                // Only admitted or no-chute parcels fill the UI return data. The employee comes
                // from the response when EMPLOYEE_NO is set, else from input_PersonNow split as
                // "id|name", and otherwise both fields are left empty.
                if (m_strValidState == "1" || m_strValidState == "3")
                {
                    //拼装UI所需格式的返回数据
                    stAcceptPacketReturnData.data.busiData.customerId = dwsQueryResponseNew.data.CUSTOMER_NO;
                    stAcceptPacketReturnData.data.busiData.customerName = dwsQueryResponseNew.data.EXTEND2;
                    //根据监控发来的新的结构拼装收派员和目的网点

                    if (string.IsNullOrEmpty(dwsQueryResponseNew.data.EMPLOYEE_NO))
                    {

                        if (!string.IsNullOrEmpty(SCANOBJECT.input_PersonNow) && SCANOBJECT.input_PersonNow.Contains("|"))
                        {
                            var employee = SCANOBJECT.input_PersonNow.Split('|');
                            stAcceptPacketReturnData.data.busiData.employeeId = employee[0];
                            stAcceptPacketReturnData.data.busiData.employeeName = employee[1];
                        }
                        else
                        {
                            stAcceptPacketReturnData.data.busiData.employeeId = "";
                            stAcceptPacketReturnData.data.busiData.employeeName = "";
                        }
                    }
                    else
                    {
                        stAcceptPacketReturnData.data.busiData.employeeId = dwsQueryResponseNew.data.EMPLOYEE_NO;
                        stAcceptPacketReturnData.data.busiData.employeeName = dwsQueryResponseNew.data.EXTEND3;
                    }

                    // A non-empty input_DestinationOrgNow overrides the response: "A01|North"
                    // gives code A01 and name North. Any value that does not split into exactly
                    // two parts clears both fields, and only an empty input falls back to DEST_ORG
                    // and DEST_CENTER.
                    if (!string.IsNullOrEmpty(SCANOBJECT.input_DestinationOrgNow))
                    {
                        var desOrgObject = SCANOBJECT.input_DestinationOrgNow.Split('|');
                        if (desOrgObject.Length == 2)
                        {
                            stAcceptPacketReturnData.data.busiData.desOrgCode = desOrgObject[0];
                            stAcceptPacketReturnData.data.busiData.desOrgName = desOrgObject[1];
                        }
                        else
                        {
                            stAcceptPacketReturnData.data.busiData.desOrgCode = "";
                            stAcceptPacketReturnData.data.busiData.desOrgName = "";
                        }
                    }
                    else
                    {
                        stAcceptPacketReturnData.data.busiData.desOrgCode = dwsQueryResponseNew.data.DEST_ORG;
                        stAcceptPacketReturnData.data.busiData.desOrgName = dwsQueryResponseNew.data.DEST_CENTER;
                    }

                    //获取格口会拿到大头笔的信息，判断一下，这里直接赋值
                    stAcceptPacketReturnData.data.busiData.daTouBi = dwsQueryResponseNew.data.DA_TOU_BI; //有时网关不返回大头笔
                    return true;
                }
                return false;
            }
            catch (Exception err)
            {
                // Any exception is logged with its details and the method returns false. State
                // such as currentGeKou or m_strValidState keeps whatever was set before the throw.
                common.LogHelper.WriteLog("【揽收】调用三段码接口异常：" + err);
            }

            return false;
        }

        /// <summary>
        /// Plays the floor announcement with a new Label as the display target, because
        /// PlaySoundFloor takes one as its second argument.
        /// </summary>
        private void PlayFloorSound(string floor)
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            common.VoiceLayerHelper.PlaySoundFloor(floor, label);
        }
        #endregion
        #region 异常走件

        /// <summary>
        /// Builds and posts one abnormal-item record. It is called from worker tasks, so every
        /// failure, whether returned or thrown, ends in a log line and nothing is reported back.
        /// </summary>
        private void UploadAbnormalMovingPart(string strCode, string strInfo, [Optional] string strWeight, [Optional] string DaTouBi)
        {
            try
            {
                var request = BuildAbnormalMovingPartRequest(strCode, strInfo, strWeight, DaTouBi);

                var res = new HttpFacade().AbnormalMovingPartDataUpload(request);
                if (!res.isSuccess)
                {
                    common.LogHelper.WriteLog("异常走件上传失败" + res.respMessage);
                    return;
                }
                common.LogHelper.WriteLog("异常走件上传成功" + res.respMessage);

            }
            catch (Exception err)
            {
                common.LogHelper.WriteLog("异常走件方法调用异常" + err);
            }
        }

        /// <summary>
        /// Fills the abnormal-item request with opCode "310", the operator and org from
        /// m_stLoginReturn, and the destination code taken before the first '|' of
        /// input_DestinationOrgNow (empty without '|'). The reason text travels in deviceType and
        /// the DA_TOU_BI in errorCode, and an empty weight is sent as null.
        /// </summary>
        private NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest> BuildAbnormalMovingPartRequest(string code, string strInfo, [Optional] string strWeight, [Optional] string DaTouBi)
        {
            string desOrgCode = "";
            if (!string.IsNullOrEmpty(SCANOBJECT.input_DestinationOrgNow) && SCANOBJECT.input_DestinationOrgNow.Contains("|"))
            {
                desOrgCode = SCANOBJECT.input_DestinationOrgNow.Split('|')[0];
            }

            // createTime is milliseconds since the Unix epoch in UTC. The epoch's tick count is
            // subtracted from the current UTC ticks, and the result is divided by 10000 because
            // one millisecond is 10000 ticks.
            var request = new NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest>()
            {
                devMac = GlobalConfig.LocalMac,
                devType = "0",
                body = new NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest()
                {
                    containerNo = null,
                    effectiveTypeCode = null,
                    frequencyNo = null,
                    empCode = m_stLoginReturn.userCode,
                    ioType = null,
                    nextOrgCode = desOrgCode,
                    opCode = "310",
                    orgCode = m_stLoginReturn.orgCode,
                    createTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000, //UTC时间戳
                    previousOrgCode = null,
                    waybillNo = code,
                    weight = string.IsNullOrEmpty(strWeight) ? null : strWeight,
                    deviceType = strInfo,
                    errorCode = DaTouBi,
                    extend1 = "",
                    extend2 = "",
                    extend3 = ""
                }
            };
            return request;
        }
        #endregion

        #region 校验过滤扫描数据
        /// <summary>
        /// Logs the whole device error serialized as JSON but shows only its ErrorString on the
        /// page; scanReturnError keeps that text afterwards.
        /// </summary>
        private void ShowDeviceError(ErrorInfo_Data stErrorInfo)
        {
            common.LogHelper.WriteLog("ScanForAcceptPacket_HKDeviceErrorInfo: " + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(stErrorInfo));
            scanReturnError = stErrorInfo.ErrorString;
            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
        }

        /// <summary>
        /// Returns false without touching any state while m_bNoNesseryMsg is set. Otherwise it maps
        /// the device code to a message, sets or clears m_bNeedSuppleCode for the supplement-code
        /// pair, and returns true.
        /// </summary>
        private bool HandleErrorCode(ErrorCode_Data IntErrorCode)
        {
            if (m_bNoNesseryMsg)
            {
                //返回值未被处理   
                return false;
            }

            // errorCode is parsed as an int and cast to ErrorCode. A value with no matching case
            // leaves scanReturnError holding the previous message, which is then sent again. The
            // two cancel cases send an empty string to clear the display.
            switch ((ErrorCode)int.Parse(IntErrorCode.errorCode))
            {
                case ErrorCode.NEEDCODE:
                    scanReturnError = "需要补码";
                    m_bNeedSuppleCode = true;
                    break;
                case ErrorCode.MUTIPLECODE:
                    scanReturnError = "多条码";
                    break;
                case ErrorCode.NOWEIGHT:
                    scanReturnError = "无重量";
                    break;
                case ErrorCode.OVERWEIGHT:
                    scanReturnError = "超重";
                    break;
                case ErrorCode.NOSIZE:
                    scanReturnError = "无体积";
                    break;
                case ErrorCode.OVERLENGTH:
                    scanReturnError = "体积超长";
                    break;
                case ErrorCode.TIMEOUT:
                    scanReturnError = "超时，包裹不准入";
                    break;
                case ErrorCode.CANCELECODE:
                    scanReturnError = "";
                    break;
                case ErrorCode.CANCELSUPPLECODE:
                    scanReturnError = "";
                    m_bNeedSuppleCode = false;
                    break;
            }

            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
            return true;
        }
        #endregion

        #region VUE接口
        /// <summary>
        /// Loads the pickup-method options and hands them to the page as value/label pairs built
        /// from code and name. A non-OK transport result or a null array means the callback is
        /// never invoked.
        /// </summary>
        private void GetOpFrequencyOptions(IJavascriptCallback callback)
        {
            Code_Check_Input stCheckInput = new Code_Check_Input();
            OpFrequency_AcceptPacket_ReturnData stOpFrequency_ReturnData = new OpFrequency_AcceptPacket_ReturnData();
            stCheckInput.devMac = m_strMac;
            stCheckInput.devType = "0";
            stCheckInput.body.queryValue = "";
            stCheckInput.body.queryType = "14";//取揽件方式参数
            stCheckInput.body.viewType = "0";
            stCheckInput.body.extend1 = "";
            stCheckInput.body.extend2 = "";
            stCheckInput.body.extend3 = "";
            string strReturn = myHttpTransport.GetOpFrequency(stCheckInput, ref stOpFrequency_ReturnData);
            if (strReturn != "OK")
            {
                common.LogHelper.WriteLog("ScanForAcceptPacket: GetOpFrequency" + strReturn);
                return;
            }

            try
            {
                if (stOpFrequency_ReturnData.data.busiDataArray != null)
                {
                    List<CodeNameOption> values = new List<CodeNameOption>();
                    for (int i = 0; i < stOpFrequency_ReturnData.data.busiDataArray.Count; i++)
                    {
                        values.Add(new CodeNameOption { value = stOpFrequency_ReturnData.data.busiDataArray[i].code, label = stOpFrequency_ReturnData.data.busiDataArray[i].name });
                    }

                    if (callback != null)
                    {
                        callback.ExecuteAsync(values);
                    }
                }
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("ScanForAcceptPacket： GetOpFrequencystOpFrequency_ReturnData crash! " + ex.Message);
            }
        }

        /// <summary>
        /// Fetches one page of PDA users matching the trimmed filter and forwards the transport
        /// result unchanged. A null result sends nothing, and only errors raised by the callback
        /// are caught.
        /// </summary>
        private void QueryPdaUsersByPage(int pageSize, int current, string filter, IJavascriptCallback callback)
        {
            var getPdaUserListByPage = new MyHttpTransport();//创建请求的对象
            var result = getPdaUserListByPage.GetPdaUserListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                try
                {
                    if (callback != null)
                    {
                        callback.ExecuteAsync(result);
                    }
                }
                catch (Exception ex)
                {
                    common.LogHelper.WriteLog("【揽收】获取收派员失败：" + ex);
                }
            }
        }

        /// <summary>
        /// Same paging flow as QueryPdaUsersByPage, here for destination organisations; a null
        /// result leaves the callback uncalled.
        /// </summary>
        private void QueryOrgCodesByPage(int pageSize, int current, string filter, IJavascriptCallback callback)
        {
            var jsResult = new MyHttpTransport();
            var result = jsResult.GetOrgCodeListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                try
                {
                    if (callback != null)
                    {
                        callback.ExecuteAsync(result);
                    }
                }
                catch (Exception ex)
                {
                    common.LogHelper.WriteLog("【揽收】获取目的网点：" + ex);
                }
            }
        }

        /// <summary>
        /// Same paging flow again, here for lines, with the result passed to the page as returned.
        /// </summary>
        private void QueryLinesByPage(int pageSize, int current, string filter, IJavascriptCallback callback)
        {
            var jsResult = new MyHttpTransport();//创建请求的对象
            var result = jsResult.GetLineListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                try
                {
                    if (callback != null)
                    {
                        callback.ExecuteAsync(result);
                    }
                }
                catch (Exception ex)
                {
                    common.LogHelper.WriteLog("【揽收】:获取线路：" + ex);
                }
            }
        }

        /// <summary>
        /// Validates a sender customer number with queryType "3", uppercasing it first. On success
        /// the callback gets "customerId|customerName". On failure only the error callback fires: a
        /// null respMessage is reported as server offline, and any other message is shown as
        /// returned.
        /// </summary>
        private void CheckSendCustomer(string sendcustomernum, IJavascriptCallback callback)
        {
            Code_Check_Input stCheckInput = new Code_Check_Input();
            Check_CustomerNum checkResult = new Check_CustomerNum();
            stCheckInput.devMac = m_strMac;
            stCheckInput.devType = "0";
            var tempStr = sendcustomernum;
            tempStr = tempStr.ToUpper();

            stCheckInput.body.queryValue = tempStr;
            stCheckInput.body.queryType = "3";
            stCheckInput.body.viewType = "1";
            stCheckInput.body.extend1 = "";
            stCheckInput.body.extend2 = "";
            stCheckInput.body.extend3 = "";
            string strReturn = "";
            strReturn = myHttpTransport.CheckSendCustomerNum(stCheckInput, ref checkResult);
            if (strReturn != "OK")
            {
                if (checkResult.respMessage == null)
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync("服务器掉线");
                    common.LogHelper.WriteLog("揽收:服务器掉线");
                    return;
                }

                callbackdic["errormsgcallback"]?.ExecuteAsync(checkResult.respMessage);
                common.LogHelper.WriteLog("揽收:" + strReturn);
                return;
            }

            string jsonRetue = checkResult.data.busiData.customerId + "|" + checkResult.data.busiData.customerName;
            if (callback != null)
            {
                callback.ExecuteAsync(jsonRetue);
            }
        }

        /// <summary>
        /// Pushes a camera frame into the web view. Failures are logged, so a bad frame does not
        /// propagate to the caller.
        /// </summary>
        private void ShowCameraImage(System.Drawing.Image image)
        {
            try
            {
                LannoZo.WebUtils.SetNorrarelImage(this.norrarelWebView, image);
            }
            catch(Exception err)
            {
                common.LogHelper.WriteLog("摄像头图片替换到Vue异常:" + err.ToString());
            }
        }

        #region 海康初始化
        /// <summary>
        /// 加载后启用摄像头
        /// </summary>
        private void OnPageLoaded()
        {
            // firstLoadingFlag makes the setup run once per instance, even if the page reports
            // loading again.
            try
            {
                //webbrower代码加载完成.才能通知浏览器海康资源初始化
                if (firstLoadingFlag)
                {
                    firstLoadingFlag = false;

                    Camera_State stMsg = new Camera_State();
                    stMsg.cameraState = new Camera_State_Out();
                    stMsg.cameraState.camList = new List<Camera_State_Body>();

                    //为监控端提供海康相机 默认参数
                    List<NORRAREL.Automation.Model.HttpModel.CamInfo> camInfoLisst = new List<NORRAREL.Automation.Model.HttpModel.CamInfo>();

                    // i numbers the cameras in WorkingCameras order and is advanced only when the
                    // state entry is added, so each CamInfo and its Camera_State_Body share the
                    // same camNo.
                    int i = 0;
                    foreach (Camera.CameraState camState in Camera.CodeReader.GetInstance().WorkingCameras)
                    {

                        // MonitorType 0 identifies a camera by MacHigh and MacLow as unpadded hex
                        // plus model and name. Any other type uses the last 15 characters of
                        // CameraKey: a 20-character key keeps its final 15, and a shorter one is
                        // used whole.
                        if (GlobalConfig.MonitorType == 0)
                        {
                            camInfoLisst.Add(new NORRAREL.Automation.Model.HttpModel.CamInfo()
                            {
                                camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                                camMode = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chModelName,
                                camName = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chUserDefinedName,
                                camNo = i.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0"
                            });

                            stMsg.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                                camNo = (i++).ToString(),
                                camModel = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chModelName,
                                camStatus = camState.OK ? "1" : "0"
                            });
                        }
                        else
                        {
                            camInfoLisst.Add(new NORRAREL.Automation.Model.HttpModel.CamInfo()
                            {
                                camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                                camMode = "",
                                camName = "",
                                camNo = i.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0"
                            });

                            stMsg.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                                camNo = (i++).ToString(),
                                camModel = "",
                                camStatus = camState.OK ? "1" : "0"
                            });
                        }
                    }

                    // The receive and state-change handlers are attached only here, after the
                    // camera list was read; isLoadCameraReceiveEnent then records that they are in
                    // place.
                    Camera.CodeReader.GetInstance().SetOperationType("揽收").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new Camera.CodeReader.ReceiveDataDelegate(Form_ScanForAcceptPacket_ReceiveDataEvent);
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent += new Camera.CodeReader.CameraStateChangedHandler(Form_ScanForAcceptPacket_CameraStateChangedEvent);

                    //加载相机成功，设置标志位
                    isLoadCameraReceiveEnent = true;

                    // The page's camera panel is refreshed only when at least one working camera
                    // was found.
                    if(stMsg.cameraState.camList.Count!=0)
                    {
                        RefreshState(stMsg);
                    }

                    // The WebSocket server listens on fixed port 40988 at the
                    // AcceptPacketWebSocketIp setting, which defaults to all interfaces.
                    // OnCodeReceived broadcasts through its "/" service, so this setup has to run
                    // before codes are pushed.
                    int port = 40988;
                    webSocketServer = new WebSocketSharp.Server.WebSocketServer(System.Net.IPAddress.Parse(common.NorrarelSetting.Instance.Get("Norrarel", "AcceptPacketWebSocketIp", System.Net.IPAddress.Any.ToString())), port);

                    webSocketServer.AddWebSocketService<ScanForAcceptPacketBehavior>("/");
                    webSocketServer.Start();
                    common.LogHelper.PrintWriteLog($"开启{port}端口WebSocket监听...");
                }
            }
            catch (Exception err)
            {
                common.LogHelper.WriteLog(string.Format("揽收页面加载失败，函数名【{0}.{1}】，异常详情:{2}", "ScanForAcceptPacketCore", "VueLoaded", err));
            }
        }
        #endregion

        /// <summary>
        /// Records the code globally at once, then runs weighing and the broadcast on a thread-pool
        /// delegate so the camera callback returns without waiting.
        /// </summary>
        private void OnCodeReceived(Camera.Data data)
        {
            common.GlobalCommonConfig.currentCode = data.CodeInfo;
            common.LogHelper.WriteLog("收到条码：" + data.CodeInfo);

            new Action(() =>
            {
                double retWeight = 0;//默认重量为0

                //1、没有取重，不要发送重量参数
                if (GlobalConfig.CurrentDeviceType == 6 && GlobalConfig.DwsSendWeight)
                {
                    common.LogHelper.CameraWriteLog("取重完成：" + data.CodeInfo + "四段式设备，重量默认为0");
                }
                else
                {
                    //揽收有往取重模块发送条码并获取重量，不关心取重模块的返回结果（除非当前是机器类3型,机器类3型是特殊情况），发送重量默认为0
                    if (GlobalConfig.CurrentDeviceType == 1 || GlobalConfig.CurrentDeviceType == 6 || GlobalConfig.CurrentDeviceType == 11)
                    {
                        if (GlobalConfig.WeighConfig.On)
                        {
                            retWeight = GetWeight(data.CodeInfo);
                            if (-3 == retWeight)
                            {
                                common.LogHelper.CameraWriteLog("更换单号，结束取重：" + data.CodeInfo);
                                return;
                            }
                            common.LogHelper.CameraWriteLog("取重完成：" + data.CodeInfo);
                        }
                    }
                }

                //向WCS推送称重
                ScanInfoNoticeWcs(data.CodeInfo, retWeight.ToString(),data.FilterFlag);

                // The weight, for example 0 when no weighing ran, is converted to decimal through
                // its string form. If parsing fails, data.Weigh keeps its prior value.
                decimal retDecimal;
                if (decimal.TryParse(retWeight.ToString(), out retDecimal))
                {
                    data.Weigh = retDecimal;
                }

                data.getTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
                common.LogHelper.WriteLog("发送条码到vue：" + data.CodeInfo);
                // Every connected session receives a CodeReaderSetPackageData action whose
                // parameter is the code and weight serialized as one JSON object.
                NORRAREL.Automation.Task.Vo.WebSocketAction webSocketAction = new NORRAREL.Automation.Task.Vo.WebSocketAction();
                webSocketAction.ActionName = "CodeReaderSetPackageData";
                webSocketAction.Parameter = JsonConvert.SerializeObject(new CodeWeightPair<string, double>(data.CodeInfo, retWeight));
#pragma warning disable
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(webSocketAction));
#pragma warning restore
            }).BeginInvoke(null, null);
        }

        /// <summary>
        /// Rebuilds the camera status list from the given states with the same numbering and MAC
        /// rules as OnPageLoaded, and refreshes the page even when the list is empty.
        /// </summary>
        private void ReportCameraStates(List<Camera.CameraState> states)
        {
            Camera_State stMsg = new Camera_State();
            stMsg.cameraState = new Camera_State_Out();
            stMsg.cameraState.camList = new List<Camera_State_Body>();

            int i = 0;
            foreach (Camera.CameraState camState in states)
            {
                if (GlobalConfig.MonitorType == 0)
                {
                    stMsg.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                        camNo = (i++).ToString(),
                        camModel = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chModelName,
                        camStatus = camState.OK ? "1" : "0"
                    });
                }
                else
                {
                    stMsg.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                        camNo = (i++).ToString(),
                        camModel = "",
                        camStatus = camState.OK ? "1" : "0"
                    });
                }
                
            }

            RefreshState(stMsg);
        }
        #endregion

        /// <summary>
        /// Replaces SCANOBJECT wholesale; RequestChuteAndAccept and BuildAbnormalMovingPartRequest
        /// read it for destination, person, voice and repeat settings. A person given as "id|name"
        /// is copied into the UI return data at once, while a value without '|' leaves the previous
        /// employee there. Any exception returns false.
        /// </summary>
        private bool SetScanObject(InputDataModel scanobject)
        {
            try
            {
                SCANOBJECT = scanobject;
                if (SCANOBJECT?.input_PersonNow?.Contains("|") == true)
                {
                    var arrPerson = SCANOBJECT?.input_PersonNow?.Split('|');
                    stAcceptPacketReturnData.data.busiData.employeeName = arrPerson[1];
                    stAcceptPacketReturnData.data.busiData.employeeId = arrPerson[0];
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
