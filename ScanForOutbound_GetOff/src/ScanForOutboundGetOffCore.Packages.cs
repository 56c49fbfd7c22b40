/*
 * Handles each scanned code for the get-off (unload) operation "171". ProcessPackageCode screens
 * the code and takes one of three routes: a big-bag match, a car sign entry, or a parcel that
 * passes the interception and mode checks and goes to EnqueuePackageUpload. EnqueuePackageUpload
 * builds the queue entity, queues a camera record and, unless weighing handover is on, an upload
 * request carrying chute data from codeInterceptioLevel; it then inserts the entity and clears the
 * form. PublishInsertedPackage normalises dimensions, keeps the newest ten records in DataHistory,
 * broadcasts them over the web socket and stamps lastExecuteTime, which ProcessPackageCode reads
 * for its 20-second car sign guard. HandleCameraState refreshes device items and, on its first
 * call only, opens the socket and sends login, device type and mode messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

using BizEntity;
using HttpTransport;
using NorrarelControl;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using LannoZo;
using common;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Task.Vo;
using ScanForOutbound_GetOff.Vo;
using MyTcpSocket;
using Global;

namespace ScanForOutbound_GetOff
{
    //<summary>
    //下车扫描核心处理类
    //<summary>
    public partial class ScanForOutboundGetOffCore : LannoZo.WebCore
    {
        /// <summary>
        /// 保存单号
        /// </summary>
        /// <param name="stPackageData"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        private bool ProcessPackageCode(Package_Data stPackageData, object tag = null)
        {
            // Codes already in _lanJieList are only logged and rejected with false, before any
            // weight, car sign or interception step runs.
            if (_lanJieList.Contains(stPackageData.code))
            {
                LogHelper.WriteLog("拦截件不处理：" + stPackageData.code);
                return false;
            }
            #region 检验是否超重
            // The weight cap applies only when the form's over-weight prompt is on and the device
            // is not sending weight itself. double.Parse needs a numeric weight string here.
            if (currentForm.CkOverWeightPromot && !Global.GlobalConfig.DwsSendWeight)
            {
                // The comparison is strict. For example, with crossMaxWeight 30, a scanned weight
                // of "31.5" shows the notice and stops, while "30" passes.
                if (double.Parse(stPackageData.weight) > crossMaxWeight)
                {
                    NorrarelControl.MessageFrm.NoticeFrmShow("称入重量超过" + crossMaxWeight.ToString() + "KG无法下车", "", "", false);
                    return false;
                }
                // The manually typed weight is checked only when the input box is not empty,
                // against the same crossMaxWeight cap.
                if (!string.IsNullOrEmpty(currentForm.PackageSize.InputWeight) && double.Parse(currentForm.PackageSize.InputWeight) > crossMaxWeight)
                {
                    NorrarelControl.MessageFrm.NoticeFrmShow("输入重量超过" + crossMaxWeight.ToString() + "KG无法下车", "", "", false);
                    return false;
                }
            }
            #endregion
            // The primary text action receives the raw code before the remaining checks, so it
            // fires even for codes that are rejected further down.
            PrimaryTextAction?.Invoke(stPackageData.code);

            if (!Global.GlobalConfig.DwsSendWeight)
            {
                // The exception result upload is skipped when the device sends weight itself,
                // which matches the weighing handover condition used in EnqueuePackageUpload.
                ExceptionResultUpload(stPackageData.code);
            }

            // While nDebusOnlyFailCount is 5 or more, every scan is refused: the operator is told
            // to restart and the socket gets state message 11 with "1".
            if (nDebusOnlyFailCount >= 5)
            {
                NorrarelControl.MessageFrm.NoticeFrmShow("下车数据异常，请重启软件或联系现场IT !", "", "", false);
                HKSocket.SynSendDataCallBack(SendDataType.AboutState_11, "1");
                return false;
            }

            // Big-bag codes skip car sign, interception and upload handling entirely. Group 2 of
            // the match is stored in Str10 and, when the swing arm PLC is enabled, is parsed as an
            // int for the arm order, so that group must be numeric. The code here has not yet been
            // upper-cased or trimmed.
            Match match = bigbagRegex.Match(stPackageData.code);
            if (match.Success)
            {
                // In mode 1 a big bag must first pass SetCodeCheckNew. In other modes it is
                // inserted without that check.
                if (nMode == 1)
                {
                    CodeCheck_Data stCarSign = new CodeCheck_Data();
                    stCarSign.code = stPackageData.code;
                    if (!SetCodeCheckNew(stCarSign, stPackageData.weight, false, true))
                    {
                        return false;
                    }
                }

                //数据处理
                QueueGetOffEntity entity = GetUnUpEntity(stPackageData.code);
                entity.weight = stPackageData.weight;
                entity.length = stPackageData.length;
                entity.width = stPackageData.width;
                entity.height = stPackageData.height;
                entity.Str10 = match.Groups[2].Value;
                InsertDataToList(entity);
                if (NorrarelCommonConfig.Default.SwingArmPLC)
                {
                    SwingArmOrder?.Invoke(stPackageData.code, int.Parse(match.Groups[2].Value));
                }
                return true;
            }


            //扫描器获取数据之后的处理程序
            strExceptionCode = string.Empty;
            bool bIsUpload = false;
            // Normalisation happens only after the interception list and big-bag regex checks, so
            // those two compare against the code exactly as it was scanned.
            stPackageData.code = stPackageData.code.ToUpper().Trim();

            #region 车签验证
            // Split() with no arguments splits on whitespace, so a code with inner spaces is
            // checked as several codes. The check uses operation "171" and the current car sign.
            CheckResult stCarNumRet = NORRARELHttpTransport.CheckCodesAndType(stPackageData.code.Split(), "171", GetCarSignNumValue(), false);
            // Any non-200 result shows the server info and uploads an abnormal-part record, with a
            // routing label only if the code already has an interception entry. It then returns
            // true, so the caller treats the scan as handled and no upload is queued.
            if (stCarNumRet.ResultCode != "200")
            {
                this.SetErrorMsg(stCarNumRet.Info);
                this.NewAbnormalMovingPartUpload(stPackageData.code, stCarNumRet.Info, this.GetRecvTypeValue(), null, codeInterceptioLevel.ContainsKey(stPackageData.code) ? codeInterceptioLevel[stPackageData.code].RoutingLabel : null, GetCarSignNumValue());
                return true;
            }
			
			//车签录入后请求
            if (stCarNumRet.ResultCode == "200" && stCarNumRet.Type == "CODE0004")
            {
                // A JObject tag marks a request that came from the remote source. Errors are then
                // logged instead of shown, and ReplyCarSignMessageIfNeed answers with a status:
                // "5" locked, "6" auto-create on, "4" busy, "2" accepted.
                var jobj = tag as Newtonsoft.Json.Linq.JObject;
                bool isYunping = jobj != null;
                if (GetIsCarcodeLockedValue())
                {
                    if (isYunping)
                    {
                        LogHelper.WriteLog("车签录入失败，如需更换车签，请去除锁定按钮后重新录入");
                    }
                    else
                    {
                        SetCarCodeLockPromot?.ExecuteAsync();
                    }
                    PlayFailSound();
                    ReplyCarSignMessageIfNeed(jobj, "5", GetCarSignNumValue());
                    return true;
                }
                if (GetAutoCreateCarCodeState())
                {
                    this.SetOrLogErrorMsg("已勾选自动生成车签功能，无法更改", isYunping);
                    ReplyCarSignMessageIfNeed(jobj, "6", GetCarSignNumValue());
                    return true;
                }
                // The busy guard applies only to tagged requests, and only after lastExecuteTime
                // has been set by PublishInsertedPackage. For example, with the last insert at
                // 10:00:05 and a request at 10:00:20, the span is 15 s, so the request is refused
                // with "4". Math.Abs also refuses a last time up to 20 s ahead of the clock.
                if (jobj != null && lastExecuteTime != null)
                {
                    var span = DateTime.Now.Subtract(lastExecuteTime.Value).TotalSeconds;
                    if (Math.Abs(span) < 20)
                    {
                        this.SetOrLogErrorMsg("正在操作，无法更改车签", isYunping);
                        ReplyCarSignMessageIfNeed(jobj, "4", GetCarSignNumValue());
                        return true;
                    }
                }
                // The car sign is stored before the background work starts. The second argument is
                // true only for local, untagged scans.
                SetCarSignNumberValue(stPackageData.code, jobj == null, "");
                ReplyCarSignMessageIfNeed(jobj, "2", "");
                // Creating the master record, looking up the car info and fetching the unload
                // number run off the calling thread. The success sound therefore plays before
                // CqNumber and the in-car count are updated.
                Task.Run(() =>
                {
                    this.CreateCarCodeMasterRecord(stPackageData.code);
                    GetCarNumInfoByCQ(stPackageData.code);

                    string unLoadNum = GetUnLoadNumber(stPackageData.code);
                    SetNumberInCar?.ExecuteAsync(unLoadNum);
                    this.CqNumber = unLoadNum;
                });
                PlaySuccessSound();
                return true;
            }
            #endregion
            
            // This block only forwards codes to SecondaryTextAction. Any exception is logged and
            // parcel processing continues.
            try
            {
                if (stCarNumRet.ResultCode == "200")
                {
                    // For CODE0001 codes without an R02T or R02Z prefix, the code is forwarded
                    // asynchronously. With InOutFlag "2" this always happens; with "3" it happens
                    // only when the current car sign starts with "BQ".
                    if (stCarNumRet.Type == "CODE0001" && !stPackageData.code.StartsWith("R02T") && !stPackageData.code.StartsWith("R02Z"))
                    {
                        if (NorrarelCommonConfig.Default.InOutFlag == "2")
                        {
                            //华科串口主控接发
                            //异步发指令消息
                            SecondaryTextAction?.BeginInvoke(stPackageData.code, null, null);
                        }
                        else if (NorrarelCommonConfig.Default.InOutFlag == "3")
                        {
                            //正常下车的取件，判断车签种类，如果如果车签为BQ类型则执行华科串口主控接发
                            if (GetCarSignNumValue().StartsWith("BQ"))
                            {
                                //华科串口主控接受指令
                                SecondaryTextAction?.BeginInvoke(stPackageData.code, null, null);
                            }
                        }
                    }
                    else
                    {
                        // Other code types send the fixed command synchronously, and only with
                        // InOutFlag "2".
                        if (NorrarelCommonConfig.Default.InOutFlag == "2")
                        {
                            //设备下车客户端，默认发送“TY0000000000”至摆臂主控控制格口摆臂输送向前一个位置;//分拨客户端
                            //华科串口主控接受指令
                           SecondaryTextAction?.Invoke("TY0000000000");
                        }
                    }
                }
            }
            catch (Exception)
            {
                LogHelper.WriteLog("OnGetNorrarelPackageCode 异常");
            }


            // 获取初始运单主要信息

            if (!CheckMainData())
            {
                // When the main data check fails, processing stops here before any mode-specific
                // validation.
                return false;
            }
            #region 根据不同模式来校验
            // Batch code mode in current modes 1 or 2, or voice-layer operation, validates through
            // SetCodeCheckNew instead of the wanted query below. If the main server is offline, no
            // check is made on this path.
            if ((ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type == ModeType.BatchCodeMode && (nCurrentMode == 1 || nCurrentMode == 2)) || IsNeedVoiceLayer())
            {
                //如果是曲票大区的校验就不还要调用下面的接口
                if (ToolsSystemConfig.IsMainServerOnline)
                {
                    // On a cross belt the SetCodeCheckNew result is ignored, so the code continues
                    // to upload even when the check fails.
                    if (GlobalCommonConfig.isCrossBelt == true)
                    {
                        CodeCheck_Data stCarSign = new CodeCheck_Data();
                        stCarSign.code = stPackageData.code;
                        SetCodeCheckNew(stCarSign, stPackageData.weight, false, true);
                    }
                    else
                    {
                        CodeCheck_Data stCarSign = new CodeCheck_Data();
                        stCarSign.code = stPackageData.code;
                        if (!SetCodeCheckNew(stCarSign, stPackageData.weight, false, true))
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // With valid state "2", a code already recorded at level 1 or 3 with optFlag "0"
                // is refused with the fail sound, without querying the server again.
                if (this.m_strValidState == "2" && codeInterceptioLevel.ContainsKey(stPackageData.code))
                {
                    if (codeInterceptioLevel[stPackageData.code].level == 1 || codeInterceptioLevel[stPackageData.code].level == 3)
                    {
                        if (codeInterceptioLevel[stPackageData.code].optFlag == "0")
                        {
                            PlayFailSound();
                            return false;
                        }
                    }
                }
                //拦件信息获取要件查询，否则不调用
                if (ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type != ModeType.NoCheckMode)
                {
                    ///华科摆臂拦截特定拦截代码弹出拦截框
                    if (Global.GlobalConfig.InOutFlag == "3")//正常下车的取件
                    {
                        // With InOutFlag "3", AutomationCheck replaces the wanted query and the
                        // dictionary save below.
                        if (!AutomationCheck(stPackageData.code))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        //保存到内存字典
                        SaveCodeToDictionary(stPackageData.code);

                        //收到单号后调用流程控制接口

                        var checkWantedResponse = new HttpFacade().NewestCheckWanted(new CheckWantedRequest() { waybillNo = stPackageData.code, optFlag = "1", inOutFlag = Global.GlobalConfig.InOutFlag }, true);
                        // The server time is copied even when the response is null, and then
                        // becomes null.
                        if (codeInterceptioLevel.ContainsKey(stPackageData.code))
                        {
                            codeInterceptioLevel[stPackageData.code].serverTime = checkWantedResponse?.data?.currentTime;
                        }
                        if (checkWantedResponse != null)
                        {
                            // A response code beginning with "-" means the parcel is intercepted.
                            // Codes listed in the comma-separated InterceptorCode get level 1 and
                            // the wanted sound; any other code gets level 3. For example, with
                            // InterceptorCode "-1,-5", "-5" gives level 1, while "-7" gives level
                            // 3 and plays the configured voice if one exists, otherwise the fail
                            // sound.
                            if (!string.IsNullOrEmpty(checkWantedResponse?.respcode) && checkWantedResponse.respcode.Substring(0, 1) == "-")//拦截
                            {
                                bool isIn = false;
                                if (InterceptorCode.Split(',').Contains(checkWantedResponse.respcode))
                                {
                                    isIn = true;
                                    PlayWantedSound(checkWantedResponse.respcode);
                                }
                                else
                                {
                                    if (interceptVoiceDict.ContainsKey(checkWantedResponse.respcode))
                                    {
                                        //调用配置文件中的报警音。
                                        PlayWantedSound(checkWantedResponse.respcode);
                                    }
                                    else
                                    {
                                        PlayFailSound();
                                    }
                                }
                                //保存该运单的查询结果到对象中
                                if (codeInterceptioLevel.ContainsKey(stPackageData.code))
                                {
                                    if (isIn)
                                    {
                                        codeInterceptioLevel[stPackageData.code].level = 1;
                                    }
                                    else
                                    {
                                        codeInterceptioLevel[stPackageData.code].level = 3;
                                    }
                                    codeInterceptioLevel[stPackageData.code].serverTime = checkWantedResponse?.data?.currentTime;
                                }

                                //是否为需要提醒的状态码
                                if (common.CommonHelper.exceptionPromotCode.ContainsKey(checkWantedResponse?.respcode) && Global.GlobalConfig.CurrentDeviceType != DeviceType.YNHYDevcie && Global.GlobalConfig.CurrentDeviceType != DeviceType.EndDeviceTrasfer)
                                {
                                    // A configured prompt text for the response code is put in
                                    // front of the code, except on the two excluded device types,
                                    // which use FormatErrorMessage.
                                    SetErrorMsg(common.CommonHelper.exceptionPromotCode[checkWantedResponse?.respcode] + stPackageData.code);
                                }
                                else
                                {
                                    SetErrorMsg(FormatErrorMessage(checkWantedResponse, stPackageData.code));
                                }
                                // The latest message is kept per code, and a new scan of the same
                                // code overwrites it.
                                _interceptorList[stPackageData.code] = checkWantedResponse.respMessage;
                                //发送给拓邦板子拦截
                                HKSocket.SynSendDataCallBack(SendDataType.CallBack_0, "2");
                                // data may be null. A response with a null data object uploads
                                // nothing here.
                                if (checkWantedResponse?.data?.uploadErrorFlag == "1")
                                {
                                    //需要上传拦截件
                                    Task.Run(() => NewAbnormalMovingPartUpload(stPackageData.code, checkWantedResponse.respMessage, this.GetRecvTypeValue(), stPackageData.weight, checkWantedResponse?.respcode, GetCarSignNumValue()));
                                }
                                //非推单弹出窗口后点确定操作，执行格口次数累加 optFlag  0-非推单 1-推单
                                if (checkWantedResponse?.data?.uploadOptFlag != "1")
                                {
                                    // The method returns here unless uploadOptFlag is "1". A null
                                    // data object also returns false. With "1" the intercepted
                                    // parcel continues and is queued as a wanted upload.
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            _output.Debug("check codeInterceptioLevel:" + stPackageData.code);
            // Only level 0 (not intercepted) clears the error text, and even then not on the
            // listed device types or in voice-layer operation. Level 0 also resets m_nTemp.
            if (codeInterceptioLevel.ContainsKey(stPackageData.code))
            {
            if (codeInterceptioLevel[stPackageData.code].level == 0)//不拦截
            {
                if (!IsNeedVoiceLayer() && Global.GlobalConfig.CurrentDeviceType != DeviceType.TransferLandingDevice && Global.GlobalConfig.CurrentDeviceType != DeviceType.YNHYDevcie && Global.GlobalConfig.CurrentDeviceType != DeviceType.TransferLandingDevice2 && Global.GlobalConfig.CurrentDeviceType != DeviceType.EndDeviceTrasfer)
                {
                    SetErrorMsg("");
                }
                m_nTemp = 0;
            }
            }
            #endregion
            if (Global.GlobalConfig.CurrentDeviceType == DeviceType.YNHYDevcie)
            {

                // On a YNHY device, a code whose record forbids upload stops here. Codes with no
                // record continue.
                if(codeInterceptioLevel.ContainsKey(stPackageData.code) && !codeInterceptioLevel[stPackageData.code].isAllowUpload)
                {
                    LogHelper.WriteLog($"当前单号：{stPackageData.code}；isAllowUpload = {codeInterceptioLevel[stPackageData.code].isAllowUpload}；");
                    _output.Debug($"check codeInterceptioLevel:{stPackageData.code},isAllowUpload");
                    return false;
                }

            }

            // bCanInto is always true at this point and is passed on as bIsDeviceData.
            bool bCanInto = true;


            //综合设备测速处理
            if (Global.GlobalConfig.CurrentDeviceType == DeviceType.TransferDevice || Global.GlobalConfig.CurrentDeviceType == DeviceType.TransferLandingDevice2)
            {
                // Transfer devices classify the parcel in a fixed order: over-length, then zero
                // dimension, then overweight, then no weight, and the first match wins. For
                // example, with dwsMaxLength "120" and length 130, the result is Err_106 even if
                // the weight is 0. The abnormal record is uploaded in the background and
                // processing is not stopped.
                string unusualCode = string.Empty;
                string unusualMsg = string.Empty;
                double length = double.Parse(stPackageData.length);
                double width = double.Parse(stPackageData.width);
                double height = double.Parse(stPackageData.height);
                double lenwidth = double.Parse(dwsMaxLength);
                if (length > lenwidth || width > lenwidth || height > lenwidth)
                {
                    LogHelper.WriteLog("体积超长，当前长、宽、高为：" + stPackageData.length + ";" + stPackageData.width + ";" + stPackageData.height);
                    unusualCode = "Err_106";
                    unusualMsg = "体积超长";
                }
                else if (length == 0 || width == 0 || height == 0)
                {
                    unusualCode = "Err_105";
                    unusualMsg = "无体积";
                }
                else if (double.Parse(stPackageData.weight) > double.Parse(dwsMaxWeight))
                {
                    LogHelper.WeighWriteLog("超重，当前重量为：" + stPackageData.weight);
                    unusualCode = "Err_104";
                    unusualMsg = "超重";
                }
                else if (double.Parse(stPackageData.weight) <= 0)
                {
                    unusualCode = "Err_103";
                    unusualMsg = "无重量";
                }
                if (!string.IsNullOrEmpty(unusualCode))
                {
                    Task.Run(() => NewAbnormalMovingPartUpload(stPackageData.code, unusualMsg, this.GetRecvTypeValue(), stPackageData.weight, codeInterceptioLevel.ContainsKey(stPackageData.code) ? codeInterceptioLevel[stPackageData.code].RoutingLabel : null, GetCarSignNumValue()));
                }

            }

            _output.Debug("stPackageData weight:" + stPackageData.code + "," + stPackageData.weight);
            // weightValue is only used in the debug log below.
            double? weightValue = stPackageData.weight?.ToDouble();
            _output.Debug($"stPackageData weight:{stPackageData.code},{stPackageData.weight},{weightValue}");
            // CODE0002 marks a package (bag) code. bIsUpload reaches EnqueuePackageUpload as
            // bIsBagCode.
            if (stCarNumRet.Type == "CODE0002") //包裹类型
            {
                bIsUpload = true;
            }
            // On a back line with no required weight, dimensions and weight are zeroed after the
            // checks above. Those checks used the real values, but the upload carries zeros.
            if (Global.GlobalConfig.IsBackLine == "1" && Global.GlobalConfig.RequiredWeight == 0)
            {
                stPackageData.length = "0";
                stPackageData.width = "0";
                stPackageData.height = "0";
                stPackageData.weight = "0";
            }

            // Level 1 passes "1" as isWantedCode, which suppresses the success sound in
            // EnqueuePackageUpload. Level 3 and unrecorded codes pass "0".
            if (codeInterceptioLevel.ContainsKey(stPackageData.code))
            {
            if (codeInterceptioLevel[stPackageData.code]?.level == 1)//拦截件
            {
                EnqueuePackageUpload(stPackageData, bIsUpload, bCanInto, "1");
            }
            else
            {
                EnqueuePackageUpload(stPackageData, bIsUpload, bCanInto);
            }
            }
            else
            {
                EnqueuePackageUpload(stPackageData, bIsUpload, bCanInto);
            }


            // 转盘方向控制
            if (ToolsSystemConfig.GetConfig(null).ModeInfo.ModeAdd_Type == ModeAddType.RollMode
                && this.bIsRollInit)
            {
                // In roll mode, once the turntable is initialised, a level 0 code writes the
                // configured hex command to the roll serial port. A write failure is only logged
                // and the method still returns true.
                try
                {
                    if (codeInterceptioLevel.ContainsKey(stPackageData.code))
                    {
                    // 0为正常  否则反转
                    if (codeInterceptioLevel[stPackageData.code]?.level == 0)
                    {
                        string strCmd = ToolsSystemConfig.GetConfig(null).ModeInfo.RollCtlCmd;
                        byte[] data = new byte[strCmd.Length];
                        data = strToHexByte(strCmd);
                        spRoll.Write(data, 0, data.Length);
                    }
                }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("写入串口失败" + ex);
                }
            }
            return true;
        }
        /// <summary>
        /// Queues one parcel for the camera and for upload, publishes it to the list, and resets
        /// the form for the next scan. isWantedCode "1" marks an intercepted parcel.
        /// </summary>
        private void EnqueuePackageUpload(Package_Data stPackageData, bool bIsBagCode, bool bIsDeviceData = false, string isWantedCode = "0")
        {
            //格口效验处理
            if (IsNeedVoiceLayer())
            {
                // The shared flag is rewritten on every call so that it follows the current
                // voice-layer state.
                ToolsSystemConfig.IsNeedLayerSound = true;
            }
            else
            {
                ToolsSystemConfig.IsNeedLayerSound = false;
            }
            QueueGetOffEntity stUploadData = SetPackageQueueModel(stPackageData, bIsBagCode);

            //拍照服务
            CameraBLL.EnqueueFacade(new CameraPrintCodeEntity()
            {
                WayBillNo = stPackageData.code,
                OpCodeEnum = OpCodeEnum.OpCode171,
                UserName = m_stLoginReturn.employeeName,
                NextOrgCode = GetNextWebPointValue(),
                OptTime = GetDateTime(stUploadData.createTime).ToString("yyyy-MM-dd HH:mm:ss"),
                OpName = "下车"
            });
            #region 取出键盘直接录入的格口信息
            //从字典中取到键盘直接录的格口;
            //格口给默认值或者字段的真实值
            // 从字段中值去带的目的地
            //从字典中取出目的地
            string currentDaTouBi = "";
            string lattice_org_code = "";
            //格口所属网点编码
            string lattice_org_name = "";
            //格口所属网点名称
            string latticeThreeCode = "";
            //格口所属网点三段码
            string geKou = "";
            string destOrgCode = "";
            // Chute and destination come from the code's interception record. The current* fields
            // are also set, and currentGeKou is later written to Str9.
            if (codeInterceptioLevel.ContainsKey(stPackageData.code))
            {
                geKou = codeInterceptioLevel[stPackageData.code].ChuteCode;
                destOrgCode = codeInterceptioLevel[stPackageData.code].destOrgCode;
                currentGeKou = codeInterceptioLevel[stPackageData.code].ChuteCode;
                currentDestOrgCode = codeInterceptioLevel[stPackageData.code].destOrgCode;
                currentDaTouBi = codeInterceptioLevel[stPackageData.code].currentDaTouBi;
                lattice_org_code = codeInterceptioLevel[stPackageData.code].currentLatticeOrgCode;
                lattice_org_name = codeInterceptioLevel[stPackageData.code].currentLatticeOrgName;
                latticeThreeCode = codeInterceptioLevel[stPackageData.code].currentLatticeThreeCode;
                LogHelper.WriteLog("数组中存在，使用数组中的变量，传给监控网关", "");
            }
            else
            {
                // Without a record, every value is cleared, so the previous parcel's chute is
                // never carried over to this one.
                geKou = "";
                destOrgCode = "";
                currentGeKou = "";
                currentDestOrgCode = "";
                currentDaTouBi = "";
                lattice_org_code = "";
                lattice_org_name = "";
                latticeThreeCode = "";
                LogHelper.WriteLog("数组中不存在，传给监控网关的变量为空", "");
            }


            #endregion
            #region 新增判断称重交接 不需要数据上传
            //称重交接 不需要数据上传
            if (!Global.GlobalConfig.DwsSendWeight)
            {
                // Cross-belt devices build the request with CrossBeltDataUploadRequest and
                // protocolType "1"; the others use NewGetDataUploadRequest and "0". The result
                // returns through DataUploadCallBack. sourceOrgCode is always empty.
                ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity
                {
                    CallBack = new Action<ExpWayBillCheckCallBackEntity>(DataUploadCallBack),
                    Id = Guid.NewGuid().ToString(),
                    Request = GlobalCommonConfig.isCrossBelt ? CrossBeltDataUploadRequest(stUploadData, "NEW") : NewGetDataUploadRequest(stUploadData, bIsBagCode, bIsDeviceData),
                    WaybillNo = stUploadData.code,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    bIsPackageCode = bIsBagCode,
                    latticeNo = geKou,
                    destOrgCode = destOrgCode,
                    sourceOrgCode = "",
                    isWantedCode = isWantedCode,
                    OpCode = OpCodeEnum.OpCode171,
                    daTouBi = currentDaTouBi,
                    protocolType = GlobalCommonConfig.isCrossBelt ? "1" : "0",
                    latticeOrgCode = lattice_org_code,
                    latticeOrgName = lattice_org_name,
                    latticeThreeCode = latticeThreeCode
                });
            }
            #endregion
            if (Global.GlobalConfig.CurrentDeviceType == DeviceType.YNHYDevcie || IsNeedVoiceLayer())
            {
                // uploadCount grows only for YNHY devices or voice-layer operation.
                uploadCount++;
            }
            _output.Info("EnqueueFacade, " + stUploadData.code + ", , , ");
            // The R02T and R02Z prefixes are removed after the upload request has taken WaybillNo,
            // so only the listed entity loses them. For example, "R02T123" becomes "123". This is
            // why PublishInsertedPackage also looks up the prefixed keys.
            if (stUploadData.code.ToUpper().StartsWith("R02T") || stUploadData.code.ToUpper().StartsWith("R02Z"))
            {
                stUploadData.code = stUploadData.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }
            stUploadData.Str9 = currentGeKou;
            InsertDataToList(stUploadData);
            // The success sound plays when voice layering is off, or on a YNHY device with no
            // chute, and only for non-wanted parcels.
            if (!IsNeedVoiceLayer() || (Global.GlobalConfig.CurrentDeviceType == DeviceType.YNHYDevcie && this.currentGeKou == ""))
            {
                //因为报警提示后操作员点确定就说明是有效的，可以下车.所以这里 isWantedCode == "0"
                if (isWantedCode == "0")
                {
                    PlaySuccessSound();
                }
            }

            LogHelper.WriteLog("发送数据完成:" + stPackageData.code);

            if (!currentForm.RecvTypeLock)
            {
                // The receive type returns to normal after each parcel unless the form has locked
                // it.
                this.SetRecvTypeValue(NoramlRecvType);
            }
            ClearData();
        }

        /// <summary>
        /// Applies a camera/device state JSON to the device list. The first call also sets up the
        /// socket session.
        /// </summary>
        private void HandleCameraState(string strCameraState)
        {
            JavaScriptSerializer myJss = new JavaScriptSerializer();
            // The state is parsed with JavaScriptSerializer into Camera_State.
            Camera_State stCameraState = myJss.Deserialize<Camera_State>(strCameraState);

            // If _deviceItemsCore is null, deviceItems is null and deviceItems.ToArray() throws.
            List<DeviceItem> deviceItems = _deviceItemsCore?.RefreshState(stCameraState);
            _deviceItemsCore?.SetDeviceItems(deviceItems.ToArray());

            //初始化推单保存数据
            if (m_bFirstGet)
            {
                // m_bFirstGet is cleared, so the socket setup and login messages are sent once
                // only.
                if (HKSocket == null)
                {
                    HKSocket = MyTcpSocket.HKSocket.GetHKSocket();
                }
                this.m_bFirstGet = false;
                InitTaskWebSocket();
                // The short pauses space the socket setup and the successive messages.
                Thread.Sleep(200);
                //发送客户端类型，处理对应的业务
                HKSocket.SynSendDataCallBack(SendDataType.Logining_8, m_stLoginReturn.orgCode + "|" + m_stLoginReturn.orgName + "|" + "171" + "|" + "下车");
                HKSocket.SynSendDataCallBack(SendDataType.CurrentEquipmentType, JsonConvert.SerializeObject(new { name = "deviceType", value = Global.GlobalConfig.CurrentDeviceType }));
                Thread.Sleep(10);
                bool exist = false;
                if (Global.GlobalConfig.ClientConfigData != null)
                {
                    // The first "through" entry sets isThroughMode and sends its value as mode
                    // message 10. If there is no such entry, "0" is sent.
                    foreach (var item in Global.GlobalConfig.ClientConfigData)
                    {
                        if (item?.Key == "through")
                        {
                            exist = true;
                            isThroughMode = item.Value == "1";
                            HKSocket.SynSendDataCallBack(SendDataType.SendModeMessage_10, item.Value);
                            break;
                        }
                    }
                }
                if (!exist)
                {
                    HKSocket.SynSendDataCallBack(SendDataType.SendModeMessage_10, "0");
                }
            }
        }
        /// <summary>
        /// 播报格口（east）
        /// </summary>
        /// <param name="floor"></param>
        private void PlayFloorSound(string floor,bool bIsFloor = false)
        {
            // Only floor is passed on to the voice helper.
            common.VoiceLayerHelper.PlaySoundFloor(floor);
        }

        /// <summary>
        /// 调用监控页面写入客户端列表（east）
        /// </summary>
        /// <param name="package_DataByQueue"></param>
        private void PublishInsertedPackage(QueueGetOffEntity package_DataByQueue)
        {
            // Prepares an inserted entity for display, records it in DataHistory and broadcasts it
            // to web socket clients. Null entities are ignored.
            if (package_DataByQueue == null) return;
            // "-" marks a missing dimension, and in that case the size rule is skipped. Small
            // parcels are zeroed. For example, 30, 30 and 25 (sum 85, each under 40) become
            // "0.00", while 30, 30 and 35 (sum 95) are kept.
            if (package_DataByQueue?.length != "-")
            {
                if (package_DataByQueue?.width != "-")
                {
                    if (package_DataByQueue?.height != "-")
                    {
                        //过小件 打印到标签上任然是0 标签上不进行任何处理
                        double length = double.Parse(package_DataByQueue.length);
                        double width = double.Parse(package_DataByQueue.width);
                        double height = double.Parse(package_DataByQueue.height);
                        if (length + width + height < 90 && length < 40 && width < 40 && height < 40)
                        {
                            package_DataByQueue.length = "0.00";
                            package_DataByQueue.height = "0.00";
                            package_DataByQueue.width = "0.00";
                        }
                    }
                }
            }
            // Package entities always show zero dimensions, whatever was measured.
            if (package_DataByQueue.IsPackage)
            {
                package_DataByQueue.length = "0.00";
                package_DataByQueue.height = "0.00";
                package_DataByQueue.width = "0.00";
            }

            // && binds tighter than ||, so there are three alternatives: the code itself, or
            // "R02T" or "R02Z" plus the code, with a level 0 record. The prefixed keys cover codes
            // whose prefix was stripped earlier. The weight must convert to double.
            if (codeInterceptioLevel.ContainsKey(package_DataByQueue.code) && codeInterceptioLevel[package_DataByQueue.code]?.level == 0 || (codeInterceptioLevel.ContainsKey("R02T" + package_DataByQueue.code) && codeInterceptioLevel["R02T" + package_DataByQueue.code]?.level == 0) || (codeInterceptioLevel.ContainsKey("R02Z" + package_DataByQueue.code) && codeInterceptioLevel["R02Z" + package_DataByQueue.code]?.level == 0))
            {
                PassOrder?.Invoke(package_DataByQueue.code, Convert.ToDouble(package_DataByQueue.weight));
            }


            // Index2 continues from the highest value kept. For example, with indices 1 to 10
            // held, the new entry gets 11 and goes to the front, and the trim below drops the
            // oldest.
            if (DataHistory.Any())
                package_DataByQueue.Index2 = DataHistory.Max(f => f.Index2) + 1;
            else
                package_DataByQueue.Index2 = 1;

            DataHistory.Insert(0, package_DataByQueue);


            // At most ten records are kept, newest first.
            while (DataHistory.Count > 10)
            {
                DataHistory.RemoveAt(DataHistory.Count - 1);
            }
            LogHelper.WriteLog("start InsertDataToListFun.ExecuteAsync:"+ package_DataByQueue.code);
            var bag = new SummaryCloseAction();
            #region 兼容不同分拨流水大屏交互
            // Transfer devices send the entity's own weight. Other devices send the itemWeights
            // entry for the code, or 0 when none exists, and use the timestamp format only when
            // not in six-scan mode.
            if (Global.GlobalConfig.CurrentDeviceType == DeviceType.TransferDevice || Global.GlobalConfig.CurrentDeviceType == DeviceType.TransferLandingDevice2)
            {
                //把解析数据发送给客户端
                String _strCallBack = "";
                if (!isSixScanMode)
                {
                    _strCallBack = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                     {
                        "dto", package_DataByQueue
                    },{ "weight",package_DataByQueue.weight},{ "state",1}
                 });
                }
                else
                {
                    //归集验证数据
                    if (codeInterceptioLevel.ContainsKey(package_DataByQueue.code))
                    {
                        _strCallBack = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>()
                    {
                         {
                            "dto", package_DataByQueue
                        },{ "weight",package_DataByQueue.weight},{ "state",1},{ "latticeThreeCode", codeInterceptioLevel[package_DataByQueue.code].currentLatticeThreeCode}
                     });
                    }
                    else
                    {
                        _strCallBack = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>()
                    {
                         {
                            "dto", package_DataByQueue
                        },{ "weight",package_DataByQueue.weight},{ "state",1},{ "latticeThreeCode","" }
                     });
                    }
                }
                WebSocketAction _setCarSignNum = new WebSocketAction()
                {
                    ActionName = "InsertDataToListFun",
                    Parameter = _strCallBack
                };
                // The message is sent to every session on the "/" service.
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(_setCarSignNum));
            }
            else
            {
                ItemWeight iwight = itemWeights.FirstOrDefault(f => f.Key == package_DataByQueue.code);
                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter() { DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss" };
                //区分大屏下传模式
                String _strCallBack = "";
                if (!isSixScanMode)
                {
                    _strCallBack = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                     {
                        "dto", package_DataByQueue
                    },{ "weight",(iwight?.Weight).GetValueOrDefault()},{ "state",1}
                 }, Formatting.None, timeConverter);
                }
                //归集验证数据
                else if (codeInterceptioLevel.ContainsKey(package_DataByQueue.code))
                {
                    _strCallBack = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                     {
                        "dto", package_DataByQueue
                    },{ "weight",package_DataByQueue.weight},{ "state",1},{ "latticeThreeCode", codeInterceptioLevel[package_DataByQueue.code].currentLatticeThreeCode}
                 });
                }
                else
                {
                    _strCallBack = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                     {
                        "dto", package_DataByQueue
                    },{ "weight",package_DataByQueue.weight},{ "state",1},{ "latticeThreeCode","" }
                 });
                }
                WebSocketAction _setCarSignNum = new WebSocketAction()
                {
                    ActionName = "InsertDataToListFun",
                    Parameter = _strCallBack
                };
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(_setCarSignNum));
            }
            #endregion
            // Stamped after the broadcast. ProcessPackageCode compares it with the clock to refuse
            // remote car sign changes within 20 seconds.
            lastExecuteTime = DateTime.Now;
        }
    }
}
