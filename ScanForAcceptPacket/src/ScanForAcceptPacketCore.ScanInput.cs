/*
 * Handles manual barcode scans on the acceptance (揽收) screen. It validates the scan and classifies
 * it through server checks, resolves the package weight, and queues the package, reporting
 * messages and state back to the browser page through CefSharp callbacks held in callbackdic.
 * State is shared through fields: SCANOBJECT holds the current form values, and scanReturnError
 * holds the last message shown (HandleSortingPortResult also reads it). The running totals are
 * kept in counters. The other methods react to later events: upload results are serialized and
 * pushed to the page, layer numbers are announced, sorting-port results are shown, rows are
 * deleted with their totals adjusted, and a DELETE acceptance request can be built and sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using BizEntity;
using CefSharp;
using common;
using Global;
using HttpTransport;
using MyWebSocket;
using Newtonsoft.Json;
using SerialPortHelper;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using LannoZo;

namespace ScanForAcceptPacket
{
    public partial class ScanForAcceptPacketCore
    {
        /// <summary>
        /// Codes of ten or more characters are treated as waybills and checked with
        /// CheckCodesAndType. Shorter codes go to CheckCode; when one is an organization code and
        /// the destination is not locked, it fills the destination fields. Most successful paths
        /// end by sending the updated SCANOBJECT to callback, but several early returns skip that
        /// step and leave the page's scan box unchanged.
        /// </summary>
        private void ProcessScanInput(InputDataModel scanObject, IJavascriptCallback callback)
        {


            LogHelper.StatisticsLog("揽收手扫处理开始，条码:"+scanObject.input_ScanCode);
            LogHelper.WriteLog("揽收界面触发扫码动作", "");
            // Stored in the shared field before anything else, because later steps and other
            // methods (PlayLayerVoice, UploadPackageDeletion, DeleteScannedPackage) read the form
            // values from SCANOBJECT.
            SCANOBJECT = scanObject;
            callbackdic["1234"]?.ExecuteAsync("123");

            // Upper-cased and trimmed, so " ab12 " becomes "AB12" and input made only of
            // whitespace counts as empty below.
            string scanAreaContent = SCANOBJECT.input_ScanCode.ToUpper().Trim();
            // Clears the page's previous message before this scan is processed, so a stale error
            // is not left showing.
            scanReturnError = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
            if (scanAreaContent == "")
            {

                // Empty input gets the fail sound and a message and returns without calling
                // callback, so the page's scan box is left as typed.
                PlayFailSound();

                scanReturnError = "输入为空";
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                return;
            }

            try
            {
                // Set to false only when CheckCode fails, so the operator can correct the code; it
                // is read at the end of the try block.
                var clearCodeTextBox = true;

                //获取网点编码
                var nextOrgCode = "";
                // input_DestinationOrgNow is kept as "code|name"; for "A01|Name" nextOrgCode
                // becomes "A01". Without a "|" it stays "". The camera queue entry that follows is
                // added for every non-empty scan, short codes included.
                if (!string.IsNullOrEmpty(SCANOBJECT.input_DestinationOrgNow) && SCANOBJECT.input_DestinationOrgNow.Contains("|"))
                {
                    nextOrgCode = SCANOBJECT.input_DestinationOrgNow.Split('|')[0];
                }
                //加入单号匹配及播报队列
                CameraBLL.EnqueueFacade(new CameraPrintCodeEntity()
                {
                    WayBillNo = scanAreaContent,
                    OpCodeEnum = OpCodeEnum.ReceivePieces,
                    UserName = m_stLoginReturn.employeeName,
                    NextOrgCode = nextOrgCode,
                    OpName = "揽收"
                });
                // The length decides the branch: a 12-character code is checked as a waybill,
                // while a 6-character one goes to the CheckCode lookup further down.
                if (scanAreaContent.Length >= 10)
                {

                    string[] InPutBarCodes = { scanAreaContent };

                    //发送请求验证输入的单号与设备状态是否匹配
                    CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(InPutBarCodes.ToArray(), "310");

                    //根据返回的条码类型
                    if (checkResult.ResultCode == "200")
                    {
                        // A CODE0004 result is rejected with a message. The method returns without
                        // clearing the scan text or calling back.
                        if (checkResult.Type == "CODE0004")
                        {
                            scanReturnError = "当前扫到车签";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            return;
                        }

                        // A missing operator plays the failure voice directly, sets
                        // m_bNoNesseryMsg and stops.
                        if (string.IsNullOrEmpty(SCANOBJECT.input_PersonNow))
                        {

                            try
                            {
                                // Load reads the sound file before Play. A missing or unreadable
                                // file throws, and that is reported as a message instead of ending
                                // the method.
                                soundPlayer.SoundLocation = strOperFailVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception)
                            {

                                scanReturnError = "失败提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            }

                            m_bNoNesseryMsg = true;
                            scanReturnError = "缺少必要信息";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);


                            return;
                        }

                        // A line frequency is required before any weight or queueing step.
                        if (string.IsNullOrEmpty(SCANOBJECT.input_LineFrequencyNo))
                        {
                            scanReturnError = "频率不能为空";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            return;
                        }


                        // While m_bNeedSuppleCode is set, this scan is used only as a
                        // supplementary code, sent with an empty weight. The flag is reset so only
                        // one scan is taken. Weight, over-weight and duplicate checks are skipped,
                        // and the cleared form is sent back.
                        if (m_bNeedSuppleCode)
                        {
                            LogHelper.WriteLog("***************补码", "");
                            SetCodeCheckNew(new CodeCheck_Data() { code = scanAreaContent }, "");
                            m_bNeedSuppleCode = false;
                            SCANOBJECT.input_ScanCode = "";
                            if (callback != null)
                            {
                                callback.ExecuteAsync(SCANOBJECT);
                            }
                            return;
                        }


                        // Only scan systems 1 and 4 resolve and check the weight here. Device
                        // types 2, 7 and 8 stop without queueing anything. Any other setup falls
                        // through using the form's input_WeighWeight as it is.
                        if (m_iScanSystem == 1 || m_iScanSystem == 4)
                        {

                            //将输入重的值放入称重的变量中
                            var inputWeight = double.Parse(SCANOBJECT.input_PutInWeight.ToString());
                            //获取称重的值
                            var weightingWeight = 0d;

                            try
                            {
                                // A scale failure is logged and treated as no weight (0), so the
                                // typed weight can still be used.
                                weightingWeight = GetWeight(scanAreaContent);

                            }
                            catch (Exception ex)
                            {
                                weightingWeight = 0.0;
                                LogHelper.WriteLog($"{ex.ToString()}", "");
                            }


                            //如果两个重量都不存在则给出提醒
                            if (weightingWeight <= 0 && inputWeight <= 0)
                            {
                                // Reached when the scale and the typed weight are both zero or
                                // negative; one positive value is enough to continue.
                                scanReturnError = "称入重/输入重两个中必须有一个值";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                                return;
                            }

                            //当称重无重量时且界面输入有效，则使用界面输入值
                            if (weightingWeight <= 0)
                            {
                                // Example: scale 0 and typed 2.5 gives 2.5 as the acceptance
                                // weight, which is then written back to input_WeighWeight.
                                weightingWeight = inputWeight;
                            }

                            //将获取到的重量赋值到界面的输入重中
                            SCANOBJECT.input_WeighWeight = string.Concat(weightingWeight, string.Empty);
                            // With the over-weight option on and crossMaxWeight at 30, a weight of
                            // 31 shows a notice and stops before SetCodeCheckNew.
                            if (SCANOBJECT.checked_OverWeightPromot)
                            {
                                
                                if (weightingWeight > crossMaxWeight)
                                {
                                    MessageFrm.NoticeFrmShow("重量超过" + crossMaxWeight + "KG无法揽收", "", "");
                                    return;
                                }
                            }

                            

                            LogHelper.WriteLog($"输入重：{SCANOBJECT.input_WeighWeight}","");
                            LogHelper.WriteLog($"揽收重量：{weightingWeight.ToString()}","");

                            if (weightingWeight <= 0)
                            {
                                scanReturnError = "当前重量无效：" + weightingWeight.ToString();
                                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                                return;
                            }
                            // The weight is sent with two decimals, so 2.5 becomes "2.50". A false
                            // result from SetCodeCheckNew stops the scan before queueing.
                            if (!SetCodeCheckNew(new CodeCheck_Data() { code = scanAreaContent }, weightingWeight.ToString("0.00"))) return;
                        }
                        else if (GlobalConfig.CurrentDeviceType == 2 || GlobalConfig.CurrentDeviceType == 7 || GlobalConfig.CurrentDeviceType == 8)
                        {
                            return;
                        }



                        // This second limit check reads input_WeighWeight as text, so it also
                        // covers setups that skipped the weight block. Text that cannot be parsed
                        // is only logged, and processing continues.
                        if (SCANOBJECT.checked_OverWeightPromot)
                        {
                            //如果输入重超出界面设置重量不能揽收

                            double inputWeightValue = 0;


                            if (double.TryParse(SCANOBJECT.input_WeighWeight, out inputWeightValue))
                            {

                                if (inputWeightValue > crossMaxWeight)
                                {
                                    MessageFrm.NoticeFrmShow("重量超过" + crossMaxWeight + "KG无法揽收", "", "");
                                    return;
                                }
                            }
                            else
                            {
                                LogHelper.WriteLog($"揽收手动扫码重量转换失败，条码：{scanAreaContent}重量值:{SCANOBJECT.input_WeighWeight}","");
                            }




                        }

                        // A code already in m_OutBound_GetOff_DataList gets the fail sound and is
                        // not queued. The scan text is kept and no callback is made.
                        if (m_OutBound_GetOff_DataList.Where(t => t.strCode == scanAreaContent).Any())
                        {
                            PlayFailSound();

                            return;
                        }

                        // The accepted code is recorded as the true item code, and AutoModeIs23 is
                        // cleared because this package came from a manual scan.
                        SCANOBJECT.input_TrueThingCode = scanAreaContent;
                        AutoModeIs23 = false;

                        var package_Data = new Package_Data()
                        {
                            code = scanAreaContent,
                            height = SCANOBJECT.input_Height,
                            length = SCANOBJECT.input_Length,
                            mac = "",
                            weight = SCANOBJECT.input_WeighWeight,
                            width = SCANOBJECT.input_Width,
                            DataType = ""
                        };

                        // The package is queued with the form's dimension and weight strings; mac
                        // and DataType are empty for manual scans.
                        FacadeEnqueue(package_Data);


                        // The scan text is cleared and the method returns, which skips the final
                        // callback. On this path the page is not sent the updated SCANOBJECT.
                        SCANOBJECT.input_ScanCode = "";
                        return;
                    }
                    else
                    {
                        // On a non-200 check the server's Info and the code are shown. Execution
                        // then falls through to the clearing step and the final callback.
                        LogHelper.WriteLog($"输入条码非法，条码：{scanAreaContent}返回条码类型为：{checkResult.Type}", "");
                        scanReturnError = $"{checkResult.Info}单号：{scanAreaContent}";

                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                    }


                }
                else
                {
                    // The short-code lookup request uses queryType "0" and viewType "1", leaves
                    // the extend fields empty, and identifies the device by m_strMac.
                    Code_Check_Input stGetServerData_ThingCode_Input = new Code_Check_Input();
                    Code_Check_Return_Data stGetServerData_ThingCode_Return = default(Code_Check_Return_Data);
                    stGetServerData_ThingCode_Input.devMac = m_strMac;
                    stGetServerData_ThingCode_Input.devType = "0";
                    stGetServerData_ThingCode_Input.body.queryValue = scanAreaContent;
                    stGetServerData_ThingCode_Input.body.queryType = "0";
                    stGetServerData_ThingCode_Input.body.viewType = "1";
                    stGetServerData_ThingCode_Input.body.extend1 = "";
                    stGetServerData_ThingCode_Input.body.extend2 = "";
                    stGetServerData_ThingCode_Input.body.extend3 = "";

                    string strRunResult = "";
                    // CheckCode returns "OK" on success and fills the return structure through
                    // ref.
                    strRunResult = myHttpTransport.CheckCode(stGetServerData_ThingCode_Input, ref stGetServerData_ThingCode_Return);

                    // The server message is shown straight away whatever the result; on failure it
                    // is set again below.
                    scanReturnError = stGetServerData_ThingCode_Return.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                    if (strRunResult != "OK")
                    {

                        PlayFailSound();

                        clearCodeTextBox = false;
                        
                        // A null respMessage on failure is treated as the server being offline.
                        if (stGetServerData_ThingCode_Return.respMessage == null)
                        {
                            scanReturnError = "服务器掉线";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            
                            LogHelper.WriteLog("ScanForAcceptPacket服务器掉线", "");

                        }
                        else
                        {
                            scanReturnError = stGetServerData_ThingCode_Return.respMessage;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            
                            LogHelper.WriteLog("ScanForAcceptPacket" + strRunResult, "");
                        }

                    }
                    else if (stGetServerData_ThingCode_Return.data.queryNoType == "CODE0010" && !SCANOBJECT.checked_DestinationOrgNow)
                    {
                        // Reached only for CODE0010 results while the destination checkbox is off.
                        // This sets the destination code, stores it in beforeDestOrgCode, and
                        // builds the "code|name" form that later scans split on "|".
                        SCANOBJECT.input_DestinationOrg = stGetServerData_ThingCode_Return.data.queryNo;
                        beforeDestOrgCode = SCANOBJECT.input_DestinationOrg;
                        SCANOBJECT.input_DestinationOrgNow = stGetServerData_ThingCode_Return.data.queryNo + "|" + stGetServerData_ThingCode_Return.data.nextOrgCodeName;

                        PlaySuccessSound();

                    }

                }




                // Every path that reaches this point clears the scan text unless CheckCode failed.
                if (clearCodeTextBox)
                {

                    SCANOBJECT.input_ScanCode = "";


                }

                // Sends the updated form back to the page so it can redraw the scan area and
                // destination fields.
                callback?.ExecuteAsync(SCANOBJECT);
            }
            catch (Exception exception)
            {
                // Any exception is logged and no callback is made. The closing statistics line
                // below still runs.
                LogHelper.WriteLog("ScanForAcceptPackettbx_scanArea_KeyPress crash!" + exception, "");
            }
            LogHelper.StatisticsLog("揽收手扫处理结束");
        }

        //私有方法定义
        //消息处理 返回设置
        private void EnqueueOperationCount(string json)
        {

            // The raw JSON is logged before deserializing. Input that is not valid JSON throws
            // from JsonConvert to the caller, and nothing is queued.
            LogHelper.WriteLog("NewOperationTotal" + json, "");

            OperationCountBLL.EnqueueFacade(JsonConvert.DeserializeObject<BaseOperationCountEntity>(json));
        }

        /// <summary>
        /// Shows the layer number prefixed with three spaces, so soundFloor 3 appears as "   3层".
        /// When voice is enabled, the waybill is queued on a background call, with FacadeEnqueueEnd
        /// as the completion callback and the waybill number as its state.
        /// </summary>
        private void PlayLayerVoice(VoiceLayerInfo stVoiceLayerInfo)
        {

            LogHelper.WriteLog("返回分层数为:" + stVoiceLayerInfo.soundFloor, "");
            try
            {

                scanReturnError = "   " + stVoiceLayerInfo.soundFloor + "层";
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                LogHelper.WriteLog("通知页面层数:" + stVoiceLayerInfo.soundFloor, "");

                try
                {
                    if (SCANOBJECT.checked_Voice)
                    {

                        Package_Data package_Data = new Package_Data()
                        {
                            code = stVoiceLayerInfo.wayBillNo,
                            height = SCANOBJECT.input_Height,
                            length = SCANOBJECT.input_Length,
                            mac = "",
                            weight = SCANOBJECT.input_WeighWeight,
                            width = SCANOBJECT.input_Width,
                            DataType = ""
                        };
                        Action<Package_Data> action = FacadeEnqueue;

                        // BeginInvoke returns at once; FacadeEnqueue runs asynchronously, and
                        // FacadeEnqueueEnd receives the waybill number through AsyncState.
                        action.BeginInvoke(package_Data, FacadeEnqueueEnd, stVoiceLayerInfo.wayBillNo);


                    }
                }
                catch (Exception)
                {
                    // Any exception raised while building or starting the queued call is reported
                    // to the page with this message.
                    scanReturnError = "成功提示音不存在";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }


            }
            catch (Exception)
            {
                LogHelper.WriteLog("PlayLayerVoice error", "");
            }

        }


        /// <summary>
        /// Completion callback that logs the state object passed to the asynchronous call.
        /// </summary>
        private void OnTableInsertCompleted(IAsyncResult ar)
        {
            LogHelper.WriteLog($"插入表格完成：{ar.AsyncState}","");
        }

        /// <summary>
        /// Returns the stable reading from Weigh.GetStableWeight for the given code.
        /// </summary>
        private double ReadStableWeight(string code)
        {
            double weight = 0;
            
            weight=Weigh.GetStableWeight(code);
            return weight;
        }


        /// <summary>
        /// Builds the row update for an upload result and pushes it to the page through dWSCore. A
        /// null entity or response is ignored.
        /// </summary>
        private void NotifyUploadResult(ExpWayBillCheckCallBackEntity callBackEntity)
        {
            if(callBackEntity==null|| callBackEntity.Response == null)
            {
                return;
            }

            // nCollectOnlyFailCount counts consecutive plain failures: three such failures in a
            // row give 3. A success, or a failure whose extend1 is "2" or "3", resets it to 0.
            if (callBackEntity.IsSuccess || (!callBackEntity.IsSuccess && (callBackEntity.extend1 == "2" || callBackEntity.extend1 == "3")))
                nCollectOnlyFailCount = 0;
            else
                nCollectOnlyFailCount++;

            // If Response is not a Return_Common, expResult is null, so state becomes "上传失败" and
            // smg is null.
            var expResult = callBackEntity.Response as Return_Common;

            var code = callBackEntity.Request.WaybillNo;

            // Replace removes every "R02T" or "R02Z" in the upper-cased code, not just the prefix;
            // "r02t123" becomes "123".
            if (code.ToUpper().StartsWith("R02T") || code.ToUpper().StartsWith("R02Z"))
            {
                code = code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }

            // isSuccess is always true and ctype is always 1. Only state shows whether the server
            // answered with respcode "000".
            var data = new
            {
                number = SequenceNo,
                isSuccess = true,
                code = code,
                ctype = 1,
                state = expResult?.respcode == "000" ? "已上传" : "上传失败",
                smg = expResult?.respMessage
            };
            var dataObj =
                JsonConvert.SerializeObject(data);
            dWSCore.ReceiveDataSetPackageDataFunc(dataObj);
        }

        /// <summary>
        /// Rows still marked "未上传" are refused. Otherwise the row is removed only when
        /// UploadDataFromDgvToServer returns 0. Then the counters and total weight are lowered and
        /// clamped at zero, and the statistics, scan area, message and history are pushed to the
        /// page in that order.
        /// </summary>
        private void DeleteScannedPackage(dynamic _dynamic, IJavascriptCallback callback)
        {
            if (_dynamic == null)
            {
                return;
            }

            if (_dynamic["state"]=="未上传")
            {
                callbackdic["errormsgcallback"]?.ExecuteAsync("未上传，不能删除");
                return ;
            }

            

            string code = _dynamic["code"];
            if (UploadDataFromDgvToServer(code) == 0)
            {
                LogHelper.WriteLog("****btn delete", "");
                var item = dataHistoryOnForms.Where(obj => obj.code == _dynamic["code"]).FirstOrDefault();

                dataHistoryOnForms.Remove(item);






                scanReturnError = "删除成功！";
                LogHelper.WriteLog("ScanForAcceptPacket_Delete:Barcode " + code + " is Deleted", "");
                // Each counter is clamped after decrementing, so deleting with nTotalScanNum at 0
                // leaves it at 0 rather than -1.
                nTotalScanNum--;
                if (nTotalScanNum < 0)
                {
                    nTotalScanNum = 0;
                }
                PackageNumInCar--;
                if (PackageNumInCar < 0)
                {
                    PackageNumInCar = 0;
                }
                // Weight is subtracted only when a matching history row was found; its weight
                // string must parse as a double.
                dWholeWeight -= item == null ? 0 : double.Parse(item.weight);
                if (dWholeWeight < 0)
                {
                    dWholeWeight = 0;
                }

                List<KeyValuePair<string, string>> statisticalData = new List<KeyValuePair<string, string>>();

                statisticalData.Add(new KeyValuePair<string, string>("totalScanCount", nTotalScanNum.ToString()));

                statisticalData.Add(new KeyValuePair<string, string>("piecesCountInCar", PackageNumInCar.ToString()));

                // The "F" format uses the culture's default number of decimal digits, which is two
                // under common cultures, so 12.5 is sent as "12.50".
                statisticalData.Add(new KeyValuePair<string, string>("totalWeight", string.Format("{0:F}", dWholeWeight)));

                callbackdic["statisticaldatacallback"]?.ExecuteAsync(statisticalData);

                LogHelper.WriteLog("揽收：删除成功", "");
                callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                callbackdic["datahistorycallback"]?.ExecuteAsync(dataHistoryOnForms);

                if (callback != null)
                {
                    callback.ExecuteAsync();
                }
            }


        }

        /// <summary>
        /// Only acts when no lattice was assigned (latticeNo 0) and the current message is empty or
        /// a success text. Existing error messages are left as they are. The daTouBi codes -1, -2
        /// and -3 map to fixed reasons; any other value is shown with the waybill number.
        /// </summary>
        private void HandleSortingPortResult(Return_Port_Websocket stReturnData)
        {
            if (stReturnData.data.latticeNo == 0)
            {
                if (scanReturnError == "操作成功" || scanReturnError == "" || scanReturnError == "请求成功")
                {
                    if (stReturnData.data.daTouBi == "-1")
                    {
                        scanReturnError = "通缉件";
                    }
                    else if (stReturnData.data.daTouBi == "-2")
                    {
                        scanReturnError = "退回件";
                    }
                    else if (stReturnData.data.daTouBi == "-3")
                    {
                        scanReturnError = "目的网点禁止派件";
                    }
                    else
                    {
                        scanReturnError = stReturnData.data.wayBillNo + " 无格口号 " + stReturnData.data.daTouBi;
                    }

                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);



                }



            }
        }

        /// <summary>
        /// Sends an acceptance request flagged extend1 "DELETE" with zero dimensions and weight. It
        /// returns 0 on success, 2 when the server answers respcode "101", and 1 for any other
        /// failure or an exception.
        /// </summary>
        private int UploadPackageDeletion(string code)
        {
            int uploadResultIs = 1;
            try
            {
                ScanForAcceptPacket_Input stScanForAcceptPacket_Input;
                stScanForAcceptPacket_Input = new ScanForAcceptPacket_Input();
                var expResult = new Return_Common();

                stScanForAcceptPacket_Input.devMac = m_strMac;
                stScanForAcceptPacket_Input.devType = "0";
                stScanForAcceptPacket_Input.body.mac = m_strMacAndIp;
                stScanForAcceptPacket_Input.body.aviType = 0;
                stScanForAcceptPacket_Input.body.trace = 0;
                stScanForAcceptPacket_Input.body.isFirstTransfer = 1;

                stScanForAcceptPacket_Input.body.mty = "0330";

                stScanForAcceptPacket_Input.body.opRecord.waybillNo = code;
                stScanForAcceptPacket_Input.body.opRecord.createTerminal = m_strIp;
                // Ticks since 0001 minus the Unix-epoch tick count, divided by 10000 ticks per
                // millisecond, gives UTC milliseconds since the Unix epoch.
                stScanForAcceptPacket_Input.body.opRecord.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                // The destination is chosen in order: the desOrgCode from the last acceptance
                // return, then the code part of input_DestinationOrgNow, otherwise "".
                stScanForAcceptPacket_Input.body.opRecord.desOrgCode = string.IsNullOrEmpty(stAcceptPacketReturnData.data.busiData.desOrgCode) ? (string.IsNullOrEmpty(SCANOBJECT.input_DestinationOrgNow) ? "" : SCANOBJECT.input_DestinationOrgNow.Split('|')[0]) : stAcceptPacketReturnData.data.busiData.desOrgCode; ;
                stScanForAcceptPacket_Input.body.opRecord.pkgLength = "0.0";
                stScanForAcceptPacket_Input.body.opRecord.pkgHeight = "0.0";
                stScanForAcceptPacket_Input.body.opRecord.pkgWidth = "0.0";
                stScanForAcceptPacket_Input.body.opRecord.weighWeight = "0.0";
                // The customer and employee fields keep only the code before "|", and become ""
                // when the field is empty.
                stScanForAcceptPacket_Input.body.opRecord.takingCustomerCode = string.IsNullOrEmpty(SCANOBJECT.input_CustomNow) ? "" : SCANOBJECT.input_CustomNow.Split('|')[0];
                stScanForAcceptPacket_Input.body.opRecord.takingEmployeeCode = string.IsNullOrEmpty(SCANOBJECT.input_PersonNow) ? "" : SCANOBJECT.input_PersonNow.Split('|')[0];
                stScanForAcceptPacket_Input.body.opRecord.takingEffectiveTime = SCANOBJECT.input_TakingEffectiveTime;

                //标记为撤销揽收操作
                stScanForAcceptPacket_Input.body.opRecord.extend1 = "DELETE";

                // devMac is overwritten here with GlobalConfig.LocalMac, replacing the m_strMac
                // value set earlier.
                stScanForAcceptPacket_Input.devMac = GlobalConfig.LocalMac;

                var strRunResult = myHttpTransport.AcceptPacket(stScanForAcceptPacket_Input, ref expResult);
                if (strRunResult != "OK")
                {

                    scanReturnError = expResult.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    // respcode "101" is returned as 2 so callers can tell it apart from other
                    // failures, which return 1.
                    if (expResult.respcode == "101")
                    {
                        return 2;
                    }
                    LogHelper.WriteLog("ScanForAcceptPacket" + strRunResult, "");
                    return uploadResultIs;
                }

                uploadResultIs = 0;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ScanForAcceptPacketUploadDataToServer crash! " + ex, "");
            }
            return uploadResultIs;
        }
    }
}
