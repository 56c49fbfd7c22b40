/*
 * Decides the fate of each parcel scanned while unloading and reports abnormal parcels. OnlyDwsFun
 * asks the server whether a waybill is wanted, plays a sound, records the outcome in the shared
 * codeInterceptioLevel dictionary and _interceptorList, and either flags the parcel or sends a
 * pass or supple-code message through HKSocket. When the server asks for it, OnlyDwsFun starts
 * NewAbnormalMovingPartUpload on a background task, which posts a signed JSON message through
 * CloudPress. SaveCodeToDictionary should run first for a code, because OnlyDwsFun only updates
 * entries that already exist. IsInterceptCode checks a code against a second service and reports
 * 406 results the same way.
 */
using BizEntity;
using common;
using HttpTransport;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Global;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 卸车扫描核心类
    /// </summary>
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// 异常走件上传
        /// </summary>
        /// <param name="strCode"></param>
        /// <param name="strInfo"></param>
        /// <param name="strIoTypeName"></param>
        /// <param name="strWeight"></param>
        /// <param name="DaTouBi"></param>
        public void AbnormalMovingPartUpload(string strCode, string strInfo, string strIoTypeName = null, string strWeight = null, string DaTouBi = null)
        {
            try
            {
                BaseRequest<AbnormalMovingPartRequest> body = this.GetAbnormalMovingPartUploadRequest(strCode, strInfo, strIoTypeName, strWeight, DaTouBi);
                HttpFacade httpFacade = new HttpFacade();
                BaseResponse<AbnormalMovingPartResponse> baseResponse = httpFacade.AbnormalMovingPartDataUpload(body);
                // The outcome is only logged; nothing is returned or retried, and the catch below
                // also swallows exceptions, so a caller never learns whether the upload worked.
                if (!baseResponse.isSuccess)
                {
                    LogHelper.WriteLog(string.Concat("异常走件上传失败", baseResponse.respMessage), "");
                }
                else
                {
                    LogHelper.WriteLog(string.Concat("异常走件上传成功", baseResponse.respMessage), "");
                }
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog(string.Concat("异常走件方法调用异常", exception), "");
            }
        }
        /// <summary>
        /// 新异常走件上传（仅上传到云平台）-202406
        /// </summary>
        public void NewAbnormalMovingPartUpload(string strCode, string strInfo, string strIoTypeName = null, string strWeight = null, string DaTouBi = null,string containNo = null)
        {
            try
            {
                // ioType stays empty when no prefix or type name matches, and is then sent as an
                // empty string.
                var ioType = string.Empty;
                //实收-退回上传
                if (strCode.StartsWith("R02T"))
                {
                    // A code starting with R02T is always sent with the key mapped to 退回, whatever
                    // strIoTypeName holds. The key is found by reverse lookup on the value; if
                    // several keys share that value, the first one enumerated is used.
                    if (dicIoType.ContainsValue("退回")) {
                        var kvp = dicIoType.FirstOrDefault(q => q.Value == "退回");
                        ioType = kvp.Key;
                    }
                }
                else if (strCode.StartsWith("R02Z"))//更址件
                {
                    if (dicIoType.ContainsValue("更址")) {
                        var kvp = dicIoType.FirstOrDefault(q => q.Value == "更址");
                        ioType = kvp.Key;
                    }
                }
                else  if(!String.IsNullOrEmpty(strIoTypeName)&&dicIoType.ContainsValue(strIoTypeName))
                {
                    var kvp = dicIoType.FirstOrDefault(q => q.Value == strIoTypeName);
                    ioType = kvp.Key;
                }


                // The prefix test above is case-sensitive on the raw code, but the prefixes are
                // stripped after upper-casing. For example, "R02T12ab" becomes "12AB". Replace
                // removes every occurrence of each prefix, not only a leading one.
                strCode = strCode.ToUpper().Replace("R02T", ""). Replace("R02Z", "");
                //时间
                var createTime = DateTime.Now.ToStringByDateTimeFFF();
                // errorCode falls back to "100" when DaTouBi is null or empty. opCode is fixed at
                // "171", the same operation code IsInterceptCode sends.
                JObject requestBody = new JObject()
                {
                    { "mty","8606"},
                    { "signature",HttpFacade.GetSignature("8606",createTime)},
                    { "createTime",createTime },
                    { "waybillNo",strCode},
                    { "containerNo",containNo},
                    { "deviceType",GlobalConfig.CurrentDeviceType.ToString() },
                    { "deviceNo",GlobalConfig.LocalIPv4 },//设备编号
                    { "errorCode",String.IsNullOrEmpty(DaTouBi)?"100":DaTouBi },
                    { "errorMsg",strInfo },
                    { "opCode","171"},
                    { "ioType",ioType },
                    { "nextOrgCode","" },
                    { "weight",strWeight },
                    { "createUserCode",GlobalConfig.LoginInfoData.userCode },
                    { "extend1",""},
                    { "extend2",""},
                    { "extend3",""}
                };
                var result = new HttpFacade().CloudPress(requestBody);
                // Only "000" counts as success. A null result takes the failure branch with an
                // empty code in both log lines.
                if (result?.code == "000")
                {
                    _output.Info($"NewAbnormalMovingPartUpload_000, {strCode}, {string.Empty}, {string.Empty}, {string.Empty}");
                    LogHelper.WriteLog("新异常走件方法上传成功", "");
                }
                else
                {
                    _output.Info($"NewAbnormalMovingPartUpload_{result?.code}, {strCode}, {string.Empty}, {string.Empty}, {string.Empty}");
                    LogHelper.WriteLog($"新异常走件上传失败,返回异常码：{result?.code},异常信息：{result?.msg}", "");
                }
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog(string.Concat("新异常走件方法调用异常", exception), "");
            }
        }

        /// <summary>
        /// 下车仅地上称使用的方法
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public bool OnlyDwsFun(string strCode)
        {
            bool result;

            try
            {
                // The wanted check runs for every parcel. Its currentTime is stored on the tracked
                // entry even when the parcel passes.
                BaseResponse<NewCheckWantedResult> checkWantedResponse = new HttpFacade().NewestCheckWanted(new CheckWantedRequest
                {
                    waybillNo = strCode,
                    optFlag = "1",
                    inOutFlag = GlobalConfig.InOutFlag
                }, true);

                //保存Code和当前管控等级
                if (codeInterceptioLevel.ContainsKey(strCode))
                    codeInterceptioLevel[strCode].serverTime = checkWantedResponse?.data?.currentTime;

                bool isWantedReturn;
                // Only a response code beginning with "-" marks an intercepted parcel. A null
                // response, an empty code or any other code takes the pass branch below.
                if (checkWantedResponse != null && !String.IsNullOrEmpty(checkWantedResponse?.respcode) && checkWantedResponse.respcode.Substring(0, 1) == "-")
                {
                    // isExceptionStatus is a shared field that is only set here, never cleared.
                    isExceptionStatus = true;
                    isWantedReturn = false;
                    // InterceptorCode is a comma-separated list and needs an exact match. A listed
                    // code plays its own sound and records level 1; any other negative code
                    // records level 3.
                    if (InterceptorCode.Split(',').Contains(checkWantedResponse.respcode))
                    {
                        isWantedReturn = true;
                        this.PlayWantedSound(checkWantedResponse.respcode);
                    }
                    else if (interceptVoiceDict.ContainsKey(checkWantedResponse.respcode))
                    {
                        this.PlayWantedSound(checkWantedResponse.respcode);
                    }
                    else
                    {
                        this.PlayFailSound();
                    }

                    if (codeInterceptioLevel.ContainsKey(strCode))
                    {
                        if (isWantedReturn)
                        {
                            codeInterceptioLevel[strCode].level = 1;
                        }
                        else
                        {
                            codeInterceptioLevel[strCode].level = 3;
                        }
                        codeInterceptioLevel[strCode].serverTime = checkWantedResponse?.data?.currentTime;
                    }

                    //设置错误提示信息
                    if(common.CommonHelper.exceptionPromotCode.ContainsKey(checkWantedResponse?.respcode)&&GlobalConfig.CurrentDeviceType != 6 && GlobalConfig.CurrentDeviceType != 8)
                        this.SetErrorMsg(common.CommonHelper.exceptionPromotCode[checkWantedResponse?.respcode] + strCode);
                    else
                        this.SetErrorMsg(this.FormatErrorMessage(checkWantedResponse, strCode));
                   
                    // The indexer overwrites the message for a code scanned again rather than
                    // throwing on a duplicate.
                    this._interceptorList[strCode] = checkWantedResponse.respMessage;

                    //异常走件上传
                    if (checkWantedResponse?.data.uploadErrorFlag == "1")
                    {
                        // The cloud upload runs on the thread pool so the scan path does not wait
                        // for it. Its failures only reach the log inside
                        // NewAbnormalMovingPartUpload.
                        Task.Run(() => {
                            //国内更改为云平台上传
                            NewAbnormalMovingPartUpload(strCode, checkWantedResponse.respMessage, this.GetRecvTypeValue(), null, checkWantedResponse?.respcode, this.GetCarSignNumValue());
                        });
                    }

                    // The return value for an intercepted parcel comes from uploadOptFlag alone.
                    // It replaces the InterceptorCode result, so the recorded level and the
                    // returned value can disagree.
                    isWantedReturn = checkWantedResponse?.data.uploadOptFlag == "1";
                }
                else
                {
                    // m_bNeedSuppleCode works as a one-shot flag. The first passing parcel after
                    // it is set gets a supple-code message and clears it, and later parcels get
                    // the normal pass message. The 100 ms sleep follows only the supple-code send.
                    if (m_bNeedSuppleCode)
                    {
                        LogHelper.WriteLog($"【下车】需要补码，包裹准入code={strCode}", "");
                        HKSocket.SynSendDataCallBack(SendDataType.GetOffCarSuppleCode, strCode);
                        m_bNeedSuppleCode = false;
                        isWantedReturn = true;
                        Thread.Sleep(100);
                    }
                    else
                    {
                        LogHelper.WriteLog("***通知海康让plc走--2", "");
                        HKSocket.SynSendDataCallBack(SendDataType.GetOffCarPass, "1");
                        isWantedReturn = true;
                    }
                }

                result = isWantedReturn;
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"OnlyDwsFun error{ex}", "");
            }

            // Any exception in the check leads here and yields false.
            result = false;
            return result;
        }

        /// <summary>
        /// 存储包裹方便漏单拦截使用
        /// </summary>
        /// <param name="strCode"></param>
        public void SaveCodeToDictionary(string strCode)
        {
            try
            {
                // A new code starts at level 0, and a code seen again is reset to 0 below.
                if (!codeInterceptioLevel.ContainsKey(strCode))
                {
                    codeInterceptioLevel.Add(strCode, new CodeInfo
                    {
                        level = 0,
                    });

                    // codeCount caps how many codes are kept. For example, with codeCount 3 and a
                    // fourth code added, removeCount is 1 and the first enumerated key is dropped.
                    var removeCount = codeInterceptioLevel.Count - codeCount;

                    if (removeCount > 0)
                    {
                        // Keys is copied with ToList because removing entries while enumerating
                        // the live key collection would throw.
                        foreach (var key in codeInterceptioLevel.Keys.ToList())
                        {
                            if (removeCount == 0)
                                break;
                            codeInterceptioLevel.Remove(key);
                            removeCount--;
                        }

                        // Copying into a fresh dictionary drops the slots freed by Remove. Codes
                        // added later then enumerate after the survivors, so the front of the
                        // enumeration keeps holding the oldest codes for the next trim.
                        var newDic = new Dictionary<string, CodeInfo>();
                        foreach (string key in codeInterceptioLevel.Keys)
                        {
                            newDic.Add(key, codeInterceptioLevel[key]);
                        }

                        codeInterceptioLevel = newDic;
                    }
                }
                else
                {
                    codeInterceptioLevel[strCode].level = 0;//重置时当前运单分数来源为当前机器
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SaveCodeToDictionary error" + ex.ToString(), "");
            }
        }

        /// <summary>
        /// 拉揭开关打开后，库里没有 判断为拉揭；有 则判断是否为拉揭件。
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsInterceptCode(string code)
        {
            try
            {
                // Split with no arguments splits on whitespace, so a string holding several
                // space-separated codes is checked as several codes.
                var checkInfo = NORRARELHttpTransport.CheckCodesAndType(code.Split(), "171", GetCarSignNumValue(), false);

                // Any result other than "200" shows the message and returns true. Only 406 also
                // records the code in _lanJieList and uploads an abnormal item.
                if (checkInfo.ResultCode != "200")
                {
                    this.SetErrorMsg(checkInfo.Info);
                    if (checkInfo.ResultCode == "406")
                    {
                        _lanJieList.Add(code);
                        this.NewAbnormalMovingPartUpload(code, checkInfo.Info, this.GetRecvTypeValue(), null, null, this.GetCarSignNumValue());
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // A failed check returns false, so the parcel is treated as not intercepted.
                return false;
            }

            return false;
        }
    }
}
