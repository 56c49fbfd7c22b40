/*
 * Handles one barcode scan sent from the embedded browser page and reports results back through
 * the page's JavaScript callbacks. Each non-empty alphanumeric scan is first queued as a camera
 * record. Codes of ten or more characters that do not start with a known line prefix are then
 * classified by a type check: a car label sets the current car label and line, and any other code
 * must already have a car label, line and next organization before its weight is checked and its
 * package record is queued. Shorter codes, and codes that match a line prefix, are resolved by a
 * separate code check that can set the destination organization or the line. The method reads and
 * writes the shared SCANOBJECT, callbackdic, m_bNoNesseryMsg and m_bNeedSuppleCode state.
 */
using BizEntity;
using System;
using System.Collections.Generic;
using CefSharp;
using System.Text.RegularExpressions;
using HttpTransport;
using System.Data;
using System.Web.UI;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.HttpModel;
using System.Linq;
using NORRAREL.Automation.AcceptData;
using common;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {
        #region 方法
        /// <summary>
        /// 扫描方法
        /// </summary>
        /// <param name="scanObject"></param>
        /// <param name="callback"></param>
        public void scanArea_Click(dynamic scanObject, IJavascriptCallback callback)
        {
            LogHelper.WriteLog("揽发合一界面触发扫码动作", "");
            // Clears the page's error text before anything else, so a message left from the
            // previous scan is not shown for this one.
            callbackdic["errormsgcallback"]?.ExecuteAsync("");
            // Every later step reads and writes this shared object, and it is also what the
            // callbacks send back to the page.
            SCANOBJECT = scanObject;
            // The code is uppercased and trimmed here, e.g. " ab12 " becomes "AB12", so every
            // later comparison and request uses the normalized form.
            string scanAreaContent = SCANOBJECT["input_scancode"].ToUpper().Trim();

            /*非空性检查*/
            if (scanAreaContent == "")
            {
                // Playing the warning sound can throw; if it does, the caught branch sends a
                // combined message instead of the plain "empty input" text.
                try
                {
                    ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strWarnVoice);
                    callbackdic["errormsgcallback"]?.ExecuteAsync("输入为空");
                }
                catch
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync("输入为空,警告提示音不存在");
                }
                return;
            }
            // Accepts only ASCII letters and digits, e.g. "AB12" passes and "AB-12" fails;
            // lowercase letters can no longer occur after the uppercasing above.
            Match m = Regex.Match(scanAreaContent, "^[A-Za-z0-9]+$");
            if (!m.Success)
            {
                // This rejection uses a notice form instead of the error callback, and it plays no
                // sound.
                NorrarelControl.MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false, null);
                return;
            }
            try
            {
                // The camera record is queued before the code is classified, so car labels and
                // codes that later fail a check are queued as well; the scanned text fills both
                // WayBillNo and NextOrgCode.
                NORRAREL.Automation.Model.BusinessModel.CameraPrintCodeEntity mCameraEntity = new NORRAREL.Automation.Model.BusinessModel.CameraPrintCodeEntity()
                {
                    WayBillNo = scanAreaContent,
                    OpCodeEnum = OpCodeEnum.OWL_CODE_310131,
                    UserName = m_stLoginReturn.employeeName,
                    NextOrgCode = scanAreaContent,
                    OpName = "揽发合一"
                };
                CameraBLL.EnqueueFacade(mCameraEntity);


                //上传行包条码
                if (scanAreaContent.Length >= 10)
                {
                    //如果不包含产品类型 再执行
                    //如果获取产品前缀失败 使用旧方法
                    if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
                    {
                        // When no product prefixes were loaded, the older linePrefixRuleIds list
                        // is used; matchesLinePrefix is a field, not a local.
                        matchesLinePrefix = linePrefixRuleIds.Where(t => scanAreaContent.StartsWith(t)).Any();
                    }
                    else
                    {
                        // Example: with "L" in the prefix collection, "L123456789" (10 characters)
                        // matches and skips the type check, going on to the code check further
                        // down.
                        matchesLinePrefix = LineCodePrefix.LineCodePreFixCollect.Where(t => scanAreaContent.StartsWith(t)).Any();
                    }
                    if (matchesLinePrefix == false)
                    {
                        // Sends the single code as a one-element array with operation "310" to
                        // learn its type.
                        CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(new List<string> { scanAreaContent }.ToArray(), "310", null, false);
                        if (checkResult.ResultCode == "200")
                        {
                            if (checkResult.Type == "CODE0004")
                            {
                                //1. 车签
                                var result = HttpBLL.GetCQInfoByCode(scanAreaContent);
                                // A failed car-label lookup is only logged: the page gets no
                                // message or sound, and the callback is not invoked.
                                if (result == null || !result.isSuccess)
                                {
                                    LogHelper.WriteLog($"车签查询失败, 错误信息:{result?.respMessage}，错误代码：{result?.respcode}", "");
                                    return;
                                }
                                // The stored car label is what the non-car-label branch below
                                // requires before it will accept a package.
                                SCANOBJECT["input_CarLabel"] = scanAreaContent;/*传给javascript的值*/
                                SCANOBJECT["input_scancode"] = ""; //清空扫描条码，避免重复扫描车签
                                // Passes the returned line code, or an empty string when the data
                                // or its line code is missing.
                                panel_line_ValueChanged(result.data == null || string.IsNullOrEmpty(result.data.lineCode) ? "" : result.data.lineCode, "");


                                // A missing or failing success sound is ignored, so the page
                                // update still goes through.
                                try { ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperSuccessVoice); } catch (Exception ex) { }
                                // Sends the updated object, with the car label set and the scan
                                // field cleared, back to the page.
                                callback?.ExecuteAsync(SCANOBJECT);
                                LogHelper.WriteLog("揽发合一界面扫描到车签,动作结束", "");
                            }
                            else
                            {
                                //是否是唯一性条码(条码，车签，线路)  是，则执行实际操作。
                                if (string.IsNullOrEmpty((string)SCANOBJECT["input_CarLabel"]))/*车签未扫描*/
                                {
                                    // Reached for any valid non-car-label code. Without a car
                                    // label it plays the failure sound through soundPlayer and
                                    // stops.
                                    try
                                    {
                                        soundPlayer.SoundLocation = strOperFailVoice;
                                        soundPlayer.Load();
                                        soundPlayer.Play();
                                    }
                                    catch (Exception ex)
                                    {
                                        callbackdic["errormsgcallback"]?.ExecuteAsync("失败提示音不存在");
                                    }
                                    // m_bNoNesseryMsg is set on each missing-information exit and
                                    // is cleared only once the car label, line and next
                                    // organization are all present.
                                    m_bNoNesseryMsg = true;
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("缺少必要信息:车签");
                                    return;
                                }
                                string panel_line = SCANOBJECT["input_PanelLineNow"];
                                // The line value must look like "code|name" with a non-empty code
                                // part, e.g. "L01|North" passes while "L01" and "|North" are
                                // rejected.
                                if (!panel_line.Contains("|") || panel_line.Split('|')[0] == "")/*线路未获得*/
                                {
                                    try
                                    {
                                        soundPlayer.SoundLocation = strOperFailVoice;
                                        soundPlayer.Load();
                                        soundPlayer.Play();
                                    }
                                    catch (Exception ex)
                                    {
                                        callbackdic["errormsgcallback"]?.ExecuteAsync("失败提示音不存在");
                                    }
                                    m_bNoNesseryMsg = true;
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("缺少必要信息:线路");
                                    return;
                                }
                                string panel_NextOrg = SCANOBJECT["input_NextOrgNow"];
                                // The next organization uses the same "code|name" format and the
                                // same rejection rule as the line.
                                if (!panel_NextOrg.Contains("|") || panel_NextOrg.Split('|')[0] == "")
                                {
                                    try
                                    {
                                        soundPlayer.SoundLocation = strOperFailVoice;
                                        soundPlayer.Load();
                                        soundPlayer.Play();
                                    }
                                    catch (Exception ex)
                                    {
                                        callbackdic["errormsgcallback"]?.ExecuteAsync("失败提示音不存在");
                                    }
                                    m_bNoNesseryMsg = true;
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("缺少必要信息:下一网点");
                                    return;
                                }
                                m_bNoNesseryMsg = false;
                                // In supplement-code mode the scan goes to SetCodeCheckNew with an
                                // empty weight, and the flag is reset so that only one scan is
                                // used this way. The page is refreshed through scanareacallback
                                // rather than the passed callback, and no weighing or package
                                // queueing happens.
                                if (m_bNeedSuppleCode)
                                {
                                    LogHelper.WriteLog("***************补码", "");
                                    SetCodeCheckNew(new CodeCheck_Data() { code = scanAreaContent }, "");
                                    m_bNeedSuppleCode = false;
                                    SCANOBJECT["input_scancode"] = "";
                                    IJavascriptCallback scanAreaCallback = callbackdic["scanareacallback"];
                                    scanAreaCallback?.ExecuteAsync(SCANOBJECT);
                                    return;
                                }
                                // Scan systems 1 and 4 read a scale; any other value is treated as
                                // manual entry, and the weighed value is set to "0".
                                if (m_iScanSystem == 1 || m_iScanSystem == 4)
                                {   //读取称重 
                                    double scaleWeight = 0;
                                    try
                                    {
                                        // An exception while reading the scale is logged, and the
                                        // weight stays 0.
                                        scaleWeight = GetWeight(scanAreaContent);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("揽发合一取重失败：" + ex.ToString(), "");
                                    }
                                    // A zero or negative reading is logged and normalized to 0, so
                                    // only non-negative weights go forward.
                                    if (scaleWeight <= 0)
                                    {
                                        LogHelper.WriteLog("揽发合一重量：读串口数据异常", "");
                                        LogHelper.WriteLog("揽发合一重量：" + scaleWeight.ToString(), "");
                                        scaleWeight = 0;
                                        LogHelper.WriteLog("输入重已覆盖成:" + scaleWeight.ToString(), "");
                                    }
                                    // The page gets one decimal place while SetCodeCheckNew gets
                                    // two, e.g. 1.26 is shown as "1.3" and sent as "1.26".
                                    SCANOBJECT["input_weighweight"] = scaleWeight.ToString("0.0");
                                    LogHelper.WriteLog("揽发合一重量：" + scaleWeight.ToString(), "");
                                    // When SetCodeCheckNew returns false, the scan ends here with
                                    // nothing queued.
                                    if (!SetCodeCheckNew(new CodeCheck_Data() { code = scanAreaContent }, scaleWeight.ToString("0.00")))
                                    {
                                        return;
                                    }

                                }
                                else //手工不读取重量
                                {
                                    SCANOBJECT["input_weighweight"] = "0";
                                }
                                float fPutIn = 0;//称入重
                                float fPutOut = 0;//输入重
                                #region 检查称入重
                                // The weighed value is parsed back from the page field, which
                                // holds "0" in manual mode.
                                if (!float.TryParse(SCANOBJECT["input_weighweight"], out fPutIn))
                                {
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("称入重数据异常，请检查数据");
                                    LogHelper.WriteLog("揽发合一：" + "称入重异常无法转换成数字" + SCANOBJECT["input_weighweight"]);
                                    return;
                                }
                                else
                                {
                                    // A parsed value of zero or below is normalized to 0, so the
                                    // check against the entered weight below only tests
                                    // positivity.
                                    if (fPutIn <= 0)
                                    {
                                        fPutIn = 0;
                                        LogHelper.WriteLog("揽发合一：" + "称入重异常，已经覆盖为0", "");
                                    }

                                }
                                #endregion
                                #region 输入重
                                // fPutOut holds the weight entered on the page
                                // (input_putinweight); text that does not parse stops the scan.
                                if (!float.TryParse(SCANOBJECT["input_putinweight"], out fPutOut))
                                {
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("输入重数据异常，请检查数据");
                                    LogHelper.WriteLog("揽发合一：" + "输入重异常无法转换成数字" + SCANOBJECT["input_putinweight"]);
                                    return;
                                }
                                // At least one weight must be positive, e.g. manual mode with an
                                // entered weight of 0 is rejected, and with 2.5 it passes.
                                if (fPutIn <= 0 && fPutOut <= 0)
                                {
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("称入重和输入重均为0，请检查数据");
                                    return;
                                }
                                #endregion
                                // Because of &&, PlayFailSound runs only when the code is already
                                // in m_OutBound_GetOff_DataList, and the scan stops only when it
                                // returns true.
                                if (m_OutBound_GetOff_DataList.Where(t => t.strCode == scanAreaContent.ToUpper().Trim()).Any() && PlayFailSound())
                                {   /*重复性检查*/
                                    return;
                                }
                                // A code counts as a repeat only under the same car label and only
                                // if its earlier entry was not in the upload-failed state, so it
                                // can be rescanned after a failed upload or under a new car label.
                                if (DataHistory.Any(t => (t.code == scanAreaContent && t.UploadStateName != "上传失败") && t.CarSignNum == SCANOBJECT["input_CarLabel"]))
                                {
                                    PlayFailSound();
                                    callbackdic["errormsgcallback"]?.ExecuteAsync("重复扫描");
                                    return;
                                }
                                SCANOBJECT["input_TrueThingCode"] = scanAreaContent;
                                // The weight is passed as the formatted page string, e.g. "1.3",
                                // not as the parsed float.
                                var packageData = new Package_Data()
                                {
                                    code = scanAreaContent,
                                    mac = "",
                                    weight = SCANOBJECT["input_weighweight"],
                                    DataType = "",
                                };
                                // The package record is queued here, and no page callback is
                                // invoked on this path.
                                FacadeEnqueue(packageData);
                                return;
                            }
                        }
                        else
                        {
                            // A non-200 type check is logged with the returned type, and the
                            // server's Info text is shown together with the code.
                            LogHelper.WriteLog("输入条码非法，条码：" + scanAreaContent + "返回条码类型为：" + checkResult.Type, "");
                            callbackdic["errormsgcallback"]?.ExecuteAsync($"{checkResult.Info}单号：{scanAreaContent}");
                        }
                        // Every code of ten or more characters without a line prefix ends here, so
                        // it never reaches the code check below.
                        return;
                    }
                }
                //同原有逻辑
                {
                    // Reached for codes shorter than ten characters and for codes that match a
                    // line prefix.
                    Code_Check_Input checkInput = new Code_Check_Input();
                    Code_Check_Return_Data returnData = new Code_Check_Return_Data();

                    checkInput.devMac = m_strMac;
                    checkInput.devType = "0";

                    // queryType "0" is used for this first lookup; the line lookup below changes
                    // it to "1" on the same request object.
                    checkInput.body.queryValue = scanAreaContent;
                    checkInput.body.queryType = "0";
                    checkInput.body.viewType = "1";

                    checkInput.body.extend1 = "";
                    checkInput.body.extend2 = "";
                    checkInput.body.extend3 = "";
                    {
                        string res = "";

                        // CheckCode fills returnData by reference, and only the returned string
                        // "OK" is treated as success.
                        res = myHttpTransport.CheckCode(checkInput, ref returnData);
                        // The server message is shown before the result is checked, so it appears
                        // on success as well as on failure.
                        callbackdic["errormsgcallback"]?.ExecuteAsync(returnData.respMessage);
                        if (res != "OK")
                        {
                            PlayFailSound();
                            // A missing response message is reported as the server being offline;
                            // otherwise the server's own message is shown.
                            if (returnData.respMessage == null)
                            {
                                callbackdic["errormsgcallback"]?.ExecuteAsync("服务器掉线");
                                LogHelper.WriteLog("【揽发合一】:服务器掉线", "");
                            }
                            else
                            {
                                callbackdic["errormsgcallback"]?.ExecuteAsync(returnData.respMessage);
                                LogHelper.WriteLog("【揽发合一】:" + res, "");
                            }
                        }
                        else
                        {
                            // CODE0010 sets the destination organization and stores it in the same
                            // "code|name" form that is used for the line and the next
                            // organization.
                            if (returnData.data.queryNoType == "CODE0010")
                            {
                                SCANOBJECT["input_DestinationOrg"] = returnData.data.queryNo;
                                SCANOBJECT["input_DestinationOrgNow"] = returnData.data.queryNo + "|" + returnData.data.nextOrgCodeName;
                                PlaySuccessSound();
                            }
                            else if (returnData.data.queryNoType == "CODE0021")
                            {
                                // CODE0021 runs a second query that reuses checkInput with
                                // queryType switched to "1".
                                LineFrequencys_Return_Data frequencyOutput = new LineFrequencys_Return_Data();
                                checkInput.body.queryType = "1";
                                string frequencyResult = myHttpTransport.ChecklineFrequencys(checkInput, ref frequencyOutput);
                                // This shows the first lookup's message again, not the message
                                // from the line-frequency call.
                                callbackdic["errormsgcallback"]?.ExecuteAsync(returnData.respMessage);
                                if (frequencyResult != "OK")
                                {
                                    try
                                    {
                                        ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperFailVoice);
                                    }
                                    catch (Exception ex)
                                    {
                                        callbackdic["errormsgcallback"]?.ExecuteAsync("失败提示音不存在");
                                    }
                                    callbackdic["errormsgcallback"]?.ExecuteAsync(frequencyOutput.respMessage);
                                    LogHelper.WriteLog("ScnForGetOn:" + res, "");
                                }
                                else
                                {
                                    try
                                    {
                                        ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperSuccessVoice);
                                    }
                                    catch (Exception ex)
                                    {
                                        callbackdic["errormsgcallback"]?.ExecuteAsync("成功提示音不存在");
                                    }
                                    // Passes the line code and extend1 from the frequency response
                                    // to the line panel update.
                                    panel_line_ValueChanged(frequencyOutput.data.queryNo, frequencyOutput.data.extend1);
                                }
                            }
                            // Runs after any "OK" lookup, including types other than the two
                            // handled above; a failed lookup skips it.
                            callback?.ExecuteAsync(SCANOBJECT);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception on the paths above is shown to the page with its message and
                // logged with full details.
                callbackdic["errormsgcallback"]?.ExecuteAsync("出现异常:" + ex.Message);
                LogHelper.WriteLog("【揽发合一】: scanArea_Click()" + ex, "");
            }
        }

        #endregion

    }
}
