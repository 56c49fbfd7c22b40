/*
 * Handles the upload side of scanning packages onto a truck. InsertDataToList records each scanned
 * package in two newest-first histories capped at 50 entries: DataHistory holds the package
 * entities and dataHistoryOnForms holds the display rows. GetDataUploadRequest turns a package
 * plus the login, MAC and SCANOBJECT settings into an upload request. DataUploadCallBack applies
 * the server reply to the matching entries in both histories and pushes the row list again through
 * the "datahistorycallback". A row must be inserted before its reply arrives, or the callback
 * finds nothing to update. CheckMainData, NativeCheck and the sound helpers share SCANOBJECT,
 * callbackdic and soundPlayer to check inputs and codes and to give audible feedback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Global;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using BizEntity.TruckOutWayBillBizEntity;
using HttpTransport;
using LannoZo;
using NORRAREL.Automation.AcceptData;
using common;
using System.Media;
using Newtonsoft.Json;
using Camera;
using MyTcpSocket;
using AlteFen;
using SerialPortHelper;
using System.Security.Cryptography;

namespace ScanForAcceptPacketGetOn
{
	public partial class C_ScanForAcceptPacketGetOn
	{
        /// <summary>
        /// The code as the page shows it: upper case, without the R02T/R02Z markers.
        /// </summary>
        private static string DisplayCode(string code)
        {
            // Upper-casing runs first, so lower-case markers are removed too, and Replace strips
            // every occurrence anywhere in the string, not only a leading one: "r02t55R02Z"
            // becomes "55".
            return code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
        }

        /// <summary>
        /// Records one scanned package in both histories and refreshes the page, so it must run
        /// before DataUploadCallBack can find this package.
        /// </summary>
        public void InsertDataToList(QueueAcceptPacketAndGetOnEntity package_DataByQueue)
        {
            // PassOrder is raised with the raw code and the weight as a double before either
            // history changes.
            PassOrder?.Invoke(package_DataByQueue.code, Convert.ToDouble(package_DataByQueue.weight));

            // New entries go to index 0 and the tail is trimmed to 50, so the 51st insert drops
            // the entry at index 50, the oldest one.
            DataHistory.Insert(0, package_DataByQueue);
            while (DataHistory.Count > 50)
            {
                DataHistory.RemoveAt(DataHistory.Count - 1);
            }

            DataHistoryOnForm dataHistoryOnForm = new DataHistoryOnForm();
            // itemIndex keeps rising (see the end of this method) even after rows are trimmed, so
            // the index shown is a running scan number, not a position in the list.
            dataHistoryOnForm.index = itemIndex.ToString();
            // The display code drops the R02T/R02Z markers so the screen shows the bare waybill
            // number; DataUploadCallBack and the delete lookups find this row again through the
            // same DisplayCode.
            dataHistoryOnForm.scancode = DisplayCode(package_DataByQueue.code);        
            dataHistoryOnForm.carlabel = package_DataByQueue.CarSignNum;
            dataHistoryOnForm.nextorg = package_DataByQueue.NextOrgName;
            // Null or empty names are stored as "" so the page shows a blank cell.
            dataHistoryOnForm.destnation = string.IsNullOrEmpty(package_DataByQueue.strDestOrgName) ? "" : package_DataByQueue.strDestOrgName;
            dataHistoryOnForm.state = package_DataByQueue.UploadStateName;
            dataHistoryOnForm.putinweight = package_DataByQueue.PutinWeight;
            dataHistoryOnForm.weighweight = package_DataByQueue.weight;
            dataHistoryOnForm.height = package_DataByQueue.height;
            dataHistoryOnForm.length = package_DataByQueue.length;
            dataHistoryOnForm.width = package_DataByQueue.width;
            dataHistoryOnForm.person = string.IsNullOrEmpty(package_DataByQueue.strEmployeeName) ? "" : package_DataByQueue.strEmployeeName;
            dataHistoryOnForm.custom = string.IsNullOrEmpty(package_DataByQueue.strCustomerName) ? "" : package_DataByQueue.strCustomerName;
			// Concatenating with string.Empty turns a null ScanTime into "" instead of throwing.
			dataHistoryOnForm.scantime = package_DataByQueue.ScanTime + string.Empty;
            dataHistoryOnForm.panelline = string.IsNullOrEmpty(package_DataByQueue.LineName) ? "" : package_DataByQueue.LineName;
            dataHistoryOnForm.message = package_DataByQueue.Info;
			dataHistoryOnForms.Insert(0, dataHistoryOnForm);
			while (dataHistoryOnForms.Count > 50)
			{
				dataHistoryOnForms.RemoveAt(dataHistoryOnForms.Count - 1);
			}
			// The whole trimmed row list is handed to the page callback, not only the new row.
			callbackdic["datahistorycallback"]?.ExecuteAsync(new object[] { dataHistoryOnForms });
			itemIndex++;
        }

        #region 数据上传 GetDataUploadRequest
        /// <summary>
        /// 数据上传
        /// </summary>
        /// <param name="package_Data"></param>
        private BaseRequest<TakingTruckUploadRequest> GetDataUploadRequest(QueueAcceptPacketAndGetOnEntity package_Data)
        {
            try
            {
                // scanNumStr is "-" followed by four flag digits: input weight, destination,
                // person, and a reserved digit. For example, only the person box checked gives
                // "-0010", which is appended to createUserName below.
                string scanNumStr = "-";
                #region   扫码统计
                //（1位）扫码统计 输入重量
                //（1位）扫码统计 输入地
                //（1位）扫码统计 个人
                //（1位）扫码统计 保留位

                if (SCANOBJECT["checked_putinweight"])
                {
                    scanNumStr += "1";
                }
                else
                {
                    scanNumStr += "0";
                }

                if (SCANOBJECT["checked_DestinationOrgNow"])
                {
                    scanNumStr += "1";
                }
                else
                {
                    scanNumStr += "0";
                }
                if (SCANOBJECT["checked_PersonNow"])
                {
                    scanNumStr += "1";
                }
                else
                {
                    scanNumStr += "0";
                }
                // The fourth, reserved digit is always "0".
                scanNumStr += "0";
                // With every box unchecked the string would be "-0000"; it is cleared so the user
                // name goes out unchanged.
                if (scanNumStr == "-0000")
                {
                    scanNumStr = "";
                }
                #endregion

                // Colons in the MAC become hyphens ("00:1A:2B" gives "00-1A-2B"). inputWeight is
                // read from the current SCANOBJECT input, not from the package's PutinWeight. A
                // null width, length or height is sent as "0", and a zero volume weight as "0".
                var _dataUploadRequest = new BaseRequest<TakingTruckUploadRequest>()
                {
                    devMac = m_strMac.Replace(":", "-"),
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body    = new TakingTruckUploadRequest()
                    {
                        mac              = m_strMac.Replace(":", "-"),
                        aviType          = 0,
                        trace            = 0,
                        isFirstTransfer  = 1,
                        mty              = "0240",
                        opRecord = new OpRecord()
                        {
                            auxOpCode        = "NEW",
                            auxRouteCode     = "0",
                            containerNo      = package_Data.CarSignNum,
                            createOrgCode    = m_stLoginReturn.orgCode,
                            createTerminal   = m_strIp,
                            createTime       = package_Data.createTime,
                            createUserCode   = m_stLoginReturn.userCode,
                            createUserName   = m_stLoginReturn.userName + scanNumStr,
                            desOrgCode       = package_Data.strDestOrgCode,
                            deviceType       = "CV-PC",
                            expType          = 10,
                            expressContentCode = "PKG",
                            feeAmt           = "0.0",
                            feeFlag          = 0,
                            frequencyNo      = "", 
                            inputWeight      = SCANOBJECT["input_putinweight"]?.ToString(), 
                            ioType           = "01",
                            waybillNo        = package_Data.code,
                            modifyOrgCode    = m_stLoginReturn.orgCode,
                            modifyTerminal   = "",
                            modifyTime       = package_Data.modifyTime,
                            modifyUserCode   = "",
                            modifyUserName   = "",
                            nextOrgCode      = package_Data.NextOrgCode,
                            opCode           = "310131",
                            orgCode          = m_stLoginReturn.orgCode,
                            uploadTime       = package_Data.uploadTime,
                            transportTypeCode= "1",
                            transferStatus  = 0,
                            remark  = "10020007",
                            sourceOrgCode    = m_stLoginReturn.orgCode, 
                            weighWeight      = package_Data.weight?.ToString(),
                            pkgWidth         = package_Data.width == null ? "0" : package_Data.width,
                            pkgLength        = package_Data.length == null ? "0" : package_Data.length,
                            pkgHeight        = package_Data.height == null ? "0" : package_Data.height,
                            volumeWeight     = package_Data.VolumnWeight == 0?"0": 
                                               package_Data.VolumnWeight.ToString(),
                            pkgQty           = 1,
                            lineNo           = package_Data.LineCode,
                            previousOrgCode  = "",
                            routeCode        = "",
                            customData = new CustomData()
                            {
                                takingEffectiveTime    = "C005",
                                takingEmployeeCode     = package_Data.strEmployeeId,
                                employeeName         = package_Data.strEmployeeName,
                                takingCustomerCode     = package_Data.strCustomerId,
                                customerName         = package_Data.strCustomerName,
                                frequency              = "",
                                inOutDiff              = "1",
                                lineFrequencyNo        = "",
                                otFlag                 = 0,
                                refId                  = "",
                                returnPart             = "",
                                vehiclePlateNo         = "",
                                extend1                = "",
                                extend2                = "",
                                extend3                = ""
                            },
                        }
                    }
                };
                return _dataUploadRequest;
            }
            catch (Exception ex)
            {
                // On any exception the method logs it and returns a new default request rather
                // than null, so callers always receive an object.
                LogHelper.WriteLog("ScanForAcceptPacketGetOn-GetDataUploadRequest-Exception： " + ex, "");
                return new BaseRequest<TakingTruckUploadRequest>();
            }
        }
        #endregion

        #region 添加上传请求到队列,请求获取结果通过DataUploadCallBack
        /// <summary>
        ///  揽发合一请求返回处理
        /// </summary>
        /// <param name="callBackEntity"></param>
        public void DataUploadCallBack(ExpWayBillCheckCallBackEntity callBackEntity)
        {
            // A missing reply or response ends the method before the failure counter, the
            // histories or the page are touched.
            if (callBackEntity == null || callBackEntity.Response == null)
                return;
            // The consecutive-failure counter resets on success and also on a failure whose
            // extend1 is "2" or "3"; every other failure adds one. For example, three plain
            // failures in a row leave it at 3, and the next success sets it back to 0.
            if (callBackEntity.IsSuccess || (!callBackEntity.IsSuccess && (callBackEntity.extend1 == "2" || callBackEntity.extend1 == "3")))
            {
                nCollectAndGetOnFailCount = 0;
            }
            else
            {
                nCollectAndGetOnFailCount = nCollectAndGetOnFailCount + 1;
            }
            BaseResponse<TakingTruckUploadResponse> entity = callBackEntity.Response as BaseResponse<TakingTruckUploadResponse>;
            string strCode = callBackEntity.Request.WaybillNo;
            LogHelper.WriteLog($"揽发合一更新上传状态ScnForAcceptPackteGetOn:{strCode}", "");
            // The raw waybill number from the request is matched exactly against DataHistory, and
            // only the first match is updated if a code appears twice.
            var uploadedPackage = DataHistory.FirstOrDefault(x => x.code == strCode);
            if (null != uploadedPackage)
            {
                // The stored state depends only on IsSuccess; extend1 affects the counter above
                // but not this state.
                uploadedPackage.UploadStateCode = Convert.ToInt32(callBackEntity.IsSuccess ?
                                                                    UploadStateEnum.Succeed : UploadStateEnum.Failed);
                uploadedPackage.Info = entity?.respMessage;
            }

            // Only codes that begin with a marker, in any case, are turned into the display form;
            // other codes are compared unchanged against the scancode values that InsertDataToList
            // stored.
            if (strCode.ToUpper().StartsWith("R02T") || strCode.ToUpper().StartsWith("R02Z"))
            {
                strCode = DisplayCode(strCode);
            }
            var uploadeddatahistoryOnForms = dataHistoryOnForms.FirstOrDefault(x => x.scancode == strCode);
            if (uploadeddatahistoryOnForms != null)
            {
                // If no package entity matched, the row's state and message become null.
                uploadeddatahistoryOnForms.state = uploadedPackage?.UploadStateName;
                uploadeddatahistoryOnForms.message = uploadedPackage?.Info;
            }
            // The page is refreshed even when neither history held the code.
            callbackdic["datahistorycallback"]?.ExecuteAsync(new object[] { dataHistoryOnForms });
        }
        #endregion

        /// <summary>
        /// 称重获取重量
        /// </summary>
        private double GetWeight(string code)
        {
            // The scanned code is passed on to Weigh.GetStableWeight, and its result is returned
            // unchanged.
            return Weigh.GetStableWeight(code);
        }

		/// <summary>
		/// 本地数据校验
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool NativeCheck(string id)
        {
            bool blnjudge= linePrefixRuleIds.Any(t => id.StartsWith(t));
            // When LineCodePreFixCollect is empty, the prefixes in linePrefixRuleIds decide;
            // otherwise only the collected prefixes count. For example, id "ABC123" with prefix
            // "ABC" passes here without a network call.
            if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
            {
                blnjudge = linePrefixRuleIds.Where(t => id.StartsWith(t)).Any();
            }
            else
            {
                blnjudge = LineCodePrefix.LineCodePreFixCollect.Where(t => id.StartsWith(t)).Any();
            }
            if (!blnjudge)
            {
                // With no matching prefix, the code is sent alone to CheckCodes, and it passes
                // only if the result is non-empty and its first key is "200".
                var result = NORRARELHttpTransport.CheckCodes(new List<string> { id }.ToArray());
                return result.Count > 0 && "200".Equals(result.Keys.FirstOrDefault());
            }
            else
                return true;
        }

        #region     测试
        private void DownLoad()
        {
            // Writes a begin line with the current managed thread id and an end line to the
            // console, and does nothing else.
            Console.WriteLine("DownLoad Begin " + System.Threading.Thread.CurrentThread.ManagedThreadId);
            Console.WriteLine("DownLoad End");
        }
        #endregion


        /// <summary>
        /// 校验操作主数据(车签,线路,下一网点)
        /// </summary>
        /// <returns></returns>
        public bool CheckMainData()
        {
            // The three inputs are checked in order: car label, line, next org. The first missing
            // one stops the check, so later inputs go unchecked and only one message is shown.
            if (string.IsNullOrEmpty((string)SCANOBJECT["input_CarLabel"]))
            {
                try
                {
                    // Each failure branch plays the fail sound inline, the same steps as
                    // PlayFailSound. A missing sound file is reported as its own message, and the
                    // missing-information message still follows.
                    soundPlayer.SoundLocation = strOperFailVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                }
                catch (Exception)
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "失败提示音不存在" });
                }

                // m_bNoNesseryMsg marks that the last check failed on missing information; it is
                // cleared only when all three inputs pass.
                m_bNoNesseryMsg = true;
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "缺少必要信息:车签" });
                return false;
            }
            string panelLine = SCANOBJECT["input_PanelLineNow"];
            // The line value must contain '|' with a non-empty part before the first one:
            // "L01|Line A" passes, while "|Line A" and "L01" fail.
            if (!panelLine.Contains("|") || panelLine.Split('|')[0] == "")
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
                m_bNoNesseryMsg = true;
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "缺少必要信息:线路" });
                return false;
            }
            string nextOrg = SCANOBJECT["input_NextOrgNow"];
            // The same '|' rule as for the line applies to the next org.
            if (!nextOrg.Contains("|") || nextOrg.Split('|')[0] == "")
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
                m_bNoNesseryMsg = true;
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "缺少必要信息:下一网点" });
                return false;
            }
            m_bNoNesseryMsg = false;
            return true;
        }

        //播放操作成功语音
        private bool PlaySuccessSound()
        {
            // SoundPlayer.Load reads the file synchronously and Play starts playback without
            // waiting. So true means playback began, and a missing or unreadable file gives false
            // plus an error message.
            try
            {
                soundPlayer.SoundLocation = strOperSuccessVoice;
                soundPlayer.Load();
                soundPlayer.Play();
                return true;
            }
            catch (Exception)
            {
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "成功提示音不存在" });
                return false;
            }
        }

        //播放操作失败语音
        private bool PlayFailSound()
        {
            // Same steps as PlaySuccessSound but with the fail voice; a load or play error is
            // reported through the error callback and gives false.
            try
            {
                soundPlayer.SoundLocation = strOperFailVoice;
                soundPlayer.Load();
                soundPlayer.Play();
                return true;
            }
            catch (Exception)
            {
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "失败提示音不存在" });
                return false;
            }
        }
    }
}
