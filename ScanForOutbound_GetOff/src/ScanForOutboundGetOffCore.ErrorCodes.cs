/*
 * Handles the error codes, error messages, package data and upload replies passed into the
 * outbound unloading core. It turns them into on-screen messages, shared status flags and entries
 * on the ExceptionBLL.QueueException upload queue. SetErrorCode maps each numeric code to a
 * message and an exception detail type. It also sets the flags isExceptionStatus,
 * m_bNeedSuppleCode, isMuchCode and IsNeedSupperCode, which later calls such as the reset case and
 * SetOtherErrorInfo read, and it may start a background abnormal-part upload.
 * ExceptionResultUpload then reads ExceptionDetailType and IsNeedSupperCode to close the current
 * processList entry, upload its time span and clear the detail types.
 */
using System;
using System.Linq;
using System.Web.Script.Serialization;
using BizEntity;
using Global;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Business;
using ScanForOutbound_GetOff.Vo;
using HttpTransport;
using CloneExtensions;
using NORRAREL.Automation.Model.BusinessModel;
using common;
using System.Windows.Forms;
using NORRAREL.Automation.Model.HttpModel;
using PostSharp.Patterns.Diagnostics;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 拍照扫描核心逻辑
    /// </summary>
    public partial class ScanForOutboundGetOffCore : LannoZo.WebCore
    {
        /// <summary>
        /// 设置错误信息
        /// </summary>
        /// <param name="stErrorInfo"></param>
        public void SetErrorInfo(ErrorInfo_Data stErrorInfo)
        {
            // Logs the whole error object as JSON before acting on it, so the raw input is
            // recorded even if a later step throws.
            LogHelper.WriteLog("ScanGetOff_HKDeviceErrorInfo: " + new JavaScriptSerializer().Serialize(stErrorInfo));
            SetErrorMsg(stErrorInfo.ErrorString);

            // Queues an Err_108 report with the station key orgCode + "_" + LocalMac as the
            // waybill; bussinessType is 1 when InOutFlag is empty and is otherwise parsed, which
            // throws on non-numeric text.
            ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
            {
                OpCodeEnum = OpCodeEnum.异常上传,
                bussinessType =  (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                devType = GlobalConfig.CurrentDeviceType.ToString(),
                waybillNo = ServiceConfigHelper.CurrentUserInfo.orgCode + "_" + GlobalConfig.LocalMac,
                unusualCode = "Err_108",
                unusualMsg = stErrorInfo.ErrorString
            });
        }

        /// <summary>
        /// By C# precedence the test reads (!isExceptionStatus &amp;&amp; m_nTemp == 0) || device
        /// type 6, so on device type 6 the message is always shown. Elsewhere it is suppressed
        /// during an exception status or while m_nTemp is non-zero.
        /// </summary>
        public void SetOtherErrorInfo(ErrorInfo_Data stErrorInfo)
        {
            if (!isExceptionStatus && m_nTemp == 0 || GlobalConfig.CurrentDeviceType == 6)
            {
                // A message containing the multi-barcode text also sets isMuchCode, which the
                // reset case of SetErrorCode reads to skip the deferred Err_101 report.
                if (stErrorInfo.ErrorString.Contains("请补码-多条码"))
                {
                    isMuchCode = true;
                }
                SetErrorMsg(stErrorInfo.ErrorString);
            }
        }

        /// <summary>
        /// 设置处理结果
        /// </summary>
        /// <param name="IntErrorCode"></param>
        public bool SetErrorCode(ErrorCode_Data IntErrorCode)
        {
            // When m_bNoNesseryMsg is set the code is ignored and false is returned; every other
            // path returns true, even for codes that match no case.
            if (m_bNoNesseryMsg) {
                return false;
            }

            // Stays empty for codes without a case, and is the message the background upload after
            // the switch sends.
            string ExceptionStatusMsg = string.Empty;
            // int.Parse throws on a non-numeric errorCode, and the exception is not caught here.
            switch ((ErrorCode)int.Parse(IntErrorCode.errorCode))
            {
                case ErrorCode.ErrorCode_NocodeandNowei:
                    SetErrorMsg("【1】请补条码-拒识");
                    ExceptionStatusMsg = "需要补码";
                    LogHelper.WriteLog("**********需要补码");
                    // m_bNeedSuppleCode stays set until the reset case clears it; the clear case
                    // does not touch it.
                    m_bNeedSuppleCode    = true;

                    // In through mode the missing-code report is queued at once. Otherwise
                    // IsNeedSupperCode is set and the Err_101 report is deferred to the reset
                    // case, while ExceptionResultUpload uses IsNeedSupperCode to upload the span
                    // as type 3.
                    if (ScanForOutboundGetOffCore.isThroughMode)
                    {
                        // optTime is now in Unix milliseconds: 621355968000000000 is the tick
                        // count of 1970-01-01 UTC, and a tick is 100 ns, so dividing by 10000
                        // gives ms.
                        ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                        {
                            OpCodeEnum = OpCodeEnum.异常上传,
                            bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                            devType = GlobalConfig.CurrentDeviceType.ToString(),
                            waybillNo = ServiceConfigHelper.CurrentUserInfo.orgCode + "_" + GlobalConfig.LocalMac,
                            unusualCode = "Err_101",
                            unusualMsg = "需要补码",
                            cqNumber = GetCarSignNumValue(),
                            optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                            opCode = 171
                        });
                    } else
                    {
                        IsNeedSupperCode = true;
                    }
                    // ExceptionDetailType values 1 to 7 tag the case; ExceptionResultUpload writes
                    // the value into the current processList entry and then resets it to 0.
                    ExceptionDetailType = 1;
                    break;
                case ErrorCode.ErrorCode_NocodeSCern:
                    SetErrorMsg("【1】请补条码-多条码");
                    ExceptionStatusMsg = "多条码";
                    ExceptionDetailType = 2;
                    m_bNeedSuppleCode    = true;
                    // Setting isMuchCode keeps the reset case from also reporting Err_101, so in
                    // non-through mode a multi-barcode fault is not reported at reset.
                    isMuchCode = true;
                    if (ScanForOutboundGetOffCore.isThroughMode)
                    {
                        ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                        {
                            OpCodeEnum = OpCodeEnum.异常上传,
                            bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                            devType = GlobalConfig.CurrentDeviceType.ToString(),
                            waybillNo = ServiceConfigHelper.CurrentUserInfo.orgCode + "_" + GlobalConfig.LocalMac,
                            unusualCode = "Err_102",
                            unusualMsg = "多条码",
                            cqNumber = GetCarSignNumValue(),
                            optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                            opCode = 171
                        });
                    } else
                    {
                        IsNeedSupperCode = true;
                    }
                    break;
                case ErrorCode.ErrorCode_NoWeight489:
                    ExceptionStatusMsg = "无重量";
                    SetErrorMsg("【2】重量/体积异常-无重量");
                    // Weight and volume faults set isExceptionStatus, which suppresses
                    // SetOtherErrorInfo messages. Together with a non-empty strExceptionCode, it
                    // triggers the abnormal-part upload after the switch.
                    isExceptionStatus = true;
                    ExceptionDetailType = 3;
                    // Unlike the missing-code cases, these reports use the parcel number
                    // strExceptionCode as the waybill and are queued whether or not through mode
                    // is on.
                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                    {
                        OpCodeEnum = OpCodeEnum.异常上传,
                        bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = strExceptionCode,
                        unusualCode = "Err_103",
                        unusualMsg = "无重量",
                        cqNumber = GetCarSignNumValue(),
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                        opCode = 171
                    });
                    break;
                case ErrorCode.ErrorCode_OverWeight490:
                    ExceptionStatusMsg = "超重";
                    SetErrorMsg("【2】重量/体积异常-超重");
                    isExceptionStatus = true;
                    ExceptionDetailType = 4;
                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                    {
                        OpCodeEnum = OpCodeEnum.异常上传,
                        bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = strExceptionCode,
                        unusualCode = "Err_104",
                        unusualMsg = "超重",
                        cqNumber = GetCarSignNumValue(),
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                        opCode = 171
                    });
                    break;
                case ErrorCode.ErrorCode_NoCAI491:
                    ExceptionStatusMsg = "无体积";
                    SetErrorMsg("【2】重量/体积异常-无体积");
                    isExceptionStatus = true;
                    ExceptionDetailType = 5;
                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                    {
                        OpCodeEnum = OpCodeEnum.异常上传,
                        bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = strExceptionCode,
                        unusualCode = "Err_105",
                        unusualMsg = "无体积",
                        cqNumber = GetCarSignNumValue(),
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                        opCode = 171
                    });
                    break;
                case ErrorCode.ErrorCode_ToolongCAI494:
                    ExceptionStatusMsg = "体积超长";
                    SetErrorMsg("【2】重量/体积异常-体积超长");
                    isExceptionStatus = true;
                    ExceptionDetailType = 6;
                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                    {
                        OpCodeEnum = OpCodeEnum.异常上传,
                        bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = strExceptionCode,
                        unusualCode = "Err_106",
                        unusualMsg = "体积超长",
                        cqNumber = GetCarSignNumValue(),
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                        opCode = 171
                    });
                    break;
                case ErrorCode.ErrorCode_PackOverTime:
                    ExceptionStatusMsg = "超时，包裹不准入";
                    SetErrorMsg(ExceptionStatusMsg);
                    isExceptionStatus = true;
                    ExceptionDetailType = 7;
                    // Only this case falls back to the station key when strExceptionCode is empty,
                    // so the report carries a waybill value even when no parcel number was read.
                    ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                    {
                        OpCodeEnum = OpCodeEnum.异常上传,
                        bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        waybillNo = strExceptionCode == "" ? (ServiceConfigHelper.CurrentUserInfo.orgCode + "_" + GlobalConfig.LocalMac) : strExceptionCode,
                        unusualCode = "Err_107",
                        unusualMsg = "超时，包裹不准入",
                        cqNumber = GetCarSignNumValue(),
                        optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                        opCode = 171
                    });
                    break;
                case ErrorCode.ErrorCode_RescanBarcodeOrClear:
                    // The clear command drops the exception and multi-barcode flags but keeps
                    // m_bNeedSuppleCode, so a following reset can still report the missing code.
                    isExceptionStatus = false;
                    IsNeedSupperCode = false;
                    isMuchCode = false;
                    LogHelper.WriteLog("**********SetErrorCode清除命令");
                    SetErrorMsg("");
                    break;
                case ErrorCode.ErrorCode_Reset://复位
                    isExceptionStatus = false;
                    LogHelper.WriteLog("**********SetErrorCode复位命令");
                    SetErrorMsg("");
                    // Example: a no-code fault in non-through mode followed by a reset queues one
                    // Err_101 here. A multi-barcode fault followed by a reset queues none, because
                    // isMuchCode is true.
                    if (m_bNeedSuppleCode && !ScanForOutboundGetOffCore.isThroughMode && !isMuchCode)
                    {
                        //需要补码且不是多条码，上报需要补码
                        ExceptionBLL.QueueException.Enqueue(new ExceptionEntity()
                        {
                            OpCodeEnum = OpCodeEnum.异常上传,
                            bussinessType = (String.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag)),
                            devType = GlobalConfig.CurrentDeviceType.ToString(),
                            waybillNo = ServiceConfigHelper.CurrentUserInfo.orgCode + "_" + GlobalConfig.LocalMac,
                            unusualCode = "Err_101",
                            unusualMsg = "需要补码",
                            cqNumber = GetCarSignNumValue(),
                            optTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                            opCode = 171
                        });
                    }
                    // Both flags are cleared after the check so a second reset does not report the
                    // same fault again.
                    m_bNeedSuppleCode = false;
                    isMuchCode = false;
                    break;
            }

            // isExceptionStatus is a field, so it may still be true from an earlier weight or
            // volume code. In that case any later code repeats the upload with its own message,
            // for example "多条码" after a no-weight fault, until a clear or reset code sets the flag
            // back to false.
            if (!String.IsNullOrEmpty(strExceptionCode) && isExceptionStatus)
            {
#pragma warning disable 
                // The upload runs on a thread-pool task that is not awaited, so SetErrorCode
                // returns at once. strExceptionCode is read when the task runs, while the message
                // is the local value captured now.
                System.Threading.Tasks.Task.Run(() =>{
                    NewAbnormalMovingPartUpload(strExceptionCode, ExceptionStatusMsg , GetRecvTypeValue(), null, null, GetCarSignNumValue());
                });
#pragma warning restore 
                
            }

            return true;
        }

        /// <summary>
        /// 获取一票未处理完成的编码历史
        /// </summary>
        public QueueGetOffEntity GetUnUpEntity(string code)
        {
            // Builds a display-only history row for a code that is not uploaded: every field
            // except the code and scan time is "-", and the status texts say no upload is needed.
            return new QueueGetOffEntity {
                code = code,
                CarSignNum = "-",
                cbxFee = "-",
                DataType = "-",
                EffectiveTypeCode = "-",
                height = "-",
                Info = "分拣条码，无需上传",
                length = "-",
                mac = "-",
                NextWebPoint = "-",
                NextWebPointName = "-",
                optArea = "-",
                PreviousWebPoint = "-",
                PreviousWebPointName = "-",
                PutinWeight = "-",
                RecvType = "-",
                UploadStateName = "无需上传",
                ScanTime = Clock.GetNow()
            };
        }

        /// <summary>
        /// 动态库传送单号通知命令到HTML
        /// </summary>
        /// <param name="stPackageData"></param>
        public bool setPackageData(Package_Data stPackageData, object tag = null)
        {
            // Passes straight through to ProcessPackageCode with the optional tag and returns its
            // result.
            return ProcessPackageCode(stPackageData, tag);
        }

        /// <summary>
        /// 条码问题
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] strToHexByte(string hexString)
        {
            // Spaces are removed first, so input such as "0A FF 10" parses the same as "0AFF10".
            hexString = hexString.Replace(" ", "");

            if ((hexString.Length % 2) != 0)
            {
                hexString += "";
            }

            // Each pair of hex digits becomes one byte, so "0AFF10" of length 6 gives 3 bytes.
            byte[] returnBytes = new byte[hexString.Length / 2];

            for (int i = 0; i < returnBytes.Length; i++)
            {
                // Convert.ToByte with base 16 turns a pair such as "FF" into 0xFF and throws a
                // FormatException on a non-hex pair.
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            return returnBytes;
        }

        //时间戳转为C#格式时间
        private DateTime GetDateTime(long timeStamp)
        {
            try {
                // The epoch 1970-01-01 is converted to local time, so the returned value is local
                // time.
                DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                // Appending "0000" multiplies the millisecond stamp by 10000 to get 100 ns ticks:
                // 1500 becomes 15000000 ticks, which is 1.5 s after the epoch.
                long lTime = long.Parse(timeStamp + "0000");
                TimeSpan toNow = new TimeSpan(lTime);
                return dtStart.Add(toNow);
            }catch (Exception ex)
            {
                LogHelper.WriteLog("时间转换失败：" + ex.ToString());
                // Any failure, such as a stamp too large for ticks, is logged and replaced by the
                // current local time instead of being thrown.
                return DateTime.Now;
            }
        }

        #region 处理ScanForFacade的list

        private void FacadeEnqueue(Package_Data stPackageData, bool bIsBagCode, bool bIsDeviceData = false, string isWantedCode = "0")
        {
            // Only forwards to EnqueuePackageUpload with the same flags and defaults.
            EnqueuePackageUpload(stPackageData, bIsBagCode, bIsDeviceData, isWantedCode);
        }
        #endregion


        #region 回调函数
        /// <summary>
        /// 上传结果回调；单一回调
        /// </summary>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            // Matches the reply to the first history row with the same waybill number; a reply
            // with no matching row is dropped.
            QueueGetOffEntity QueueEntity = DataHistory.FirstOrDefault(t => t.code == stReturnData.wayBillNo);
            
            if (QueueEntity != null)
            {
                // Only the Info text of the row is changed.
                QueueEntity.Info = stReturnData.message;
            }
        }

        #endregion
        
        /// <summary>
        /// Closes the timing record of the parcel just finished and uploads its time spans. It acts
        /// only for device types 2 and 7, and any exception, including one from an empty
        /// processList, is logged and swallowed.
        /// </summary>
        public void ExceptionResultUpload(string code)
        {
            try
            {
                if (Global.GlobalConfig.CurrentDeviceType == 2 || Global.GlobalConfig.CurrentDeviceType == 7)
                {
                    DateTime dt = Clock.GetNow().ToUniversalTime();
                    // End time in Unix milliseconds, using the same conversion as the optTime
                    // fields.
                    Int64 endTime = (dt.Ticks - 621355968000000000) / 10000;

                    int tcount = processList.Count;
                    // When a second entry has already started, extra entries are removed from the
                    // end. If processList[0] has started, only index 0 is kept; otherwise indices
                    // 0 and 1 are kept. For example, with 4 entries and processList[0].isStart
                    // false, start is 1, so indices 3 and 2 are removed and 2 remain.
                    if (tcount > 1 && processList[1].isStart)
                    {
                        LogHelper.WeighWriteLog("正常，前个数: count = " + tcount);
                        int start = 0;
                        if (processList[0].isStart)
                        {
                            start = 0;
                        }
                        else
                        {
                            start = 1;
                        }
                        for (int i = tcount - 1; i > start; i--)
                        {
                            LogHelper.WeighWriteLog("正常舍去第: " + i + " 个，开始时间戳为:" + processList[i].pullBatStartTime.ToString());
                            processList.RemoveAt(i);
                        }
                    }

                    // The count is read again because the trim may have shrunk the list; the last
                    // entry is the one closed below.
                    tcount = processList.Count;
                    LogHelper.WeighWriteLog("正常上传，第" + (tcount - 1) + "个上传，当前个数: count = " + tcount + ";单号：" + code);

                    // On the first call LastProcessStopTime is 0, so no idle check is made.
                    if (LastProcessStopTime != 0)
                    {
                        // Less than 900 ms between this entry's start and now counts as not idle;
                        // otherwise the entry is idle only if it started after the previous stop.
                        if ((endTime - processList[tcount - 1].pullBatStartTime) < 900)
                        {
                            processList[tcount - 1].isIdle = false;
                            LogHelper.WeighWriteLog("正常,当前开始时间为下一票开始时间，不认为空转 count = " + tcount);
                        }
                        else if (processList[tcount - 1].pullBatStartTime > LastProcessStopTime)
                        {
                            processList[tcount - 1].isIdle = true;
                        }
                    }

                    processList[tcount - 1].stopTime = endTime;
                    processList[tcount - 1].isEnd = true;
                    processList[tcount - 1].isStart = false;
                    processList[tcount - 1].startPos = false;

                    processList[tcount - 1].exception = ExceptionDetailType;
                    processList[tcount - 1].expException = ExpExceptionDetialType;

                    // Example: previous stop 10000, entry start 12000, end 15000 uploads the gap
                    // 10000–12000 as type 6 and the entry 12000–15000 as type 5. With end 12500
                    // the entry is not idle, its start moves back to 10000, and 10000–12500 is
                    // uploaded.
                    if (processList[tcount - 1].isIdle)
                    {
                        UploadExceptionTime(LastProcessStopTime, processList[tcount - 1].pullBatStartTime, 6, 0, 0, code);
                        processList[tcount - 1].isIdle = false;
                    }
                    else if (LastProcessStopTime != 0)
                    {
                        processList[tcount - 1].pullBatStartTime = LastProcessStopTime;
                    }

                    // Missing-code parcels and detail type 8 are uploaded as type 3 with both
                    // detail types; everything else is uploaded as type 5 with zero details.
                    // IsNeedSupperCode is not cleared here.
                    if (IsNeedSupperCode) //补码异常
                    {
                        UploadExceptionTime(processList[tcount - 1].pullBatStartTime, endTime, 3, ExceptionDetailType, ExpExceptionDetialType, code);
                    }
                    else if (ExceptionDetailType == 8) //止停过长，分离异常与静止过长
                    {
                        UploadExceptionTime(processList[tcount - 1].pullBatStartTime, endTime, 3, ExceptionDetailType, ExpExceptionDetialType, code);
                    }
                    else
                    {
                        UploadExceptionTime(processList[tcount - 1].pullBatStartTime, endTime, 5, 0, 0, code);
                    }

                    // This stop time becomes the baseline for the idle check on the next call.
                    LastProcessStopTime = endTime;

                    // The loop runs once and removes only the first entry, so the started next
                    // entry moves to index 0; with a single entry nothing is removed.
                    if (tcount > 1)
                    {
                        for (int i = 0; i < 1; i++)
                        {
                            LogHelper.WeighWriteLog("正常清除第: " + i + " 个，开始时间戳为:" + processList[i].pullBatStartTime.ToString());
                            processList.RemoveAt(0);
                        }
                    }

                    // The detail types are reset so the next parcel starts from zero until
                    // SetErrorCode sets them again.
                    ExceptionDetailType = 0;
                    ExpExceptionDetialType = 0;
                    IsAppearCodePartStop = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WeighWriteLog("ExceptionResultUpload 函数异常：" + ex.ToString());
            }
        }
    }
}
