/*
 * Processes one scanned code from entry to queue and reports tare-button events. HandleScannedCode
 * first checks that the form has valid dimensions or an input weight. On most device types it then
 * asks the server whether the code is wanted, plays sounds, shows errors and may stop the scan
 * there. Next it optionally weighs and compares the package and enqueues it through FacadeEnqueue.
 * Finally it clears the scan text, the dimensions and the put-in weight for the next scan.
 * ReportPeelAnomaly parses a JSON description of a tare action and sends it as an unusual-express
 * report.
 */
using BizEntity;
using common;
using CommonUserControl.ServerDataSyncSetting;
using Global;
using HttpTransport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;


namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 逻辑层主类
    /// </summary>
    public partial class ScanForOutboundGetOffCore
    {
        /// <summary>
        /// Returns true when the scan was consumed, including when an interception, overweight or
        /// compare check stops it. It returns false only when the dimension/weight gate fails or
        /// currentForm is null.
        /// </summary>
        private bool HandleScannedCode(string scanAreaContent, bool bIsBagCode)
        {
            // Runs before the gate, so the code is saved even when the scan is then rejected.
            SaveCodeToDictionary(scanAreaContent);
            double tmpWeight = 0;
            // The scan is acted on only if all three dimensions are positive or an input weight is
            // positive. An empty or non-numeric InputWeight counts as no input weight.
            PackageSize yesterdaySize =GetNorrarelSizeValue();
            // Stays empty when no check-wanted call is made or no negative respcode comes back. It
            // becomes "1" for listed interceptor codes and "0" for other negative codes, and is
            // passed on to FacadeEnqueue.
            string weightFlag = string.Empty;
            // This default weight is what gets enqueued when no scale reading replaces it.
            string tmpWeightString = "0.0";
            double inputWeightValue;
            // Example: Length "30", Width "20", Height "0" with an empty InputWeight fails both
            // sides, so the method returns false without enqueuing anything.
            if ((yesterdaySize.Length.ToInt(0) > 0 && yesterdaySize.Width.ToInt(0) > 0 && yesterdaySize.Height.ToInt(0) > 0) || (double.TryParse(yesterdaySize.InputWeight, out inputWeightValue) && inputWeightValue > 0))
            {
                // Device types 5 and 6 skip the server check entirely, so weightFlag stays empty
                // for them.
                if (Global.GlobalConfig.CurrentDeviceType != 5 && Global.GlobalConfig.CurrentDeviceType != 6)
                {
                    BaseResponse<NewCheckWantedResult> checkWantedResponse = new HttpFacade().NewestCheckWanted(new CheckWantedRequest() { waybillNo = scanAreaContent, optFlag = "1", inOutFlag = GlobalConfig.InOutFlag },true);
                    if (checkWantedResponse != null)
                    {
                        // Only a respcode beginning with "-" counts as a hit. A null response, an
                        // empty code or a non-negative code falls through to normal processing.
                        if (!string.IsNullOrEmpty(checkWantedResponse?.respcode) && checkWantedResponse.respcode.Substring(0, 1) == "-")
                        {
                            
                            // The match is exact after splitting on commas. With InterceptorCode
                            // "-2,-3", a respcode of "-3" matches but "-30" does not.
                            if (InterceptorCode.Split(',').Contains(checkWantedResponse.respcode))
                            {
                                weightFlag = "1";
                                //这里播要拦截的声音
                                PlayWantedSound(checkWantedResponse.respcode);
                            }
                            else
                            {
                                weightFlag = "0";
                                //这里播其他的声音
                                if (interceptVoiceDict.ContainsKey(checkWantedResponse.respcode))
                                {
                                    PlayWantedSound(checkWantedResponse.respcode);
                                }
                                else
                                {
                                    PlayFailSound();
                                }
                            }
                            // Only updates an entry that already exists for this code and never
                            // adds one.
                            if(codeInterceptioLevel.ContainsKey(scanAreaContent))
                            {
                                if(weightFlag =="1")
                                {
                                    codeInterceptioLevel[scanAreaContent].level = 1;
                                }
                                else
                                {
                                    codeInterceptioLevel[scanAreaContent].level = 3;
                                }
                                codeInterceptioLevel[scanAreaContent].serverTime = checkWantedResponse?.data?.currentTime;
                            }
                            // Device types 6 and 8 always get the formatted message, even when a
                            // prompt text exists for the code.
                            if (common.CommonHelper.exceptionPromotCode.ContainsKey(checkWantedResponse?.respcode) && GlobalConfig.CurrentDeviceType !=6 && GlobalConfig.CurrentDeviceType !=8)
                            {
                                SetErrorMsg(common.CommonHelper.exceptionPromotCode[checkWantedResponse?.respcode] + scanAreaContent);
                            }
                            else
                            {
                                SetErrorMsg(FormatErrorMessage(checkWantedResponse, scanAreaContent));
                            }
                            // The indexer overwrites any earlier message stored for the same code.
                            _interceptorList[scanAreaContent] = checkWantedResponse.respMessage;
                            if (checkWantedResponse?.data?.uploadErrorFlag == "1")
                            {
                               // Starts the upload on a thread-pool task that is not awaited, so
                               // scan handling goes on without waiting for it.
                               Task.Run(new Action(() =>
                                {
                                    NewAbnormalMovingPartUpload(scanAreaContent, checkWantedResponse.respMessage, GetRecvTypeValue(), null, checkWantedResponse?.respcode, GetCarSignNumValue());
                                }));
                            }
                            // Unless the server sets uploadOptFlag to "1", a hit ends here and the
                            // package is never enqueued. With "1", processing continues and
                            // weightFlag is still passed along.
                            if (checkWantedResponse?.data?.uploadOptFlag != "1")
                            {
                                return true;
                            }
                        }
                    }
                }
                // Reached by non-hits, by device types 5 and 6, and by hits the server allows
                // through.
                SetPacketCodeValue(scanAreaContent);
                SetScanAreaFocus?.ExecuteAsync();
                SelectScanArea?.ExecuteAsync();
               
                // Only modes 1 and 4 weigh, check overweight or compare; other modes go straight
                // to enqueuing.
                if (nMode == 1 || nMode == 4)
                {  
                    if (GetIsNeedWeightValue())
                    {
                        //获取称重重量
                        if (Global.GlobalConfig.WeighConfig.On)
                        {
                            tmpWeight = GetWeight(scanAreaContent, false);
                            // Negative scale readings are clamped to 0, so they count as "no scale
                            // weight" in the checks below.
                            if (tmpWeight <= 0) tmpWeight = 0;
                            SetWeight?.ExecuteAsync(tmpWeight);
                            tmpWeightString = tmpWeight.ToString();
                        }

                        // Checks the scale weight first and then the typed weight; either one
                        // above crossMaxWeight blocks the scan. Example: with crossMaxWeight 50, a
                        // scale reading of 52.3 plays the fail sound, shows the notice and returns
                        // true.
                        if (currentForm.CkOverWeightPromot)
                        {
                            if (tmpWeight != 0)
                            {
                                if (tmpWeight> crossMaxWeight)
                                {
                                    PlayFailSound();
                                    MessageFrm.NoticeFrmShow("称入重量超过" + crossMaxWeight.ToString() + "KG无法下车", "", "", false);
                                    return true;
                                }
                            }

                            if (!string.IsNullOrEmpty(currentForm.PackageSize.InputWeight))
                            {
                                if (double.Parse(currentForm.PackageSize.InputWeight) > crossMaxWeight)
                                {
                                    PlayFailSound();
                                    MessageFrm.NoticeFrmShow("输入重量超过" + crossMaxWeight.ToString() + "KG无法下车", "", "", false);
                                    return true;
                                }
                            }
                        }
 
                        //如果是对比，进行对比
                        if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == BizEntity.ModeType.Compare)
                        {                           
                            // The comparison applies only in sub-modes 1 and 2. A false result
                            // from SetCodeCheckNew ends the scan as handled, without enqueuing.
                            if (nCurrentMode == 1 || nCurrentMode == 2)
                            {
                                 var data = new CodeCheck_Data(){
                                    code = scanAreaContent 
                                };
                                // When the scale weight is 0 or no scale reading was taken, the
                                // manually entered weight is compared instead of the scale value.
                                if (!SetCodeCheckNew(data,tmpWeight==0? GetPutinWeightValue(): tmpWeightString))
                                {
                                    return true;
                                }
                            }
                        }
                    }        
                }

                // Reads dimensions from the page form; a null form is the only failure after the
                // gate that returns false.
                OnCodeGetReqVo sizeObj = currentForm;
                if (sizeObj == null)
                {
                    MessageFrm.NoticeFrmShow("无法获取页面数据" ,"","", false);
                    return false;
                }
                // On a back line with RequiredWeight 0, the package is sent with zero dimensions
                // and weight "0.0", whatever was measured.
                if(GlobalConfig.IsBackLine=="1" && GlobalConfig.RequiredWeight == 0)
                {
                    sizeObj.PackageSize.Height = "0";
                    sizeObj.PackageSize.Length = "0";
                    sizeObj.PackageSize.Width = "0";
                    tmpWeightString = "0.0";
                }
                
                // Dimensions go out as strings from the form, and mac is sent empty. bIsBagCode
                // and weightFlag travel with the package so the queue consumer can treat bags and
                // intercepted packages differently.
                FacadeEnqueue(new Package_Data()
                {
                    code = scanAreaContent
                    , height = sizeObj.PackageSize.Height.ToString()
                    , length = sizeObj.PackageSize.Length.ToString()
                    , mac = ""
                    , weight = tmpWeightString
                    , width = sizeObj.PackageSize.Width.ToString()
                    , DataType = "",

                }, bIsBagCode,false, weightFlag);                 
                // These resets follow the enqueue so that the next scan starts with empty text,
                // dimensions and put-in weight.
                SetScanAreaText?.ExecuteAsync("");

                //清空尺寸
                ResetLengthWidthHight();
                
                //清空称入重量
                SetPutinWeightValue(0);
                return true;
                
            }
            return false; 
        }

        //去皮异常上传
        private void ReportPeelAnomaly(string peelBtnInfo)
        {
            // peelBtnInfo must be a JSON object; the serializer returns Dictionary<string, object>
            // for one, which the cast needs.
            JavaScriptSerializer p = new JavaScriptSerializer();
            Dictionary<string, object> objectMap = (Dictionary<string, object>)p.DeserializeObject(peelBtnInfo);
            // If any of the three required keys is missing, nothing is reported and nothing is
            // logged.
            if (!objectMap.ContainsKey("PreWeight") || !objectMap.ContainsKey("LaterWeight")  || !objectMap.ContainsKey("CreateTime"))
            {
                return;
            }
            // bussinessType falls back to 1 when InOutFlag is empty. waybillNo is empty because a
            // tare action is not tied to a package.
            BaseUnusualExpressRequest<UnusualExpressRequest> pData = new BaseUnusualExpressRequest<UnusualExpressRequest>()
            {
                devMac = GlobalConfig.LocalMac,
                devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                orgCode = ServiceConfigHelper.CurrentUserInfo.orgCode,
                bussinessType = string.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag),
                userCode = ServiceConfigHelper.CurrentUserInfo.userCode,
                operationTableMac = GlobalConfig.LocalMacIPv4,
                body = new UnusualExpressRequest()
                {
                    waybillNo = "",
                    unusualCode = "Err_111",
                    unusualMsg = "去皮动作",
                    extend1 = objectMap["PreWeight"].ToString() +";"+  objectMap["LaterWeight"].ToString(),
                    extend2 = objectMap["CreateTime"].ToString()
                }
            };
            // Runs synchronously on the caller's thread; the result is only logged and the report
            // is not retried.
            BaseResponse<string> response = new HttpFacade().UnusualExpress(pData);
            if (response.isSuccess)
            {
                LogHelper.WriteLog("去皮异常信息上传成功", "");
            }
            else
            {
                LogHelper.WriteLog("去皮异常信息上传失败，" + response.respMessage, "");
            }

        }   
    }

}
