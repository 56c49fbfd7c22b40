/*
 * Handles one entry from the get-off scan box and a few WinForms handlers for the tooltip label,
 * numeric text boxes and the roll serial port. ScanArea_KeyPress first rejects empty input and
 * anything that is not purely letters and digits. Codes of ten or more characters are classified
 * by CheckCodesAndType: cart tag types become the current cart sign number, and other codes go
 * through supplementary-code handling, weighing, the wanted-parcel check and finally
 * FacadeEnqueue, optionally followed by a command on spRoll. Shorter codes are checked with
 * CheckCode and may set the next web point. The flag m_bNeedSuppleCode and the dictionaries
 * codeInterceptioLevel and _interceptorList are shared between steps of one scan, and spRoll is
 * written only while bIsRollInit is true.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

using BizEntity;
using NORRAREL.Automation.AcceptData;
using HttpTransport;
using MyTcpSocket;
using System.Threading.Tasks;
using Global;
using NORRAREL.Automation.Model.BusinessModel;
using common;
using NORRAREL.Automation.Business;
using System.Text.RegularExpressions;
using System.Media;
using CefSharp;
using LannoZo;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using CommonUserControl.CommonHelper;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using CloneExtensions;
using System.Dynamic;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// 扫描界面的输入框内容录入事件
        /// </summary>
        public void ScanArea_KeyPress(string scanAreaContent, bool nextWebPointLock, string nextOrgCode)
        {
            // Stays empty unless the weighing step fills it; when empty, the overweight check on
            // it is skipped and the package is queued with weight "0.0".
            string weight = "";
         
            // Empty input plays the warning sound and returns before the try block, so the finally
            // that disables the save button does not run for it.
            if ("".Equals(scanAreaContent))
            {
               
                // Any failure while loading or playing the warning sound is caught here, and a
                // different message that mentions the missing sound is shown instead.
                try
                {
                    soundPlayer.SoundLocation = strWarnVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();

                    SetErrorMsg("输入为空");
                    return;

                }
                catch (Exception)
                {
                    SetErrorMsg("输入为空,警告提示音不存在");
                    return;
                }

            }


            //检验下车窗口字符存不存在中文字符
            bool isMath = Regex.Match(scanAreaContent, "^[A-Za-z0-9]+$").Success;
            // The pattern above needs at least one character, and every character must be an ASCII
            // letter or digit: "AB12" passes, while "AB-12" or text containing Chinese characters
            // fails.
            if (!isMath)
            {

                NorrarelControl.MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false);

                // Focus and select the scan box so the operator can rescan over the rejected text;
                // this return also happens before the try block.
                this.SetScanAreaFocus?.ExecuteAsync();
                this.SelectScanArea?.ExecuteAsync();
                return;
            }
            try
            {
               
                // Set to false only when CheckCode fails, which keeps the failed text in the scan
                // box; any path that reaches the end of the try block with it still true clears
                // the box.
                bool FrmIsClose = true ;
                // Length decides the route: a 10-character code goes to CheckCodesAndType, while a
                // 9-character code goes to the CheckCode branch below.
                if (scanAreaContent.Length >= 10)
                {
                    // The single scanned code is sent together with the current cart sign number;
                    // a ResultCode of "200" means the code was accepted, and checkResult.Type
                    // selects the handling.
                    CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(new List<string>() { scanAreaContent }.ToArray(), "171",GetCarSignNumValue(), false);

                    // Keeps the value that was actually scanned when a CODE0018 scan is replaced
                    // by its cart code, so SetCarSignNumberValue receives both values.
                    string oldcarNo = "";
                    if (checkResult.ResultCode == "200")
                    {
                        // Set for CODE0018 so that, after the lookup, the scan takes the same cart
                        // tag path as CODE0004.
                        bool madecar = false;
                        if (checkResult.Type == "CODE0018")
                        {   
                            ///2022-01-12 高优先级：如果已勾选自动生成车签功能，那么就不允许手动扫描车签号
                            if (GetAutoCreateCarCodeState())
                            {
                                // This check runs before the lookup, so while automatic cart code
                                // creation is on, a CODE0018 scan is always refused.
                                SetErrorMsg("已勾选自动生成车签功能，无法进行手动录入");
                                return;
                            }
                            
                            // From here on, scanAreaContent may hold the looked-up cart code
                            // instead of the scanned text.
                            madecar = true;
                            
                            //查询扫描的车签对应的台车号
                            string Carcode = DoWithCarInfoCode(scanAreaContent);
                            // An empty lookup result stops the scan; the operator is asked to
                            // rescan or to scan the cart sign barcode itself.
                            if (string.IsNullOrEmpty(Carcode))
                            {
                                //如果没查到，不允许输入车签id
                                NorrarelControl.MessageFrm.NoticeFrmShow("  未查询到车签号，请重扫或直接扫描车\r\n签号条码！", "", "", false);
                                SelectScanArea?.ExecuteAsync();
                                return;
                            }
                            else
                            {
                                //查到则把台车号用于后续处理逻辑
                                oldcarNo = scanAreaContent;
                                // Later steps (the CQ checks, the status query and
                                // SetCarSignNumberValue) work on the looked-up code.
                                scanAreaContent = Carcode;
                            }

                        }
                        // Cart tag path: it sets the current cart sign number instead of queuing a
                        // parcel.
                        if (checkResult.Type == "CODE0004" || madecar)
                        {
                            // Both conditions must hold: "CQ" followed by 18 more characters is
                            // rejected, while a 19-character CQ code passes this check.
                            if (scanAreaContent.StartsWith("CQ") && scanAreaContent.Length==20)
                            {
                                SetErrorMsg("系统生成的车签，不允许人工录入");
                                SelectScanArea?.ExecuteAsync();
                                PlayFailSound();
                                return;
                            }

                            // A locked cart code cannot be replaced; the lock prompt is shown and
                            // the fail sound plays.
                            if (GetIsCarcodeLockedValue())
                            {
                                SetCarCodeLockPromot?.ExecuteAsync();
                                PlayFailSound();
                                return;
                            }
                            //下车时如果是车签，去检验车签状态：0在场、1离场、2库存、3暂存中转、4卸车中
                            //卸车中则不允许重复扫描车签下车
                            if (scanAreaContent.StartsWith("CQ"))
                            {

                                // Only CQ-prefixed codes are queried. A status other than "1"
                                // shows the server's resMsg and stops, without a fail sound and
                                // without clearing the box.
                                HttpFacade http = new HttpFacade();
                                JObject resultObj = http.CarContainerStatus(scanAreaContent,
                                Global.GlobalConfig.LocalMac, Global.GlobalConfig.CurrentDeviceType.ToString());

                                if (resultObj.Value<string>("status") != "1")
                                {
                                    SetErrorMsg(resultObj.Value<string>("resMsg"));
                                    return;
                                }
                            }
                            // The cart sign is set on the UI thread before the background work
                            // starts, so PlaySuccessSound follows without waiting for the task.
                            SetCarSignNumberValue(scanAreaContent, true, oldcarNo);
                            // The background task creates the cart code master record (skipped
                            // when isCrossBelt is set), loads cart info and then pushes the unload
                            // count to SetNumberInCar; its exceptions are not caught by the
                            // surrounding try.
                            Task.Run(() =>
                            {
                                if(!GlobalCommonConfig.isCrossBelt)
                                CreateCarCodeMasterRecord(scanAreaContent);
                                GetCarNumInfoByCQ(scanAreaContent);
                                //获取UN件数
                                string currentCount = GetUnLoadNumber(scanAreaContent);
                                SetNumberInCar?.ExecuteAsync(currentCount);
                            });
                            PlaySuccessSound();
                        }
                        else
                        {
                            // Non-cart codes are first matched against bigbagRegex; on a match,
                            // capture group 2 is appended to checkResult.Info as "Info|group2" for
                            // label printing and stored in Str10.
                            Match bigbagMatch = bigbagRegex.Match(scanAreaContent);
                            if (bigbagMatch.Success)
                            {
                                
                                //当前只有公布链这里在使用
                                HKSocket.SynSendDataCallBack(SendDataType.BigbagLablePrint, checkResult.Info + "|" + bigbagMatch.Groups[2].Value);

                                QueueGetOffEntity data = GetUnUpEntity(checkResult.Info);
                                data.Str10 = bigbagMatch.Groups[2].Value;

                                // The big-bag entity is inserted into the list, and unless a
                                // supplementary code is pending, processing still continues to
                                // CheckMainData.
                                InsertDataToList(data);

                                // While a supplementary code is pending, a big-bag scan is
                                // forwarded to the track camera and clears the flag, and nothing
                                // further happens.
                                if (m_bNeedSuppleCode)
                                {
                                    HKSocket.SynSendDataCallBack(SendDataType.CameraToTrack, scanAreaContent);
                                    m_bNeedSuppleCode = false;
                                    return;
                                }
                            }
                            // A false result from CheckMainData stops the scan without clearing
                            // the box.
                            if (!CheckMainData())
                            {
                                return;
                            }
                            //试用型客户端跳过车签校验
                            var IsTryUs = false;
                            // CODE0002 is passed as the trial flag, which skips the cart tag check
                            // in HandleScannedCode. A true return means that call has fully handled
                            // the scan.
                            if (checkResult.Type == "CODE0002")
                            {
                                // IsTryUs is true only for CODE0002, and it is passed on to
                                // HandleScannedCode.
                                IsTryUs = true;
                            }
                            if (HandleScannedCode(scanAreaContent, IsTryUs))
                            {
                                return;
                            }
                            //进行补码操作
                            #region 补码操作
                            try
                            {
                                //进行补码操作
                                if (m_bNeedSuppleCode)
                                {
                                    //区分流水线和补漏扫描
                                    common.LogHelper.WriteLog("【下车】补码", "");
                                    // Supplementary-code path: the code is checked with an empty
                                    // weight, the pending flag is cleared and an exception record
                                    // is queued; the parcel is not sent to FacadeEnqueue.
                                    SetCodeCheckNew(new BizEntity.CodeCheck_Data()
                                    {
                                        code = scanAreaContent
                                    }, "", false, true);
                                    m_bNeedSuppleCode = false;
                                    SetScanAreaText?.ExecuteAsync("");

                                    common.QueueHelp<ExceptionEntity> myQueueException = ExceptionBLL.QueueException;
                                    // bussinessType is 1 when InOutFlag is empty, otherwise its
                                    // integer value (for "2", it is 2). optTime subtracts a fixed
                                    // tick offset from the UTC ticks and divides by
                                    // TicksPerMillisecond, giving a millisecond count.
                                    ExceptionEntity exceptionEntity = new ExceptionEntity()
                                    {
                                        OpCodeEnum = OpCodeEnum.ReadInBarCode_1,
                                        bussinessType = string.IsNullOrEmpty(GlobalConfig.InOutFlag) ? 1 : int.Parse(GlobalConfig.InOutFlag),
                                        devType =GlobalConfig.CurrentDeviceType.ToString(),
                                        waybillNo = scanAreaContent,
                                        unusualCode = isMuchCode ? "Err_102" : "Err_101",
                                        unusualMsg = "需要补码",
                                        cqNumber = GetCarSignNumValue(),
                                        optTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / TimeSpan.TicksPerMillisecond,
                                        opCode = (int)OpCodeEnum.ReadInBarCode_1,
                                        Extend2 = currentDestOrgCode
                                    };
                                    // The entry is queued on ExceptionBLL.QueueException, and the
                                    // return skips weighing, the wanted check and queuing.
                                    myQueueException.Enqueue(exceptionEntity);
                                    return;
                                }
                                // Scan systems 1 and 4 may weigh the parcel and validate it before
                                // queuing; the else-if below handles the remaining cases.
                                if (m_iScanSystem == 1 || m_iScanSystem == 4)
                                {
                                    // Publishes the current code globally before weighing, so
                                    // other code can read the code being processed.
                                    common.GlobalCommonConfig.currentCode = scanAreaContent;
                                    if (this.GetIsNeedWeightValue())
                                    {
                                        if (GlobalConfig.WeighConfig.On)
                                        {
                                            // When JudgeWeightLegal rejects the reading, the scan
                                            // stops and weight stays unset.
                                            double weightValue=GetWeight(scanAreaContent, true);

                                            if(!JudgeWeightLegal(weightValue))
                                                return;
                                                                                
                                            // Weight is kept as text; it is parsed again for the
                                            // limit check and copied into Package_Data.
                                            weight = weightValue + string.Empty;
                                            common.LogHelper.WriteLog($"下车重量：{scanAreaContent}-{weight.ToString()}","");
                                        }
                                        else
                                        {
                                            // When weighing is needed but no scale is configured,
                                            // the code is sent to the track camera instead and
                                            // this scan ends.
                                            HKSocket.SynSendDataCallBack(SendDataType.CameraToTrack, scanAreaContent);
                                            SetScanAreaText?.ExecuteAsync("");
                                            return;

                                        }
                                    }
                                    // The weighed value and the typed InputWeight are compared
                                    // separately against crossMaxWeight. For example, with a limit
                                    // of 30, a weight of "31.2" is refused. A value that cannot be
                                    // parsed throws, and the inner catch logs it.
                                    if(currentForm.CkOverWeightPromot)
                                    {
                                        //称入重量超过上限禁止下车
                                        if (!string.IsNullOrEmpty(weight) &&
                                        double.Parse(weight) > crossMaxWeight)
                                        {
                                            PlayFailSound();
                                            NorrarelControl.MessageFrm.NoticeFrmShow($"称入重量超过{crossMaxWeight}KG无法下车", "", "", false);
                                            return;
                                        }
                                        //输入重量超过上限禁止下车
                                        if (!string.IsNullOrEmpty(currentForm.PackageSize.InputWeight) &&
                                               double.Parse(currentForm.PackageSize.InputWeight) > crossMaxWeight)
                                        {
                                            PlayFailSound();
                                            NorrarelControl.MessageFrm.NoticeFrmShow($"输入重量超过{crossMaxWeight}KG无法下车", "", "", false);
                                            return;
                                        }
                                    }
                                    
                                    // SetCodeCheckNew runs only in Server mode with nCurrentMode 1
                                    // or 2, or when IsNeedVoiceLayer is true; short-circuiting
                                    // skips it otherwise, and a false result stops the scan.
                                    if (((common.ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == ModeType.Server
                                        && (nCurrentMode == 1 || nCurrentMode == 2))
                                        || IsNeedVoiceLayer())
                                        && !SetCodeCheckNew(new BizEntity.CodeCheck_Data()
                                        {
                                            code = scanAreaContent
                                        }, weight, false, true))
                                    {
                                        return;
                                    }
                                }
                                else if(GlobalConfig.InOutFlag == "2"
                                    && (GlobalConfig.CurrentDeviceType == (int)DevType.Far|| GlobalConfig.CurrentDeviceType == (int)DevType.Backdoor
                                    || GlobalConfig.CurrentDeviceType == (int)DevType.ZZ))
                                {
                                    // When InOutFlag is "2" on Far, Backdoor or ZZ devices and the
                                    // scan system is neither 1 nor 4, the code is only reselected
                                    // and never queued.
                                    SelectScanArea?.ExecuteAsync();
                                    return;

                                }

                                //获取集包模式（0票包模式、1简易集包、2区域分拣的简易集包）
                                if ((nCurrentMode == 0 || nCurrentMode == 4))//票包模式进行通缉件的检验
                                {
                                    //只有票码模式下才进行拦截校验
                                    //拦截后回告给系统
                                    SaveCodeToDictionary(scanAreaContent);
                                  
                                    // The wanted-parcel check runs only in modes 0 and 4. The code
                                    // is saved to the dictionary first, and the server is then
                                    // asked with optFlag "1".
                                    var checkWantedResponse = new HttpTransport.HttpFacade().NewestCheckWanted(new CheckWantedRequest()
                                    {
                                        waybillNo = scanAreaContent,
                                        optFlag = "1",
                                        inOutFlag = GlobalConfig.InOutFlag,
                                    }, true);
                                    if (checkWantedResponse != null)
                                    {
                                        // A respcode that begins with "-" (for example "-3")
                                        // counts as an interception; an empty or null respcode is
                                        // treated as a pass.
                                        if (!string.IsNullOrEmpty(checkWantedResponse?.respcode) && 
                                            checkWantedResponse.respcode.Substring(0, 1) == "-")
                                        {
                                            var isInterceptionCode = false;
                                            // InterceptorCode is a comma-separated list, and
                                            // respcode must match one entry exactly. Listed codes
                                            // mark a head interception; codes that only have a
                                            // voice entry just get their own sound.
                                            if (InterceptorCode.Split(',').Contains(checkWantedResponse.respcode))
                                            {
                                                isInterceptionCode = true;
                                                PlayWantedSound(checkWantedResponse.respcode);
                                            }
                                            else if (interceptVoiceDict.ContainsKey(checkWantedResponse.respcode))
                                            { 
                                                PlayWantedSound(checkWantedResponse.respcode);
                                            }
                                            else
                                            {
                                                PlayFailSound();
                                            }
                                            // The level is updated only if the code already has an
                                            // entry: 1 for listed interception codes, 3 otherwise.
                                            // Level 1 later sets interceptionCode to "1", and only
                                            // level 0 triggers the roll command.
                                            if (codeInterceptioLevel.ContainsKey(scanAreaContent))
                                            {
                                                if (isInterceptionCode)
                                                {
                                                    codeInterceptioLevel[scanAreaContent].level = 1;//头部拦截
                                                }
                                                else
                                                {
                                                    codeInterceptioLevel[scanAreaContent].level = 3;//尾部异常
                                                }
                                                codeInterceptioLevel[scanAreaContent].serverTime = checkWantedResponse?.data?.currentTime;
                                            }

                                            //上位系统返回的异常码有对应提示时使用该提示
                                            if (common.CommonHelper.exceptionPromotCode.ContainsKey(checkWantedResponse?.respcode)
                                                && GlobalConfig.CurrentDeviceType != (int)DevType.Ground
                                                && GlobalConfig.CurrentDeviceType != (int)DevType.ZZ)
                                            {
                                                // Devices other than Ground and ZZ show the mapped
                                                // prompt for the respcode with the code appended;
                                                // Ground and ZZ always use FormatErrorMessage.
                                                SetErrorMsg(common.CommonHelper.exceptionPromotCode[checkWantedResponse?.respcode] + scanAreaContent);
                                            }
                                            else 
                                            {
                                                SetErrorMsg(FormatErrorMessage(checkWantedResponse, scanAreaContent));
                                            }

                                            // The indexer overwrites any earlier message for a
                                            // rescanned code instead of throwing on a duplicate
                                            // key.
                                            _interceptorList[scanAreaContent] = checkWantedResponse.respMessage;

                                            //拦截结果要求上传异常时，上传上位系统
                                            if (checkWantedResponse?.data.uploadErrorFlag == "1")
                                            {
                                                //上位系统拦截的通缉件消息发送
                                                Task.Run(() =>
                                                {
                                                    // The abnormal upload runs in the background, so the
                                                    // scan continues or returns without waiting for it.
                                                    NewAbnormalMovingPartUpload(scanAreaContent,
                                                    checkWantedResponse.respMessage,
                                                       GetRecvTypeValue(), null, checkWantedResponse?.respcode, GetCarSignNumValue());
                                                });
                                                
                                            }

                                            // Only uploadOptFlag "1" lets an intercepted parcel
                                            // continue to be queued; any other value ends the scan
                                            // here.
                                            if (checkWantedResponse?.data.uploadOptFlag != "1")
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }
                                // From five counted failures on, every scan is blocked with a
                                // restart notice and a voice command sent through HKSocket.
                                if (nDebusOnlyFailCount >= 5)
                                {
                                    NorrarelControl.MessageFrm.NoticeFrmShow("下车数据异常，请重启软件或联系现场IT !", "", "", false);
                                    HKSocket.SynSendDataCallBack(SendDataType.PlayVoice, "1");
                                    return;
                                }

                                // The packet code is shown and the scan box is refocused before
                                // queuing, so the next scan can start while this one finishes.
                                SetPacketCodeValue(scanAreaContent);

                                SetScanAreaFocus?.ExecuteAsync();
                                SelectScanArea?.ExecuteAsync();

                                bool beCQ = false;

                                //如果是大包，进行特殊处理
                                if (checkResult.Type == "CODE0002")
                                {
                                    // CODE0002 scans are queued as cart tag scans (IsCQ true),
                                    // unless their Info matches the big-bag pattern.
                                    beCQ = true;
                                    Match infoBigbagMatch = bigbagRegex.Match(checkResult.Info);
                                    if (infoBigbagMatch.Success)
                                    {
                                        //当前只有公布链这里在使用
                                        HKSocket.SynSendDataCallBack(SendDataType.BigbagLablePrint, checkResult.Info + "|" + infoBigbagMatch.Groups[2].Value);

                                        QueueGetOffEntity data = GetUnUpEntity(checkResult.Info);
                                        data.Str10 = infoBigbagMatch.Groups[2].Value;
                                        InsertDataToList(data);
                                        // A big-bag CODE0002 scan is printed and inserted
                                        // directly, so it never reaches FacadeEnqueue, the roll
                                        // command or the box clearing below.
                                        return;
                                    }
                                }

                                // Package dimensions come from the current form, which must be
                                // available before anything is queued.
                                OnCodeGetReqVo formInput = currentForm;

                                if (formInput == null)
                                {
                                    NorrarelControl.MessageFrm.NoticeFrmShow("无法获取页面数据", "", "", false);
                                    return;
                                }

                                //简易集包台后门需求
                                if(GlobalConfig.CurrentDeviceType == (int)DevType.Backdoor && !SetCodeCheckNew(new CodeCheck_Data()
                                {
                                    code = scanAreaContent
                                },"",false,false))
                                {
                                    // On Backdoor devices, SetCodeCheckNew is called with its last
                                    // flag false, and a false result stops the scan before
                                    // queuing.
                                    return;
                                }

                                // When IsBackLine is "1" and RequiredWeight is 0, the form's
                                // dimensions are zeroed before being copied into the package.
                                if (GlobalConfig.IsBackLine == "1" && GlobalConfig.RequiredWeight == 0)
                                {
                                    formInput.PackageSize.Height = "0";
                                    formInput.PackageSize.Length = "0";
                                    formInput.PackageSize.Width = "0";
                                }

                                // Dimensions are copied as text; mac and DataType are sent empty.
                                Package_Data package = new Package_Data()
                                {
                                    code = scanAreaContent,
                                    height = formInput.PackageSize.Height + string.Empty,
                                    length = formInput.PackageSize.Length + string.Empty,
                                    mac = "",
                                    weight = string.IsNullOrEmpty(weight) ? "0.0" : weight,
                                    width = formInput.PackageSize.Width + string.Empty,
                                    DataType = ""
                                };

                                bool IsCQ = beCQ;
                                bool CancelWeight = false;
                                // "1" only when the wanted check recorded a head interception
                                // (level 1) for this code; all other cases send "0".
                                string interceptionCode = "0";
                                if (codeInterceptioLevel.ContainsKey(scanAreaContent)
                                    && codeInterceptioLevel[scanAreaContent]?.level == 1)
                                {
                                    interceptionCode = "1";
                                }
                                // The package is queued together with the CQ flag, CancelWeight
                                // false and the interception code.
                                FacadeEnqueue(package, IsCQ, CancelWeight, interceptionCode);

                                // In Roll mode with the port open, only codes whose level is 0
                                // send RollCtlCmd as bytes made by strToHexByte; codes without an
                                // entry or with level 1 or 3 send nothing.
                                if (common.ToolsSystemConfig.GetConfig().ModeInfo.ModeAdd_Type == ModeAddType.Roll && bIsRollInit)
                                {
                                    try
                                    {
                                        if (codeInterceptioLevel.ContainsKey(scanAreaContent)
                                            && codeInterceptioLevel[scanAreaContent]?.level == 0)
                                        {
                                            string strCmd = common.ToolsSystemConfig.GetConfig().ModeInfo.RollCtlCmd;
                                            byte[] buff = new byte[strCmd.Length];
                                            ////单字节字符串转字节（正确）
                                            buff = strToHexByte(strCmd);
                                            spRoll.Write(buff, 0, buff.Length);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A serial write failure is logged only, and the scan
                                        // still finishes normally.
                                        common.LogHelper.WriteLog("写入串口失败" + ex, ""); 
                                    }
                                   
                                }

                                SetScanAreaText?.ExecuteAsync("");
                                ResetLengthWidthHight();
                                // Returning here skips the FrmIsClose block, so the clearing and
                                // reset above are the only ones for a queued parcel.
                                return;
                               
                            }
                            catch (Exception exc)
                            {
                                // Exceptions from the parcel path are logged, and execution falls
                                // through to the FrmIsClose block, which clears the scan box.
                                common.LogHelper.WriteLog("******" + exc , "");
                            }
                            #endregion
                        }



                    }
                    else
                    {
                        // Any ResultCode other than "200" is logged with its type, the server's
                        // Info is shown, and the scan box stays selected for a rescan.
                        common.LogHelper.WriteLog("输入条码非法，条码：" + scanAreaContent + "返回条码类型为：" + checkResult.Type.ToString(), "");

                        SetErrorMsg(checkResult.Info);
                        SelectScanArea?.ExecuteAsync();
                        // Every rejection except ResultCode "407" is also uploaded as an abnormal
                        // moving part, tagged with the current cart sign.
                        if (checkResult.ResultCode != "407")
                        {
                            NewAbnormalMovingPartUpload(scanAreaContent,
                                                            checkResult.Info,
                                                               GetRecvTypeValue(), null, null, GetCarSignNumValue());
                        }
                        //报错提示音
                        PlayFailSound();

                        return;
                    }
                }
                else
                {
                    // Codes shorter than ten characters are checked with CheckCode; the response
                    // body is filled into data through the ref parameter.
                    HttpTransport.Code_Check_Input input = new HttpTransport.Code_Check_Input();
                    HttpTransport.Code_Check_Return_Data data= new HttpTransport.Code_Check_Return_Data();
                    input.devMac = this.m_strMac;
                    input.devType = "0";
                    input.body.queryValue = scanAreaContent;
                    input.body.queryType = "0";
                    input.body.viewType = "1";
                    input.body.extend1 = "";
                    input.body.extend2 = "";
                    input.body.extend3 = "";
                    // The response message is shown before the result is checked, so a successful
                    // check also displays whatever respMessage returned.
                    string result = myHttpTransport.CheckCode(input, ref data);
                    SetErrorMsg(data.respMessage);
                    if (result != "OK")
                    {
                        try
                        {
                            // The wanted sound is chosen only when the message is exactly that
                            // text; every other failure uses the operation-fail sound.
                            if (data.respMessage == "此件为通缉件")
                            {
                                this.soundPlayer.SoundLocation = this.strWantedPackVoice;
                            }
                            else
                            {
                                this.soundPlayer.SoundLocation = this.strOperFailVoice;
                            }

                            this.soundPlayer.Load();
                            this.soundPlayer.Play();

                        }
                        catch (Exception)
                        {
                            SetErrorMsg("失败提示音不存在");
                        }
                        // On failure the scanned text is left in the box and the dimensions are
                        // not reset.
                        FrmIsClose = false;

                        // An empty or null message on failure is reported and logged as the server
                        // being offline.
                        if (data.respMessage == "" || data.respMessage == null)
                        {
                            SetErrorMsg("服务器掉线");
                            common.LogHelper.WriteLog("【下车】服务器掉线","");
                        }
                        else
                        {
                            SetErrorMsg(data.respMessage);
                        }
                    }
                    else if (data.data.queryNoType == "CODE0010" && GetIsAutoGetNextOrgCode())
                    {
                        //如果指定下一站点没锁定、则自动更改下站
                        if (!nextWebPointLock)
                        {
                            // With the lock off, a CODE0010 result replaces the next web point
                            // code and name; with the lock on, only the success sound plays.
                            SetNextWebPointValue(data.data.queryNo);
                            SetNextWebPointNameValue(data.data.nextOrgCodeName);                     
                        }
                        try
                        {

                            this.soundPlayer.SoundLocation = this.strOperSuccessVoice;
                            this.soundPlayer.Load();
                            this.soundPlayer.Play();
                        }
                        catch (Exception )
                        {
                            SetErrorMsg("成功提示音不存在");
                        }
                    }
                }
                // Reached after the cart tag path, after a logged parcel-path exception, and after
                // a CheckCode result that did not fail.
                if (FrmIsClose)
                {
                    ClearScanArea();
                 
                    //是否复位长宽高
                    ResetLengthWidthHight();
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught by the inner handlers ends here and is logged with the
                // crash text.
                common.LogHelper.WriteLog("ScanForOutbound_Getoff tbx_scanArea_KeyPress crash!"+ex, "");
            }
            finally
            {
                // Runs for every exit from the try block, including its early returns, so the save
                // button is disabled after every scan except empty or illegal input.
                SetBtnSaveEnableValue(false);
            }
        }



        [Aspect.LogAspect("设置车号标签悬停提示", "label_scanReturnError_MouseHover")]
        private void label_scanReturnError_MouseHover(object sender, EventArgs e)
        {
            // The hover tooltip repeats the label's current text, so long error messages can be
            // read in full.
            Label lab = (Label)sender;
            StatusToolTip.SetToolTip(lab, lab.Text);

        }

        [Aspect.LogAspect("设置车号标签悬停失去后提示被影藏", "label_scanReturnError_MouseLeave")]
        private void label_scanReturnError_MouseLeave(object sender, EventArgs e)
        {
            // Clearing ShowAlways lets the tooltip hide once the pointer leaves the label.
            StatusToolTip.ShowAlways = false;
        }

        

        /// <summary>
        /// 点击下一目的地锁定复选框执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Aspect.MethodLogAspect()]
        private void checkBox_nextWebPointLock_Click(object sender, EventArgs e)
        {

        }

        #region 关闭
        /// <summary>
        /// 关闭窗口释放资源
        /// </summary>
        [Aspect.MethodLogAspect()]
        public void CloseCom()
        {
            // The port is closed only if it was opened, and clearing the flag stops the Roll
            // branch from writing to the closed port.
            if (bIsRollInit)
            {
                spRoll.Close();
                bIsRollInit = false;
            }
        }

        #endregion


        [Aspect.MethodLogAspect()]
        private void NumberTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {

            // Digits, '.' and backspace are allowed; any other key is marked handled and dropped,
            // so "a" or "-" cannot be typed.
            if (e.KeyChar != '\b' && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }

        [Aspect.MethodLogAspect()]
        private void NumberTextBox_Leave(object sender, EventArgs e)
        {
            TextBox textbox = sender as TextBox;

            if (textbox == null)
                return;

            try
            {
                // The text is normalized through a double round trip, e.g. "3.50" becomes "3.5";
                // text that does not parse, or is empty, becomes "0.0" and the error is logged.
                textbox.Text = Convert.ToDouble(textbox.Text).ToString();
            }
            catch (Exception ex)
            {
                textbox.Text = "0.0";
                common.LogHelper.WriteLog("NumberTextBox_Leave error" + ex, "");
            }

        }


        [Aspect.MethodLogAspect()]
        private void IntegerTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and backspace are allowed, so a decimal point cannot be typed into these
            // boxes.
            if (e.KeyChar != '\b' && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        [Aspect.MethodLogAspect()]
        private void IntegerTextBox_Leave(object sender, EventArgs e)
        {
            TextBox textbox = sender as TextBox;

            if (textbox == null)
                return;

            try
            {
                // The same double round trip normalizes the text, e.g. "007" becomes "7"; text
                // that does not parse becomes "0".
                textbox.Text = Convert.ToDouble(textbox.Text).ToString();
            }
            catch (Exception ex)
            {
                textbox.Text = "0";
                  common.LogHelper.WriteLog("IntegerTextBox_Leave error " + ex, "");
            }

        }
    }
}
