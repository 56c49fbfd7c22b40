/*
 * Backs a browser page for departure scanning of vehicle tags, using CefSharp JavaScript callbacks
 * that the page registers under fixed keys. The page pushes its form model and calls ScanAreaClick
 * with each scanned code. The code is classified by the server's CheckCode query: tag types
 * resolve their next site and line, may ask for confirmation, and are uploaded through
 * SendDataToServer, while site and line codes only fill form fields. All methods share SCANOBJECT,
 * the form model last pushed by the page, and scanReturnError, the latest message shown on the
 * page. setParam and SetConfigData must run before scanning, because uploads, deletes and sound
 * feedback read the login, device and sound-path fields they set.
 */
#pragma warning disable 1591

namespace ScanForDepart
{
    using System;
    using BizEntity;
    using CefSharp;
    using common;
    using Global;
    using HttpTransport;
    using MyWebSocket;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Media;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using NorrarelControl;
    using LannoZo;
    using NORRARELAcceptData = NORRAREL.Automation.AcceptData.NORRARELHttpTransport;
    using NORRARELBusinessModel = NORRAREL.Automation.Model.BusinessModel;
    using NorrarelHttpModel = NORRAREL.Automation.Model.HttpModel;

/**
* JS与c#页面调用接口类
*/
    public class ScanForDepartCore
    {
        /// <summary>
        /// Maps fixed callback names to page callbacks; the regist_ methods fill it, and each
        /// notification looks up its key and calls ExecuteAsync through ?., so a null entry is
        /// skipped instead of throwing.
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary();
        /// <summary>
        /// Current form model, replaced whenever the page pushes one through SendFormDataToNet or
        /// ScanAreaClick; lookups and uploads edit it in place, and ScanAreaClick's finally block
        /// sends it back to the page.
        /// </summary>
        private InputDataModel SCANOBJECT;
        private MyHttpTransport myHttpTransport = new MyHttpTransport();
        /// <summary>
        /// Latest status text; most paths overwrite it and then forward it to the error callback,
        /// and OutboundGetoffPortCallBack reads it to decide whether the last step succeeded.
        /// </summary>
        private string scanReturnError = "";
        /// <summary>
        /// String form of nTotalScanNum, sent to the statistics callback under the key
        /// totalScanCount.
        /// </summary>
        private string totalScanNum = "";
        /// <summary>
        /// Device identity strings set by setParam: m_strMac fills devMac of lookups and uploads,
        /// m_strMacAndIp fills body.mac, and m_strIp fills createTerminal.
        /// </summary>
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";
        /// <summary>
        /// Login data copied field by field in setParam; its org code, user code and employee name
        /// are written into every upload and delete record.
        /// </summary>
        private LoginData_Return m_stLoginReturn;
        /// <summary>
        /// Count of successful uploads this session; DeleteClick decrements it but never below
        /// zero.
        /// </summary>
        private int nTotalScanNum;
        /// <summary>
        /// Sound file paths set by SetConfigData; each feedback step loads one into soundPlayer,
        /// and a load or play failure is caught and reported as a missing-sound message instead.
        /// </summary>
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = "";
        /// <summary>
        /// One shared player for every feedback sound, so each play sets a new SoundLocation before
        /// Load and Play.
        /// </summary>
        private SoundPlayer soundPlayer = new SoundPlayer();
        /// <summary>
        /// Newest-first history of uploaded tags, kept to at most 50 rows by InsertDataToList and
        /// sent whole to the page after each change.
        /// </summary>
        private BindingList<CODE_DATA＿DepartCarForm> DataHistory = new BindingList<CODE_DATA＿DepartCarForm>();
        /// <summary>
        /// Default line-code prefixes used by NativeCheck only when the configured prefix
        /// collection is empty.
        /// </summary>
        private static string[] linePrefixRuleIds = new string[] { "ENT", "LTL", "FLT", "MOT", "OTH", "WAC", "RAL", "TPL", "RAL", "BUS", "TFS" };
        public static int MAX_LIST_NUM = 50;
        public double m_IntVolumnWeightDenominator = -1d;
        private string m_strSystemType = "";
        private int m_iScanSystem = -1;
        /// <summary>
        /// Sequence number stamped on each history row, starting at 1; DeleteClick matches on it
        /// together with the tag, so two rows with the same tag stay distinct.
        /// </summary>
        private int index = 1;

        /// <summary>
        /// 注册错误信息回调
        /// </summary>
        /// <param name="callback"></param>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            // Storing under a fixed key means registering again replaces the earlier callback
            // rather than adding a second one.
            callbackdic["errormsgcallback"] = callback;
        }

        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }

        public void regist_statisticaldata(IJavascriptCallback callback)
        {
            callbackdic["statisticaldatacallback"] = callback;
        }

        public void regist_ranklistupdate(IJavascriptCallback callback)
        {
            callbackdic["ranklistupdatecallback"] = callback;
        }

        /// <summary>
        /// Pushes a ranking entity to the page through the registered rank-list callback without
        /// waiting for the page to finish handling it.
        /// </summary>
        public void DisPlayRankList(NORRARELBusinessModel.RankingListEntity rankingListEntity)
        {
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(new object[] { rankingListEntity });
        }

        public void regist_updateformdata(IJavascriptCallback callback)
        {
            callbackdic["updateformdatacallback"] = callback;
        }

        /// <summary>
        /// Stores the page's form model so that later calls such as SendDataToServer work on it;
        /// returns true once the reference is stored.
        /// </summary>
        public bool SendFormDataToNet(InputDataModel val)
        {
            try
            {
                SCANOBJECT = val;
                return true;
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("解车界面发送数据到界面出现错误" + exp, "");
                return false;
            }
        }

        /// <summary>
        /// Resolves the next site for a line id in two server calls: GetLineDetail returns raw
        /// detail text, then a line-frequency query returns the next site code and name; on success
        /// the callback receives all three, and an empty id returns with no reply.
        /// </summary>
        public void GetNextOrg(string id, string content, IJavascriptCallback callback)
        {
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }
                Code_Check_Input check_input;
                check_input = new Code_Check_Input();
                Code_Check_Return_Data return_data;
                return_data = new Code_Check_Return_Data();
                check_input.devMac = m_strMac;
                check_input.devType = "0";
                // The id is upper-cased so a lowercase entry matches the same line as the
                // uppercase code.
                check_input.body.queryValue = id.ToUpper();
                check_input.body.queryType = "0";
                check_input.body.viewType = "1";
                check_input.body.extend1 = "";
                check_input.body.extend2 = "";
                check_input.body.extend3 = "";

                string ret_result = "";//返回结果

                this.callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { return_data.respMessage });

                string checkresult = this.myHttpTransport.GetLineDetail(id);
                // A null detail is only reported; the flow still runs the frequency query, and the
                // null travels on as the result field of the reply.
                if (checkresult == null)
                {
                    try
                    {
                        this.callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "上车查询：GetLineDetail返回值为空" });
                    }
                    catch (Exception)
                    {
                    }
                }

                //2、查询线路
                LineFrequencys_Return_Data return_lineFrequencys;
                return_lineFrequencys = new LineFrequencys_Return_Data();

                // The same request object is reused with queryType switched to "1" for the
                // line-frequency query, keeping the upper-cased id as the query value.
                check_input.body.queryType = "1";
                ret_result = myHttpTransport.ChecklineFrequencys(check_input, ref return_lineFrequencys);

                this.callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { return_data.respMessage });


                // Only the exact string "OK" counts as success; any other result shows the
                // frequency response message, logs, and leaves the callback uncalled.
                if (ret_result != "OK")//未查询到线路
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { return_lineFrequencys.respMessage });
                    LogHelper.WriteLog("【发车查询下一网点出错】:", "");
                }

                else
                {
                    //更新界面数据
                    callback?.ExecuteAsync(new object[] { new NextOrgResponse() { result = checkresult, nextOrgCode = return_lineFrequencys.data.nextOrgCode, nextOrgName = return_lineFrequencys.data.nextOrgCodeName } });
                }
            }
            catch (Exception exp)
            {
                // Any exception is only logged, so the page gets no reply for this lookup.
                LogHelper.WriteLog("【发车】获取下一网点：" + exp, "");
            }
        }

        /// <summary>
        /// Copies only the four login fields used by uploads and deletes, plus the three device
        /// strings; always returns true.
        /// </summary>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            return true;
        }

        /// <summary>
        /// 扫描输入区域鼠标事件处理函数
        /// </summary>
        /// <param name="Object"></param>
        public void ScanAreaClick(InputDataModel Object)
        {
            // Handles one scan: checks the input locally, asks the server to classify it, then
            // branches on queryNoType. CODE0004 and CODE0018 lead to upload, CODE0010 fills the
            // site, CODE0021 fills the line, and anything else is rejected; the finally block
            // always returns the form to the page.
            try
            {
                SCANOBJECT = Object;
                // The code is upper-cased and trimmed before every check, so " aq123 " is handled
                // as "AQ123"; an exception here is logged by the outer catch and the form is still
                // sent back.
                string strInputCode = SCANOBJECT.input_ScanCode.ToUpper().Trim();
                // Empty input plays the warning sound and shows a message; if the sound fails, the
                // catch shows a variant that mentions the missing sound, and both paths return.
                if (strInputCode == "")
                {
                    try
                    {
                        soundPlayer.SoundLocation = strWarnVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                        scanReturnError = "输入为空";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                        return;
                    }
                    catch
                    {
                        scanReturnError = "输入为空,警告提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                        return;
                    }
                }

                // Only ASCII letters and digits pass: "AQ123" continues, while "AQ-12" raises a
                // modal notice and returns without any sound.
                var result = Regex.Match(strInputCode, "^[A-Za-z0-9]+$");
                if (!result.Success)
                {
                    MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false);
                    return;
                }
                // Clears the previous message on the page before the server lookup starts.
                scanReturnError = "";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });


                try
                {
                    Code_Check_Input check_input;
                    check_input = new Code_Check_Input();
                    Code_Check_Return_Data return_data;
                    return_data = new Code_Check_Return_Data();
                    check_input.devMac = m_strMac;
                    check_input.devType = "0";
                    // queryType "0" asks the server to identify what kind of code was scanned; the
                    // type comes back in return_data.data.queryNoType.
                    check_input.body.queryValue = strInputCode;
                    check_input.body.queryType = "0";
                    check_input.body.viewType = "1";
                    check_input.body.extend1 = "";
                    check_input.body.extend2 = "";
                    check_input.body.extend3 = "";


                    string ret_result = "";//返回结果


                    //1、查询单号（自动识别）
                    ret_result = myHttpTransport.CheckCode(check_input, ref return_data);





                    // The server's message is shown whatever the outcome; the failure branch below
                    // may replace it.
                    scanReturnError = return_data.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });


                    // Any result other than "OK" plays the fail sound and ends the scan with a
                    // message but no upload.
                    if (ret_result != "OK")//未查询到单据号
                    {
                        try
                        {
                            soundPlayer.SoundLocation = strOperFailVoice;
                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch
                        {
                            scanReturnError = "失败提示音不存在";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                        }

                        // An empty or null response message is treated as the server being
                        // unreachable and shown as the offline text.
                        if (return_data.respMessage == "" || return_data.respMessage == null)
                        {
                            scanReturnError = "服务器掉线";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                            LogHelper.WriteLog("ScanForDepart 服务器掉线", "");
                        }
                        else
                        {
                            scanReturnError = return_data.respMessage;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                            LogHelper.WriteLog("ScanForDepart " + ret_result, "");
                        }
                    }
                    else
                    {
                        // Both tag types end in the same upload path; they differ only in how the
                        // final tag number is obtained.
                        if (return_data.data.queryNoType == "CODE0004" || return_data.data.queryNoType == "CODE0018")
                        {
                            if (return_data.data.queryNoType == "CODE0018")
                            {
                                // CODE0018 input needs a second query to turn it into a tag
                                // number; an empty result stops the scan with a prompt to rescan
                                // the tag barcode.
                                string queryNo = DoWithCarInfoCode(strInputCode);
                                if (string.IsNullOrEmpty(queryNo))
                                {
                                    this.scanReturnError = "未查询到车签号，请重扫或直接扫描车签号条码！";
                                    this.callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                                    return;
                                }

                                strInputCode = queryNo;
                            }

                            else
                            {
                                // For CODE0004 the server's normalized queryNo replaces the raw
                                // scan text.
                                strInputCode = return_data.data.queryNo;
                            }



                            // Next-site lookup by tag with queryType "27"; this request takes its
                            // device MAC from GlobalConfig.LocalMac, not from m_strMac.
                            NorrarelHttpModel.BaseRequest<NorrarelHttpModel.GetNextOrgCodeByCarCodeRequest> getNextOrg = new NorrarelHttpModel.BaseRequest<NorrarelHttpModel.GetNextOrgCodeByCarCodeRequest>
                            {
                                devMac = GlobalConfig.LocalMac,
                                devType = "0",
                                body = new NorrarelHttpModel.GetNextOrgCodeByCarCodeRequest
                                {
                                    queryValue = strInputCode,
                                    queryType = "27",
                                    viewType = "",
                                    extend1 = "",
                                    extend2 = "",
                                    extend3 = ""
                                }
                            };
                            var getNextOrgResponse = new HttpTransport.HttpFacade().GetNextOrgNameByCarCode(getNextOrg);
                            // A failed lookup is only logged; the flow goes on to CheckMainData,
                            // which rejects the scan if the site and line fields are still empty.
                            if (!getNextOrgResponse.isSuccess)
                            {
                                LogHelper.WriteLog("根据车签查询下一网点失败" + getNextOrgResponse.respMessage, "");
                            }
                            else
                            {
                                // With the site lock on (checked_NextOrgCode), the locked site and
                                // line are kept; otherwise the first result fills site name, site
                                // code, line number (extend1) and line name (extend2), and all
                                // results become the options list.
                                if (!this.SCANOBJECT.checked_NextOrgCode && getNextOrgResponse.data.busiDataArray.Count > 0)
                                {
                                    List<OrgModel> orgmodels = new List<OrgModel>();
                                    foreach (var org in getNextOrgResponse.data.busiDataArray)
                                    {
                                        orgmodels.Add(new OrgModel { ID = org.endOrgCode, Name = org.endOrgName });
                                    }

                                    if (orgmodels.Count > 0)
                                    {
                                        SCANOBJECT.input_OrgName = orgmodels[0].Name;
                                    }
                                    SCANOBJECT.options_NextOrg = orgmodels;

                                    SCANOBJECT.input_NextOrgCode = getNextOrgResponse.data.busiDataArray[0].endOrgCode;
                                    SCANOBJECT.input_LineNo = getNextOrgResponse.data.busiDataArray[0].extend1;
                                    SCANOBJECT.input_LineName = getNextOrgResponse.data.busiDataArray[0].extend2;
                                }

                                LogHelper.WriteLog("根据车签查询下一网点成功", "");
                            }

                            // Stops the scan when line number, site name or next site code is
                            // still empty; CheckMainData has already played the fail sound and
                            // shown the message.
                            if (!CheckMainData())
                            {
                                return;
                            }

                            // For CODE0004 strInputCode already equals queryNo, so both branches
                            // store the same value; for CODE0018 the converted tag from
                            // DoWithCarInfoCode is stored.
                            if (return_data.data.queryNoType == "CODE0004")
                            {
                                SCANOBJECT.input_CarSignNum = return_data.data.queryNo;
                            }
                            else
                            {

                                SCANOBJECT.input_CarSignNum = strInputCode;
                            }

                            // Tags beginning with "AQ" need confirmation in a modal yes/no dialog,
                            // read through MessageFrm.bIsOk after it closes; declining clears the
                            // tag, line, site fields and options even when the site is locked.
                            if (SCANOBJECT.input_CarSignNum.ToUpper().StartsWith("AQ"))
                            {
                                MessageFrm.NoticeFrmShow("车签：" + SCANOBJECT.input_CarSignNum + ",下一网点为：" + SCANOBJECT.input_OrgName + ",是否确认发车？", "是", "否", true);
                                if (!MessageFrm.bIsOk)//取消上传
                                {
                                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "" });
                                    SCANOBJECT.input_CarSignNum = "";
                                    SCANOBJECT.input_LineName = "";
                                    SCANOBJECT.input_LineNo = "";
                                    SCANOBJECT.input_OrgName = "";
                                    SCANOBJECT.input_NextOrgCode = "";
                                    SCANOBJECT.options_NextOrg = new List<OrgModel>();
                                    return;
                                }
                            }

                            // On upload failure SendDataToServer has already shown the message and
                            // played any sound, so the scan just ends here.
                            if (!SendDataToServer())
                            {
                                return;
                            }

                            // After a successful upload clearData has already emptied these
                            // fields unless the site is locked. With the lock off they are cleared
                            // again; with the lock on, they are kept.
                            if (!SCANOBJECT.checked_NextOrgCode)
                            {
                                SCANOBJECT.input_LineNo = "";
                                SCANOBJECT.input_NextOrgCode = "";
                            }

                            try
                            {
                                // Success sound is played only after the upload and the history
                                // update have both finished.
                                soundPlayer.SoundLocation = strOperSuccessVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch
                            {
                                scanReturnError = "成功提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                            }
                            return;

                        }

                        // A site code is ignored while the site is locked; otherwise only the site
                        // name and a one-entry options list change, and input_NextOrgCode keeps
                        // its previous value.
                        if (return_data.data.queryNoType == "CODE0010")//网点查询
                        {
                            if (SCANOBJECT.checked_NextOrgCode)
                            {
                                return;
                            }
                            List<OrgModel> orgmodels = new List<OrgModel>();
                            orgmodels.Add(new OrgModel { ID = return_data.data.queryNo, Name = return_data.data.nextOrgCodeName });
                            if (orgmodels.Count > 0)
                            {
                                SCANOBJECT.input_OrgName = orgmodels[0].Name;
                            }
                            SCANOBJECT.options_NextOrg = orgmodels;

                        }
                        else if (return_data.data.queryNoType == "CODE0021")//线路编号查询
                        {
                            // A line code first runs a frequency query; if that succeeds,
                            // LineNoChange runs with the returned line number and name and does
                            // its own CheckCode and detail lookups.
                            LineFrequencys_Return_Data return_lineFrequencys;
                            return_lineFrequencys = new LineFrequencys_Return_Data();

                            check_input.body.queryType = "1";
                            string ret_result1 = myHttpTransport.ChecklineFrequencys(check_input, ref return_lineFrequencys);

                            // The message shown here is the CheckCode response text, not the
                            // frequency query's.
                            scanReturnError = return_data.respMessage;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });


                            if (ret_result1 == "OK")
                            {
                                LineNoChange(return_lineFrequencys.data.queryNo, return_lineFrequencys.data.extend1);
                            }
                        }
                        else
                        {
                            // Every other code type is rejected as an invalid vehicle tag and
                            // plays the fail sound.
                            scanReturnError = "输入非法的车签";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                            try
                            {
                                soundPlayer.SoundLocation = strOperFailVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch
                            {
                                scanReturnError = "失败提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    // Catches failures in the server lookups and the upload branch; they are only
                    // logged, and the finally block still sends the form to the page.
                    LogHelper.WriteLog("ScanForDepart tbx_scanArea_KeyPress crash!" + exp, "");
                }
            }
            catch (Exception exp)
            {
                // Catches failures in the earlier checks, such as the input normalization; only
                // logged.
                LogHelper.WriteLog("ScanForDepart tbx_scanArea_KeyPress crash!" + exp, "");
            }
            finally
            {
                // Runs after every return in this method, including the early ones, so the page
                // always gets the current form model after a scan.
                callbackdic["updateformdatacallback"]?.ExecuteAsync(new object[] { this.SCANOBJECT });
            }
        }
        /// <summary>
        /// Converts CODE0018 input to a tag number with a queryType "30" request whose extend1 is
        /// "1", and reads the extend1 property of the response data; returns an empty string when
        /// that property is absent or any step throws.
        /// </summary>
        private string DoWithCarInfoCode(string carCodeInfo)
        {
            string queryNo = string.Empty;
            try
            {
                JObject requestBody = new JObject();
                requestBody.Add("queryValue", carCodeInfo);
                requestBody.Add("queryType", "30");
                requestBody.Add("viewType", "");
                requestBody.Add("extend1", "1");
                requestBody.Add("extend2", "");
                requestBody.Add("extend3", "");

                NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject> getQueryNo = new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = requestBody
                };

                var getQueryNoResponse = new HttpTransport.HttpFacade().GetCqNoByCpNo(getQueryNo);

                // If data is null, Property throws; the exception is caught and logged, and the
                // empty result makes the caller ask for a rescan.
                JObject json1 = getQueryNoResponse.data;
                if (json1.Property("extend1") != null)
                {
                    queryNo = json1.Value<string>("extend1");
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("发车 DoWithCarInfoCode" + exp, "");
            }
            return queryNo;
        }

        /// <summary>
        /// Stores all eight sound paths and the two system settings; always returns true.
        /// </summary>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            return true;
        }

        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // Acts only for a port message with latticeNo 0, and only when the last status text
            // means success or is empty, so an earlier error is never overwritten by this notice.
            if (stReturnData.data.latticeNo == 0)
            {
                if (scanReturnError == "操作成功" || scanReturnError == "" || scanReturnError == "请求成功")
                {
                    // The success sound is the default; a daTouBi of "-1" switches it to the
                    // wanted-package sound before playing.
                    soundPlayer.SoundLocation = strOperSuccessVoice;
                    if (stReturnData.data.daTouBi == "-1")
                    {
                        scanReturnError = "通缉件:" + stReturnData.data.wayBillNo;
                        soundPlayer.SoundLocation = strWantedPackVoice;
                    }
                    else if (stReturnData.data.daTouBi == "-2")
                    {
                        scanReturnError = "退回件:" + stReturnData.data.wayBillNo;
                    }
                    else if (stReturnData.data.daTouBi == "-3")
                    {
                        scanReturnError = "目的网点禁止派件:" + stReturnData.data.wayBillNo;
                    }
                    else
                    {
                        scanReturnError = "无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo;
                    }

                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch
                    {
                        // If the sound fails, the waybill text is replaced by the missing-sound
                        // message before it is sent to the page.
                        scanReturnError = "失败提示音不存在";
                    }
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                }
            }
        }

        /// <summary>
        /// Checks that line number, site name and next site code are not equal to the empty string;
        /// on failure it plays the fail sound, shows a missing-information message and returns
        /// false.
        /// </summary>
        private bool CheckMainData()
        {
            bool check = false;
            if (SCANOBJECT.input_LineNo == "" || SCANOBJECT.input_OrgName == "" || SCANOBJECT.input_NextOrgCode == "")
            {
                check = true;
            }

            if (check)
            {
                try
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                }
                catch
                {
                    // A sound failure message is sent first and then overwritten by the
                    // missing-information message, so the page receives both in that order.
                    scanReturnError = "失败提示音不存在";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                }
                scanReturnError = "缺少必要信息";
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });

                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads the current tag with op code 140 and aux code "NEW". UploadDataToServer returns
        /// 0 on success, 2 when the server answers respcode "101", and 1 on any other failure; code
        /// 2 skips the fail sound, but both failure codes return false.
        /// </summary>
        public bool SendDataToServer()
        {
            int nLoadSuccess = -1;
            nLoadSuccess = UploadDataToServer(SCANOBJECT.input_CarSignNum, 140, "NEW");

            if (nLoadSuccess == 1 || nLoadSuccess == 2)
            {
                if (nLoadSuccess != 2)
                {
                    try
                    {
                        soundPlayer.SoundLocation = strOperFailVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch
                    {
                        scanReturnError = "失败提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    }
                }
                return false;
            }

            //上传数据到服务器成功则紧接着插入数据到界面list中，并且清除界面
            InsertDataToList();
            clearData();


            // The count only grows after a successful upload; after the third one the page
            // receives totalScanCount "3".
            nTotalScanNum++;
            totalScanNum = nTotalScanNum.ToString();
            this.callbackdic["statisticaldatacallback"]?.ExecuteAsync(new object[] { new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("totalScanCount", totalScanNum) } });
            return true;
        }

        /// <summary>
        /// Handles a line code: clears the message, checks the id locally and then with CheckCode,
        /// and for CODE0021 fills the site options from the line detail and the line name and
        /// number from a frequency query. Unlike DestOrgcodeChange, it never sets
        /// input_NextOrgCode.
        /// </summary>
        private void LineNoChange(string id, string content)
        {
            scanReturnError = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
            try
            {
                // An empty id returns right after the message was cleared, with no server call.
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }
                Code_Check_Input check_input;
                check_input = new Code_Check_Input();
                Code_Check_Return_Data return_data;
                return_data = new Code_Check_Return_Data();
                check_input.devMac = m_strMac;
                check_input.devType = "0";
                check_input.body.queryValue = id.ToUpper();
                check_input.body.queryType = "0";
                check_input.body.viewType = "1";
                check_input.body.extend1 = "";
                check_input.body.extend2 = "";
                check_input.body.extend3 = "";

                string ret_result = "";//返回结果

                // Local prefix check, with server fallback, runs before the CheckCode request, so
                // ids that fail it never reach the lookup.
                if (!NativeCheck(id))
                {
                    scanReturnError = "输入号码非法";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    return;
                }

                ret_result = myHttpTransport.CheckCode(check_input, ref return_data);
                scanReturnError = return_data.respMessage;
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });

                if (ret_result != "OK")
                {
                    // When the message is empty the offline text is sent and then immediately
                    // replaced by that empty server message; the page receives both in order.
                    if (return_data.respMessage == "")
                    {
                        scanReturnError = "服务器掉线";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    }
                    scanReturnError = return_data.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                }
                else if (return_data.data.queryNoType == "CODE0021")//线路编号查询
                {
                    string lineDetail = myHttpTransport.GetLineDetail(id);
                    if (lineDetail != null)
                    {
                        try
                        {
                            List<OrgModel> orgmodels = new List<OrgModel>();
                            // Expects JSON with data.busiDataArray whose items carry endOrgCode
                            // and endOrgName; any parse failure is swallowed and the previous site
                            // options stay in place.
                            JArray busiDataArray = JsonConvert.DeserializeObject<JObject>(lineDetail).Value<JObject>("data").Value<JArray>("busiDataArray");
                            foreach (JToken org in busiDataArray)
                            {
                                orgmodels.Add(new OrgModel { ID = org.Value<string>("endOrgCode"), Name = org.Value<string>("endOrgName") });
                            }
                            if (orgmodels.Count > 0)
                            {
                                SCANOBJECT.input_OrgName = orgmodels[0].Name;
                            }
                            SCANOBJECT.options_NextOrg = orgmodels;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    LineFrequencys_Return_Data return_lineFrequencys;
                    return_lineFrequencys = new LineFrequencys_Return_Data();

                    check_input.body.queryType = "1";
                    string ret_result1 = myHttpTransport.ChecklineFrequencys(check_input, ref return_lineFrequencys);

                    // The CheckCode message is shown again here; a failed frequency query replaces
                    // it with that query's own message.
                    scanReturnError = return_data.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });

                    if (ret_result1 != "OK")
                    {
                        scanReturnError = return_lineFrequencys.respMessage;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                        LogHelper.WriteLog("ScnForGetOn:" + ret_result1, "");
                    }
                    else
                    {
                        // Line name comes from the frequency response's extend1 and line number
                        // from its queryNo.
                        SCANOBJECT.input_LineName = return_lineFrequencys.data.extend1;
                        SCANOBJECT.input_LineNo = return_lineFrequencys.data.queryNo;
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("选择线路：" + exp, "");
            }
        }

        /// <summary>
        /// Same flow as LineNoChange with an extra CODE0004 branch: an unlocked site lets a scanned
        /// tag replace the current one and clears the line and site fields; a locked site rejects
        /// it with a message. A null id throws at ToUpper and is logged by the catch.
        /// </summary>
        private void DestOrgcodeChange(string id, string content)
        {
            scanReturnError = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
            try
            {
                Code_Check_Input check_input;
                check_input = new Code_Check_Input();
                Code_Check_Return_Data return_data;
                return_data = new Code_Check_Return_Data();
                check_input.devMac = m_strMac;
                check_input.devType = "0";
                check_input.body.queryValue = id.ToUpper();
                check_input.body.queryType = "0";
                check_input.body.viewType = "1";
                check_input.body.extend1 = "";
                check_input.body.extend2 = "";
                check_input.body.extend3 = "";

                string ret_result = "";//返回结果

                if (!NativeCheck(id))
                {
                    scanReturnError = "输入号码非法";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    return;
                }

                ret_result = myHttpTransport.CheckCode(check_input, ref return_data);
                scanReturnError = return_data.respMessage;
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });

                if (ret_result != "OK")
                {
                    if (return_data.respMessage == "")
                    {
                        scanReturnError = "服务器掉线";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    }
                    scanReturnError = return_data.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                }
                else if (return_data.data.queryNoType == "CODE0004")
                {
                    // The site lock also protects the tag, so a new tag cannot drop the locked
                    // site and line.
                    if (SCANOBJECT.checked_NextOrgCode)
                    {
                        scanReturnError = "车签已锁定，请先解锁";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    }
                    else
                    {
                        SCANOBJECT.input_CarSignNum = return_data.data.queryNo;
                        SCANOBJECT.input_LineNo = string.Empty;
                        SCANOBJECT.input_NextOrgCode = string.Empty;
                        SCANOBJECT.input_LineName = string.Empty;
                        SCANOBJECT.input_OrgName = string.Empty;
                        SCANOBJECT.options_NextOrg = new List<OrgModel>();
                    }
                }
                else if (return_data.data.queryNoType == "CODE0021")//线路编号查询
                {
                    string lineDetail = myHttpTransport.GetLineDetail(id);
                    if (lineDetail != null)
                    {
                        try
                        {
                            List<OrgModel> orgmodels = new List<OrgModel>();
                            JArray busiDataArray = JsonConvert.DeserializeObject<JObject>(lineDetail).Value<JObject>("data").Value<JArray>("busiDataArray");
                            foreach (JToken org in busiDataArray)
                            {
                                orgmodels.Add(new OrgModel { ID = org.Value<string>("endOrgCode"), Name = org.Value<string>("endOrgName") });
                            }
                            if (orgmodels.Count > 0)
                            {
                                SCANOBJECT.input_OrgName = orgmodels[0].Name;
                            }
                            SCANOBJECT.options_NextOrg = orgmodels;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    LineFrequencys_Return_Data return_lineFrequencys;
                    return_lineFrequencys = new LineFrequencys_Return_Data();

                    check_input.body.queryType = "1";
                    string ret_result1 = myHttpTransport.ChecklineFrequencys(check_input, ref return_lineFrequencys);

                    scanReturnError = return_data.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });

                    if (ret_result1 != "OK")
                    {
                        scanReturnError = return_lineFrequencys.respMessage;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    }
                    else
                    {
                        // Unlike LineNoChange, this path also takes the next site code from the
                        // frequency response.
                        SCANOBJECT.input_NextOrgCode = return_lineFrequencys.data.nextOrgCode;
                        SCANOBJECT.input_LineName = return_lineFrequencys.data.extend1;
                        SCANOBJECT.input_LineNo = return_lineFrequencys.data.queryNo;
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("选择线路：" + exp, "");
            }
        }

        /// <summary>
        /// Returns true when the id starts with a known prefix: the configured collection when it
        /// has entries, otherwise linePrefixRuleIds. For example, "ENT0012" passes locally with the
        /// defaults, while "XYZ1" goes to the server.
        /// </summary>
        private bool NativeCheck(string id)
        {
            bool checkok;
            //如果线路条件查询条件为空生验证rule中的前缀规则
            if (common.LineCodePrefix.LineCodePreFixCollect.Count == 0)
            {
                // StartsWith is case-sensitive, so callers pass upper-cased ids; "ent0012" would
                // not match "ENT".
                checkok = linePrefixRuleIds.Where(t => id.StartsWith(t)).Any();
            }
            else
            {
                checkok = common.LineCodePrefix.LineCodePreFixCollect.Where(t => id.StartsWith(t)).Any();
            }
            //不符合本地规则进行服务器校验
            if (!checkok)
            {
                // Server fallback: the id is valid only if the response has at least one entry and
                // its first key is "200".
                var response = NORRARELAcceptData.CheckCodes(new List<string>() { id }.ToArray());
                return response.Count > 0 && "200".Equals(response.Keys.FirstOrDefault());
            }
            return true;
        }

        /// <summary>
        /// Builds a history row from the form, inserts it at the top, trims the oldest rows until
        /// 50 remain, and sends the whole list to the page; the 51st insert removes the row from
        /// the first upload.
        /// </summary>
        public void InsertDataToList()
        {

            CODE_DATA＿DepartCarForm stTempCodeData = new CODE_DATA＿DepartCarForm();
            GetDataFromInterface(ref stTempCodeData);

            DataHistory.Insert(0, stTempCodeData);

            while (DataHistory.Count > 50)
            {
                DataHistory.RemoveAt(DataHistory.Count - 1);
            }
            this.callbackdic["datahistorycallback"]?.ExecuteAsync(new object[] { DataHistory });

        }

        /// <summary>
        /// Fills a history row from the form; the strNextOrgCode column receives the site name from
        /// input_OrgName. The row also gets a local timestamp in yyyy-MM-dd HH:mm:ss format and the
        /// next sequence number, and the method always returns true.
        /// </summary>
        private bool GetDataFromInterface(ref CODE_DATA＿DepartCarForm stDepartCarCodeData)
        {
            stDepartCarCodeData.strCarCode = SCANOBJECT.input_CarSignNum;
            stDepartCarCodeData.strNextOrgCode = SCANOBJECT.input_OrgName;
            stDepartCarCodeData.strResolveTime = Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss");
            stDepartCarCodeData.strState = "已上传";
            stDepartCarCodeData.strTip = "";
            stDepartCarCodeData.index = index;
            index++;

            return true;
        }
        /// <summary>
        /// Sends a DELETE for the selected tag; only when DeleteData returns 0 does it remove the
        /// row matching both index and tag, resend the list, clear the form, show a success message
        /// and lower the count. On failure DeleteData has already shown the server message.
        /// </summary>
        public void DeleteClick(CODE_DATA＿DepartCarForm select)
        {
            string str = select.strCarCode;
            //删除
            if (DeleteData(str) == 0)
            {
                DataHistory.Remove(DataHistory.Where(a => a.index == select.index && a.strCarCode == select.strCarCode).FirstOrDefault());
                this.callbackdic["datahistorycallback"]?.ExecuteAsync(new object[] { DataHistory });
                clearData();
                this.scanReturnError = "删除成功！";
                this.callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                LogHelper.WriteLog("ScanForArriveCar_Delete:Barcode " + str + " is Deleted", "");


                // The guard keeps the count from going negative when rows from an earlier session
                // are deleted.
                if (nTotalScanNum > 0)
                {
                    nTotalScanNum--;
                }
                totalScanNum = nTotalScanNum.ToString();

                this.callbackdic["statisticaldatacallback"]?.ExecuteAsync(new object[] { new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("totalScanCount", totalScanNum) } });
            }
        }

        /// <summary>
        /// Resets every scan field on the form except the checkbox states, so the lock and overtime
        /// choices carry over. With the site locked, the site and line fields are kept as well.
        /// </summary>
        private void clearData()
        {
            // The tag is always cleared; the early return for a locked site keeps line, site and
            // options for the next vehicle.
            SCANOBJECT.input_CarSignNum = string.Empty;
            if (SCANOBJECT.checked_NextOrgCode)
            {
                return;
            }
            SCANOBJECT.input_LineNo = string.Empty;
            SCANOBJECT.input_LineName = string.Empty;
            SCANOBJECT.input_OrgName = string.Empty;
            List<OrgModel> orgmodels = new List<OrgModel>();
            SCANOBJECT.options_NextOrg = orgmodels;
            SCANOBJECT.input_NextOrgCode = string.Empty;
        }

        /// <summary>
        /// Builds the same record shape as an upload, but with aux code "DELETE", the given tag as
        /// waybillNo, and empty line and next-site fields. It returns 0 on success, 2 for respcode
        /// "101", and 1 for any other failure or exception.
        /// </summary>
        private int DeleteData(string code)
        {
            try
            {
                //发车基本数据
                ScanForResolveCar_Input operation_input;
                operation_input = new ScanForResolveCar_Input();
                Return_Common return_common;
                return_common = new Return_Common();
                string ret_result;//返回结果

                operation_input.devMac = m_strMac;
                operation_input.devType = "0";

                operation_input.body.mac = m_strMacAndIp;
                operation_input.body.aviType = 0;
                operation_input.body.trace = 0;
                operation_input.body.isFirstTransfer = 1;
                operation_input.body.mty = "0100";

                operation_input.body.opRecord.auxOpCode = "DELETE";
                operation_input.body.opRecord.auxRouteCode = "";
                operation_input.body.opRecord.createTerminal = m_strIp;
                // Converts now to Unix milliseconds: UTC ticks minus the epoch's ticks, divided by
                // 10000 ticks per millisecond; one second after 1970-01-01 UTC gives 10000000
                // ticks, which becomes 1000.
                operation_input.body.opRecord.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                operation_input.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                operation_input.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                operation_input.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                operation_input.body.opRecord.expType = 40;
                operation_input.body.opRecord.feeAmt = "";
                operation_input.body.opRecord.feeFlag = 0;
                operation_input.body.opRecord.frequencyNo = "";
                operation_input.body.opRecord.lineNo = "";
                operation_input.body.opRecord.modifyOrgCode = "";
                operation_input.body.opRecord.modifyTerminal = "";
                operation_input.body.opRecord.modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                operation_input.body.opRecord.modifyUserCode = "";
                operation_input.body.opRecord.modifyUserName = "";
                operation_input.body.opRecord.nextOrgCode = "";
                operation_input.body.opRecord.opCode = 140;
                operation_input.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                operation_input.body.opRecord.pkgQty = 1;
                operation_input.body.opRecord.refId = "";
                operation_input.body.opRecord.remark = "10010001";
                operation_input.body.opRecord.routeCode = "";
                operation_input.body.opRecord.status = "";
                operation_input.body.opRecord.transferStatus = 0;
                operation_input.body.opRecord.uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                operation_input.body.opRecord.vehiclePlateNo = "";
                operation_input.body.opRecord.waybillNo = code;

                operation_input.body.opRecord.customData.backGateSealNo = "";
                operation_input.body.opRecord.customData.createTimeStr = "";
                operation_input.body.opRecord.customData.driverNo = "";
                operation_input.body.opRecord.customData.expCheckResults = "";
                operation_input.body.opRecord.customData.expOrgDbInfoDto = "";
                operation_input.body.opRecord.customData.isSupportFrontDb = "";
                operation_input.body.opRecord.customData.midGateSealNo = "";
                operation_input.body.opRecord.customData.modifyTimeStr = "";
                operation_input.body.opRecord.customData.newModule = "false";
                operation_input.body.opRecord.customData.opOrgType = "";
                operation_input.body.opRecord.customData.sealBreakReason = "";
                operation_input.body.opRecord.customData.sealStatus = "";
                operation_input.body.opRecord.customData.snNo = "test";
                operation_input.body.opRecord.customData.traceStatus = "";
                operation_input.body.opRecord.customData.uploadTimeStr = "";
                operation_input.body.opRecord.customData.volume = "0";
                operation_input.body.opRecord.customData.extend1 = "";
                operation_input.body.opRecord.customData.extend2 = "";

                ret_result = myHttpTransport.TruckOperation(operation_input, ref return_common);

                if (ret_result != "OK")
                {
                    scanReturnError = return_common.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });

                    // respcode "101" gets its own return value; DeleteClick treats every non-zero
                    // result the same way.
                    if (return_common.respcode == "101")
                    {
                        return 2;
                    }
                    LogHelper.WriteLog("ScanForArriveCar " + ret_result, "");

                    return 1;//上传数据失败
                }
                // On success the server time in the response is used to refresh the local clock,
                // which later timestamps read.
                ToolsOpearation.RefreshLoaclTime(return_common.data.serverTime);

                return 0;
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("ScanForArriveCar UploadDataToServer crash! " + exp, "");
                return 1;//上传数据失败
            }
        }

        /// <summary>
        /// Builds and sends the departure record. waybillNo, line number and next site code come
        /// from SCANOBJECT, while strwaybillNo is used only in the failure log line; opCode and
        /// strauxOpCode come from the caller.
        /// </summary>
        private int UploadDataToServer(string strwaybillNo, int opCode, string strauxOpCode)
        {
            try
            {
                //发车基本数据
                ScanForResolveCar_Input operation_input;
                operation_input = new ScanForResolveCar_Input();
                Return_Common return_common;
                return_common = new Return_Common();
                string ret_result;//返回结果

                operation_input.devMac = m_strMac;
                operation_input.devType = "0";

                operation_input.body.mac = m_strMacAndIp;
                operation_input.body.aviType = 0;
                operation_input.body.trace = 0;
                operation_input.body.isFirstTransfer = 1;
                operation_input.body.mty = "0100";

                operation_input.body.opRecord.auxOpCode = strauxOpCode;

                operation_input.body.opRecord.auxRouteCode = "";

                operation_input.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                operation_input.body.opRecord.createTerminal = m_strIp;
                operation_input.body.opRecord.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                operation_input.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                operation_input.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                operation_input.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                operation_input.body.opRecord.expType = 40;
                operation_input.body.opRecord.feeAmt = "";
                operation_input.body.opRecord.feeFlag = 0;
                // frequencyNo is sent as null here, while DeleteData sends an empty string.
                operation_input.body.opRecord.frequencyNo = null;
                operation_input.body.opRecord.lineNo = SCANOBJECT.input_LineNo;
                operation_input.body.opRecord.modifyOrgCode = "";
                operation_input.body.opRecord.modifyTerminal = "";
                operation_input.body.opRecord.modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                operation_input.body.opRecord.modifyUserCode = "";
                operation_input.body.opRecord.modifyUserName = "";
                operation_input.body.opRecord.nextOrgCode = SCANOBJECT.input_NextOrgCode;
                operation_input.body.opRecord.opCode = opCode;
                operation_input.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                operation_input.body.opRecord.pkgQty = 1;
                operation_input.body.opRecord.refId = "";
                operation_input.body.opRecord.remark = "";
                operation_input.body.opRecord.routeCode = "";
                operation_input.body.opRecord.status = "";
                operation_input.body.opRecord.transferStatus = 0;
                operation_input.body.opRecord.uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                operation_input.body.opRecord.vehiclePlateNo = "";
                operation_input.body.opRecord.waybillNo = SCANOBJECT.input_CarSignNum;
                operation_input.body.opRecord.customData.backGateSealNo = "";
                operation_input.body.opRecord.customData.createTimeStr = "";
                operation_input.body.opRecord.customData.driverNo = "";
                operation_input.body.opRecord.customData.expCheckResults = "";
                operation_input.body.opRecord.customData.expOrgDbInfoDto = "";
                operation_input.body.opRecord.customData.isSupportFrontDb = "";
                operation_input.body.opRecord.customData.midGateSealNo = "";
                operation_input.body.opRecord.customData.modifyTimeStr = "";
                operation_input.body.opRecord.customData.newModule = "";
                operation_input.body.opRecord.customData.opOrgType = "";
                // The overtime checkbox on the form maps to otFlag 1 when checked and 0 otherwise.
                if (SCANOBJECT.checked_OverTimeCar)
                {
                    operation_input.body.opRecord.customData.otFlag = 1;
                }
                else
                {
                    operation_input.body.opRecord.customData.otFlag = 0;
                }
                operation_input.body.opRecord.customData.sealBreakReason = "";
                operation_input.body.opRecord.customData.sealStatus = "";
                operation_input.body.opRecord.customData.snNo = "";
                operation_input.body.opRecord.customData.traceStatus = "";
                operation_input.body.opRecord.customData.uploadTimeStr = "";
                operation_input.body.opRecord.customData.volume = "0";
                operation_input.body.opRecord.customData.extend1 = "";
                operation_input.body.opRecord.customData.extend2 = "";

                ret_result = myHttpTransport.TruckOperation(operation_input, ref return_common);

                if (ret_result != "OK")
                {
                    // When the configured mode is ModeType.Crazy, each failure is also written to
                    // LogForCrazy as a "tag,message" line.
                    if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == BizEntity.ModeType.Crazy)
                    {
                        LogForCrazy.WriteLogAsyn(strwaybillNo + "," + return_common.respMessage);
                    }
                    // The server's message is shown before the return code is chosen, so the page
                    // shows the reason for both failure codes.
                    this.scanReturnError = return_common.respMessage;
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
                    // respcode "101" returns 2, which makes SendDataToServer skip the fail sound;
                    // every other failure returns 1.
                    if (return_common.respcode == "101")
                    {
                        return 2;
                    }
                    LogHelper.WriteLog("ScanForDepart " + ret_result, "");

                    return 1; //上传数据失败
                }
                ToolsOpearation.RefreshLoaclTime(return_common.data.serverTime);

                return 0;
            }
            catch (Exception exp)
            {
                // Exceptions, including a response with no data, count as a plain failure and
                // return 1.
                LogHelper.WriteLog("ScanForDepart UploadDataToServer crash! " + exp, "");
                return 1; //上传数据失败
            }
        }
    }
}
