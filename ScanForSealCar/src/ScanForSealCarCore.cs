/*
 * Runs a sealing-scan screen hosted in an embedded browser page. The page registers JavaScript
 * callbacks and hands over its form model. Each scan is checked on the server, and the returned
 * code type decides what happens: a seal, vehicle or route field is filled in, or a full sealing
 * record is uploaded. Successful uploads go into a capped in-memory history, and deleting from it
 * sends a DELETE record before the local entry is removed. setParam and SetConfigData supply the
 * device, login and sound values that every request and cue reads. SCANOBJECT is the shared form
 * state: scans fill it, uploads read it and clearData empties it, while websocket callbacks update
 * history status or announce parcel messages.
 */
using System;
using CommonUserControl;
using System.Windows.Forms;
using HttpTransport;
using BizEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.BusinessModel;
using CefSharp;
using MyWebSocket;
using LannoZo;
using System.Collections.Generic;
using System.Linq;
namespace ScanForSealCar
{
    /// <summary>
    /// All state here belongs to the instance except MAX_LIST_NUM, which is static. That one
    /// history cap is therefore shared by every instance and changes for all of them if one is
    /// changed.
    /// </summary>
    public class ScanForSealCarCore
    {
        /// <summary>
        /// Maps fixed key names to page callbacks. Each regist_ method overwrites its key, so a
        /// later registration replaces the earlier callback. Most reads below use ?. so a null
        /// entry skips the push instead of throwing.
        /// </summary>
        private LannoZo.CallbackDictionary callbackdic = new LannoZo.CallbackDictionary();
        #region 界面控件
        /// <summary>
        /// The page gets every status and error text through this key, including empty strings used
        /// to clear an earlier message.
        /// </summary>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }
        /// <summary>
        /// Registered callback receives the whole history list after every insert, delete or
        /// websocket status change.
        /// </summary>
        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }
        /// <summary>
        /// Registered callback receives the upload count as a list holding one pair under the key
        /// totalScanCount.
        /// </summary>
        public void regist_statisticaldata(IJavascriptCallback callback)
        {
            callbackdic["statisticaldatacallback"] = callback;
        }
        public void regist_ranklistupdate(IJavascriptCallback callback)
        {
            //显示流向图和排名表
            callbackdic["ranklistupdatecallback"] = callback; 
        }
        /// <summary>
        /// Passes the ranking entity straight to the ranking callback without changes; if that key
        /// holds null, nothing is sent.
        /// </summary>
        public void DisPlayRankList(NORRAREL.Automation.Model.BusinessModel.RankingListEntity rankingListEntity)
        {
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(rankingListEntity);
        }
        /// <summary>
        /// Registered callback receives SCANOBJECT each time scans, uploads or clearing change the
        /// form.
        /// </summary>
        public void regist_updateformdata(IJavascriptCallback callback)
        {
            callbackdic["updateformdatacallback"] = callback; 
        }
        #endregion

        /// <summary>
        /// Last message sent to the page. OutboundGetoffPortCallBack reads it to decide whether a
        /// new parcel message may replace it, so every path that shows an error also sets this
        /// field.
        /// </summary>
        private string scanReturnError = "";
        /// <summary>
        /// Text form of nTotalScanNum, rebuilt after each upload or delete before it is pushed to
        /// the page.
        /// </summary>
        private string totalScanNum = "";
        /// <summary>
        /// One transport instance serves code checks, frequency lookups and both upload kinds.
        /// </summary>
        private HttpTransport.MyHttpTransport myHttpTransport = new HttpTransport.MyHttpTransport();
        /// <summary>
        /// One player serves every cue. Each cue sets SoundLocation, then calls Load and Play, so
        /// the most recent cue decides which file is used.
        /// </summary>
        private System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();
        /// <summary>
        /// Sent as body.mac in upload records; set only through setParam.
        /// </summary>
        public string m_strMacAndIp = "";
        /// <summary>
        /// Used as devMac in code checks and uploads; empty until setParam runs.
        /// </summary>
        public string m_strMac = "";
        /// <summary>
        /// Sent as createTerminal in upload records.
        /// </summary>
        public string m_strIp = "";
        /// <summary>
        /// Upper bound on history entries. InsertDataToList removes one entry when the count
        /// reaches this value, which keeps the list at no more than this size.
        /// </summary>
        public static int MAX_LIST_NUM = 50;

        /// <summary>
        /// Sound file paths start empty and are filled only by SetConfigData, so a cue played
        /// before that uses an empty location.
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
        /// Stored by SetConfigData together with the scan system number, which stays -1 until then.
        /// </summary>
        private string m_strSystemType = "";
        private int m_iScanSystem = -1;
        /// <summary>
        /// Upload history shown on the page, newest first. Entries are matched by strCarCode when
        /// deleting or applying websocket status messages.
        /// </summary>
        private List<CODE_DATA＿SealCarForm> m_SealCar_DataList = new List<CODE_DATA＿SealCarForm>();
        /// <summary>
        /// Form model shared with the page. It is null until SendFormDataToNet or ScanAreaClick
        /// assigns it, and every method that reads its fields relies on that having happened.
        /// </summary>
        private InputDataModel SCANOBJECT;
        /// <summary>
        /// Login values copied in by setParam; the user code, employee name and org code from here
        /// go into every upload record.
        /// </summary>
        private HttpTransport.LoginData_Return m_stLoginReturn;
        public double m_IntVolumnWeightDenominator = -1.0F;
        /// <summary>
        /// Count of successful uploads in this session, raised by SendDataToServer and lowered by
        /// DeleteClick.
        /// </summary>
        private int nTotalScanNum = 0;
        /// <summary>
        /// Frequency name to frequency number from the latest route lookup; it holds at most one
        /// pair and is cleared by clearData.
        /// </summary>
        private Dictionary<string, string> dicLineFrequency = new Dictionary<string, string>();

        /// <summary>
        /// Running number for the next history entry, starting at 1.
        /// </summary>
        int index = 1;
        /// <summary>
        /// Only stores the form data from the page; the catch can only fire if the assignment
        /// itself throws, so this returns true.
        /// </summary>
        public bool SendFormDataToNet(InputDataModel val)//从js获取表单数据到界面
        {
            try
            {
                SCANOBJECT = val;
                return true;
            }
            catch(Exception e)
            {
                common.LogHelper.WriteLog("解车界面发送数据到界面出现错误" + e);
                return false;
            }
        }
        /// <summary>
        /// Entry point for one scan. It validates the raw input, asks the server what kind of code
        /// it is, and then branches on the returned queryNoType. Most branches finish by pushing
        /// SCANOBJECT back to the page.
        /// </summary>
        public void ScanAreaClick(InputDataModel Object)
        {
            // The form the page sends with the scan replaces the stored one, so any field the user
            // edited on the page takes effect for this scan.
            SCANOBJECT =Object;

            // Trim and upper-case apply only to the value sent to the server; the pattern check
            // below tests the raw input, so leading or trailing spaces make it fail.
            string strScanCode = SCANOBJECT.input_ScanCode.ToUpper().Trim();
            // Trimming happens before this test, so input made only of spaces, such as "   ",
            // becomes "" and gets the warning for empty input instead of reaching the pattern
            // check.
            if (strScanCode == "")
            {
                try
                {
                    // The warning cue plays before the message is pushed. If loading or playing
                    // throws, the catch sends a different text that also notes the missing sound.
                    soundPlayer.SoundLocation = strWarnVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                    scanReturnError = "输入为空";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError); 
                }
                catch (System.Exception)
                {
                    scanReturnError = "输入为空,警告提示音不存在";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }
                return;
            }
            else if (!System.Text.RegularExpressions.Regex.Match(SCANOBJECT.input_ScanCode, "^[A-Za-z0-9]+$").Success)
            {
                // Non-alphanumeric input shows a dialog, plays no sound and leaves the error
                // message unchanged.
                NorrarelControl.MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false);
                return;
            }

            // Clears the previous message on the page before the blocking server call, so an old
            // error does not stay on screen while the check runs.
            scanReturnError = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError); 

            try
            {
                Boolean bRet = true;
                Code_Check_Input stDriverCodeCheckInput = new Code_Check_Input();
                Code_Check_Return_Data stDriverCodeCheckReturn = new Code_Check_Return_Data();

                stDriverCodeCheckInput.devMac = m_strMac;
                stDriverCodeCheckInput.devType = "0";
                // The upper-cased, trimmed scan goes in queryValue; the other body fields are
                // fixed values sent as given.
                stDriverCodeCheckInput.body.queryValue = strScanCode;
                stDriverCodeCheckInput.body.queryType = "0";
                stDriverCodeCheckInput.body.viewType = "1";
                stDriverCodeCheckInput.body.extend1 = "";
                stDriverCodeCheckInput.body.extend2 = "";
                stDriverCodeCheckInput.body.extend3 = "";

                string strCheckRet = "";
                // CheckCode fills stDriverCodeCheckReturn through the ref argument and returns a
                // status string, and only "OK" counts as success.
                strCheckRet =myHttpTransport.CheckCode(stDriverCodeCheckInput, ref stDriverCodeCheckReturn);

                // The server text is pushed after every check, success or not, and the branches
                // below may replace it straight away.
                scanReturnError = stDriverCodeCheckReturn.respMessage;
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError); 

                // Any result other than "OK" stops here; an empty or null server message is taken
                // as the server being offline.
                if (strCheckRet != "OK")
                {
                    

                    try
                    {
                        // Fail cue for a rejected check; a missing file is reported, and the
                        // server text pushed just below then replaces that report.
                        soundPlayer.SoundLocation = strOperFailVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (System.Exception)
                    {
                        scanReturnError = "失败提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    }

                    bRet = false;

                    if (stDriverCodeCheckReturn.respMessage == "" || stDriverCodeCheckReturn.respMessage == null)                    {
                        scanReturnError = "服务器掉线";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError); 
                        common.LogHelper.WriteLog("ScanForResolveCar 服务器掉线", "");
                    }
                    else
                    {
                        scanReturnError = stDriverCodeCheckReturn.respMessage;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        common.LogHelper.WriteLog("ScanForResolveCar " + strCheckRet, "");
                    }
                    return;
                }

                // CODE0004 and CODE0018 both lead to a full sealing upload; for CODE0018 the scan
                // is the vehicle code and the tag number is looked up on the server first, for
                // CODE0004 the server's queryNo is used as the tag number directly.
                if(stDriverCodeCheckReturn.data.queryNoType == "CODE0004" || stDriverCodeCheckReturn.data.queryNoType == "CODE0018")
                {
                    // For CODE0018 the scan itself is the vehicle code, so it is stored as such
                    // before the tag number is looked up from it.
                    if(stDriverCodeCheckReturn.data.queryNoType == "CODE0018")
                    {
                        // The form is pushed now so the page shows the vehicle code even when the
                        // tag lookup below finds nothing and returns.
                        SCANOBJECT.input_CarCode = strScanCode;
                        // This call has no null check, so it throws if the page never registered
                        // the form-update callback; the outer catch then only logs it.
                        callbackdic["updateformdatacallback"].ExecuteAsync(SCANOBJECT); 
                        // Returns "" both when the server has no tag number and when the lookup
                        // throws, and both cases end with the same message.
                        string strCode = DoWithCarInfoCode(strScanCode);
                        if (string.IsNullOrEmpty(strCode))
                        {
                            scanReturnError = "未查询到车签号！";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            return;
                        }
                        // The looked-up tag number becomes the record key that the upload and the
                        // history both use.
                        SCANOBJECT.input_CarSignNum = strCode;
                    }
                    else
                        SCANOBJECT.input_CarSignNum = stDriverCodeCheckReturn.data.queryNo;
                        

                    // Validation runs after the tag number is filled in, so a missing rear seal or
                    // vehicle code stops the upload here with a fail sound and message, and the
                    // form keeps what was entered.
                    if (CheckMainData() == false)
                    {
                        // The validation message was already shown by CheckMainData; this push
                        // only keeps the page form in step with SCANOBJECT.
                        callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT); 
                        return;
                    }
                    
                    // The route is fetched by tag number only when the page has none yet;
                    // input_ScanCode is overwritten first because GetLineInfoByCarcodeRequest
                    // reads its query value from that field.
                    if (SCANOBJECT.input_LineNum == null || SCANOBJECT.input_LineNum == "")
                    {
                        SCANOBJECT.input_ScanCode = SCANOBJECT.input_CarSignNum;
                        NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.GetLineInfoByCarCodeRequest> stGetLineInfoByCarcodeRequest = GetLineInfoByCarcodeRequest(); 
                        // A new facade is created for each lookup, and nothing from it is kept
                        // between scans.
                        HttpFacade httpFacade = new HttpFacade();
                        NORRAREL.Automation.Model.HttpModel.BaseResponse<NORRAREL.Automation.Model.HttpModel.GetLineInfoByCarCodeResponse> httpClient = httpFacade.GetLineInfoByCarcode(stGetLineInfoByCarcodeRequest);
                        // A null response means no reply; otherwise the server message is shown
                        // and the upload is not attempted.
                        if (httpClient == null || httpClient.isSuccess == false)
                        {
                            scanReturnError = httpClient == null ? "服务器掉线" : httpClient.respMessage;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            return;
                        }

                        // A successful reply without data leaves the route empty and the upload
                        // goes ahead without it.
                        if (httpClient.data != null)
                        {
                            // Route number and name come from the reply; the number is sent as
                            // lineNo in the upload and the name is what the history keeps.
                            SCANOBJECT.input_LineNum = httpClient.data.lineNo;
                            SCANOBJECT.input_LineNumName = httpClient.data.lineName;
                            dicLineFrequency.Clear();
                            // Add throws on a duplicate key, so the dictionary is cleared first to
                            // hold only the one frequency of this lookup.
                            dicLineFrequency.Add(httpClient.data.frequencyName, httpClient.data.frequencyNo);
                        }
                    }
                    // On success SendDataToServer has already cleared the form and pushed it to
                    // the page, so only the failure path needs to resend the form here.
                    if (SendDataToServer() == false)
                    {
                        // The upload method has already shown its message; this push returns the
                        // unchanged form to the page so the user can try again.
                        callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
                        return;
                    }

                    try
                    {
                        // The success cue plays after SendDataToServer has cleared and pushed the
                        // form, so the page already shows an empty form when the sound starts.
                        soundPlayer.SoundLocation = strOperSuccessVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (System.Exception)
                    {
                        scanReturnError = "成功提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    }
                }

                else if (stDriverCodeCheckReturn.data.queryNoType == "CODE0020")
                {
                    // Seal codes fill the rear seal first, then the middle seal; once both are
                    // set, further seal scans only replace the rear seal.
                    if(SCANOBJECT.input_LastSignatureNum == string.Empty && SCANOBJECT.input_MidSignatureNum == string.Empty)
                    {
                        // First seal scan on an empty form becomes the rear seal.
                        SCANOBJECT.input_LastSignatureNum = strScanCode;
                        // The scan box is emptied so the next scan starts clean while the seal
                        // value stays on the form.
                        SCANOBJECT.input_ScanCode = "";
                    }
                    else if(SCANOBJECT.input_LastSignatureNum != string.Empty && SCANOBJECT.input_MidSignatureNum == string.Empty)
                    {
                        // Second seal scan becomes the middle seal.
                        SCANOBJECT.input_MidSignatureNum = strScanCode;
                        SCANOBJECT.input_ScanCode = "";
                    }
                    else if (SCANOBJECT.input_LastSignatureNum != string.Empty && SCANOBJECT.input_MidSignatureNum != string.Empty)
                    {
                        // With both seals set, a new scan replaces only the rear seal; the middle
                        // seal stays until clearData.
                        SCANOBJECT.input_LastSignatureNum = strScanCode;
                        SCANOBJECT.input_ScanCode = "";
                    }
                    // The three tests compare with string.Empty, not null. A null field, or an
                    // empty rear seal next to a set middle seal (rear "", middle "S1"), matches
                    // none of them. The scan is then not stored, yet this sound and the push below
                    // still run.
                    PlaySuccessSound();
                    // Returning here skips the shared push at the end of the try block, which is
                    // why this branch pushes by itself.
                    callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT); 
                    return;
                }

                else if(stDriverCodeCheckReturn.data.queryNoType == "CODE0021")
                {
                    // CODE0021 marks a route code, and its number and name are fetched with a
                    // second request.
                    LineFrequencys_Return_Data stLineFrequencysReturn = new LineFrequencys_Return_Data();
                    // The same request object is reused with queryType switched to "1" to ask for
                    // route frequencies instead of a code check.
                    stDriverCodeCheckInput.body.queryType = "1";
                    string strLineFrequencyCheckRet = "";
                    // ChecklineFrequencys fills stLineFrequencysReturn through ref and returns
                    // "OK" on success, like CheckCode.
                    strLineFrequencyCheckRet = myHttpTransport.ChecklineFrequencys(stDriverCodeCheckInput, ref stLineFrequencysReturn);

                    // This shows the message of the earlier code check, not of the frequency
                    // lookup; the lookup's own message is shown only on failure.
                    scanReturnError = stDriverCodeCheckReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                    if (strLineFrequencyCheckRet != "OK")
                    {
                        
                        try
                        {
                            soundPlayer.SoundLocation = strOperFailVoice;
                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch (System.Exception)
                        {
                            scanReturnError = "失败提示音不存在";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        }
                        bRet = false;
                        // On failure the lookup's own message replaces the check message that was
                        // just shown.
                        scanReturnError = stLineFrequencysReturn.respMessage;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        // strCheckRet can only be "OK" here, since every other result returned
                        // earlier, so this log line carries that text and not the lookup's result.
                        common.LogHelper.WriteLog("ScnForSealCar:" + strCheckRet, "");
                    }
                    else
                    {
                        try
                        {
                            soundPlayer.SoundLocation = strOperSuccessVoice;
                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch (System.Exception)
                        {
                            scanReturnError = "成功提示音不存在";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        }
                        // The route number comes from queryNo and the name from extend1; the
                        // filled form is pushed by the shared push after this chain.
                        SCANOBJECT.input_LineNum = stLineFrequencysReturn.data.queryNo;
                        SCANOBJECT.input_LineNumName = stLineFrequencysReturn.data.extend1;
                    }
                }

                else if (stDriverCodeCheckReturn.data.queryNoType == "CODE0018")
                {
                    SCANOBJECT.input_CarCode = strScanCode;
                    PlaySuccessSound();
                }
                else
                {
                    // Any other code type is rejected with a message and the fail cue, but the
                    // form is still pushed below without changes.
                    scanReturnError = "输入非法的签封或车签";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    try
                    {
                        soundPlayer.SoundLocation = strOperFailVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (System.Exception)
                    {
                        scanReturnError = "失败提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    }
                }
                // Shared push for the route-code and rejected branches, so the page shows what
                // those branches left in SCANOBJECT.
                callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
            }
            catch (System.Exception ex)
            {
                // Any exception from the requests or form access only reaches the log, and the
                // page keeps whatever message it last received.
                common.LogHelper.WriteLog("ScanForResolveCar tbx_scanArea_KeyPress crash!" + ex);
            }
        }
        /// <summary>
        /// Asks the server for the tag number that belongs to a vehicle code. It returns the
        /// reply's extend1, or "" when that property is missing or anything throws.
        /// </summary>
        private string DoWithCarInfoCode(string carCodeInfo)
        {
            string strCpNO = string.Empty;
            try
            {
                // The body is a loose JObject with fixed query fields and the vehicle code in
                // queryValue; the other values are sent as given.
                JObject obj = new JObject();
                obj.Add("queryValue", carCodeInfo);
                obj.Add("queryType", "30");
                obj.Add("viewType", "");
                obj.Add("extend1", "1");
                obj.Add("extend2", "");
                obj.Add("extend3", "");

                // This request takes its device fields from Global.GlobalConfig and not from
                // m_strMac, which the code check uses.
                NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject> request =
                        new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>()
                        {
                            devMac = Global.GlobalConfig.LocalMac,
                            devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                            body = obj
                        };
                HttpFacade httpFacace = new HttpFacade();
                // If the response or its data is null this throws, and the catch logs it and
                // returns an empty string, which the caller treats as no tag number found.
                JObject result = httpFacace.GetCqNoByCpNo(request).data;
                // Property gives null when extend1 is absent, so strCpNO stays "". If extend1 is
                // present but JSON null, Value<string> yields null, and the caller's IsNullOrEmpty
                // check treats that as not found too.
                if(result.Property("extend1")!=null)
                {
                    strCpNO = result.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("发车 DoWithCarInfoCode"+ex);
            }

            return strCpNO;
        }
        /// <summary>
        /// Removes every history entry whose strCarCode equals strCode and then pushes the list.
        /// </summary>
        public void deleteDataFromList(string strCode)
        {
            
            // The count is taken again on each pass because removals shrink the list while the
            // loop runs.
            for (int index = 0; index < (from m in m_SealCar_DataList select m).Count();index++)
            {
                if(m_SealCar_DataList[index].strCarCode == strCode)
                {
                    // Stepping index back after RemoveAt makes the loop check the element that
                    // moved into the freed slot. With [A, A, B] and code A, the first A goes at
                    // index 0, index drops to -1 and rises back to 0. The second A is then
                    // removed, leaving [B].
                    m_SealCar_DataList.RemoveAt(index--);
                }
            }
            UpdateMyDataView();
        }


        /// <summary>
        /// Websocket result for a sealed vehicle. Every history entry with a matching waybill
        /// number gets the message as its state, and the list is pushed even when nothing matched.
        /// </summary>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            for (int index = 0; index < m_SealCar_DataList.Count; index++)
            {
                if (m_SealCar_DataList[index].strCarCode == stReturnData.wayBillNo)
                {
                    m_SealCar_DataList[index].strState = stReturnData.message;
                }
            }
            UpdateMyDataView();
        }
        /// <summary>
        /// Pushes the current history to the page; always returns true.
        /// </summary>
        private bool UpdateMyDataView()
        {
            callbackdic["datahistorycallback"]?.ExecuteAsync(m_SealCar_DataList);

            return true;
        }
        /// <summary>
        /// Copies the sound paths and system settings given by the caller; always returns true and
        /// does not check whether the files exist.
        /// </summary>
        public bool SetConfigData(HttpTransport.SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;
            this.m_iScanSystem = iSysType;
            this.m_strSystemType = strSystemType;
            return true;
        }

        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // These three address values are read by the request builders on every check and
            // upload.
            this.m_strMacAndIp = strMacAndIp;
            this.m_strMac = strMac;
            this.m_strIp = strIp;
            // m_stLoginReturn is assigned field by field and is never created here, so this works
            // only if LoginData_Return is a value type.
            this.m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            this.m_stLoginReturn.orgName = stLoginReturn.orgName;
            this.m_stLoginReturn.userCode = stLoginReturn.userCode;
            this.m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            return true;
        }
        /// <summary>
        /// Websocket result for a sorting port. Only parcels with lattice number 0 change the
        /// message or play a cue.
        /// </summary>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // Only results with lattice number 0 are announced; any other value leaves the message
            // and sound unchanged.
            if (stReturnData.data.latticeNo == 0) // == 0时表示该格口没有进入布道系统的包裹
            {
                // A cue plays only when the last message was empty or a success text, so an
                // earlier error stays on screen and is not overwritten.
                if (scanReturnError == "操作成功" || scanReturnError == "" || scanReturnError == "请求成功")
                {
                    soundPlayer.SoundLocation = strOperSuccessVoice;
                    // daTouBi values -1, -2 and -3 each get their own message; only -1 switches to
                    // the wanted-parcel sound, the rest play the success sound.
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
                        // Any other daTouBi value, including null or empty, is shown after the
                        // no-port text together with the waybill number.
                        scanReturnError = "无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo;
                    }
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (System.Exception)
                    {
                        // A missing sound file replaces the parcel text, and this replacement is
                        // what the push below sends.
                        scanReturnError = "失败提示音不存在";
                    }
                }


                // Runs for every lattice 0 result, so when an earlier error blocked the cue, that
                // same error is sent to the page again.
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
            }
        }

        /// <summary>
        /// Checks the three fields an upload cannot do without, in this order: rear seal, tag
        /// number, vehicle code. The middle seal, route and loading volume are not checked. It
        /// returns false after a fail cue and one message, and true when all three are set.
        /// </summary>
        private bool CheckMainData()
        {
            bool bcheckFailed = false;
            string strMgsText = "";
            // Checks stop at the first empty field, so only one message is shown even when several
            // fields are missing.
            if (string.IsNullOrEmpty(SCANOBJECT.input_LastSignatureNum))
            {
                strMgsText = "后门签封号不能为空";
                bcheckFailed = true;
            }
            else if (string.IsNullOrEmpty(SCANOBJECT.input_CarSignNum))
            {
                strMgsText = "车牌号码不能为空";
                bcheckFailed = true;
            }
            else if (string.IsNullOrEmpty(SCANOBJECT.input_CarCode))
            {
                strMgsText = "车辆条形码不能为空";
                bcheckFailed = true;
            }
            // On failure the cue plays first, so the page ends with the field message rather than
            // a sound problem.
            if (bcheckFailed)
            {
                try
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                }
                catch (System.Exception)
                {
                    scanReturnError = "失败提示音不存在";
                    // The message about the missing sound file is overwritten right after by the
                    // validation message.
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }
                // Only the first missing field is named. With the rear seal set and both the tag
                // number and vehicle code empty, the message names the tag number.
                scanReturnError = strMgsText;
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError); 
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the route lookup from input_ScanCode, upper-cased and trimmed. The query type is
        /// fixed and the view and extend fields are null, so callers must put the tag number into
        /// input_ScanCode first.
        /// </summary>
        private NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.GetLineInfoByCarCodeRequest> GetLineInfoByCarcodeRequest()
        {
            string strWayBillNo = SCANOBJECT.input_ScanCode.ToUpper().Trim();
            NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.GetLineInfoByCarCodeRequest> request = new NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.GetLineInfoByCarCodeRequest>()
            {
                devMac = Global.GlobalConfig.LocalMac, 
                devType = "0",
                body = new NORRAREL.Automation.Model.HttpModel.GetLineInfoByCarCodeRequest()
                {
                    queryValue = strWayBillNo,
                    queryType = "26",
                    viewType = null,
                    extend1 = null,
                    extend2 = null,
                    extend3 = null
                }
            };
            return request;
        }
        /// <summary>
        /// Plays the success cue and ignores every exception, so unlike the other cues a missing
        /// file shows no message.
        /// </summary>
        void PlaySuccessSound()
        {
            try
            {
                soundPlayer.SoundLocation = strOperSuccessVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Builds a queue record from a measured package: it copies code, size, weight, mac and
        /// data type, and takes the tag number from the current form. The remaining fields are set
        /// to fixed empty values, with RecvType "0".
        /// </summary>
        Package_DataByQueue SetPackageQueueModel(Package_Data package_Data)
        {
            BizEntity.Package_DataByQueue stPackageData = new BizEntity.Package_DataByQueue();
            stPackageData.code = package_Data.code;

            stPackageData.height = package_Data.height;
            stPackageData.weight = package_Data.weight;
            stPackageData.length = package_Data.length;
            stPackageData.width = package_Data.width;
            stPackageData.mac = package_Data.mac;
            stPackageData.DataType = package_Data.DataType;
            stPackageData.CarSignNum = SCANOBJECT.input_CarSignNum;
            stPackageData.PreviousWebPoint = "";
            stPackageData.NextWebPoint = "";
            stPackageData.PutinWeight = "";
            stPackageData.VolumnWeight = "";
            stPackageData.cbxFee = null;
            stPackageData.EffectiveTypeCode = "";
            stPackageData.RecvType = "0";
            return stPackageData;
        }
        /// <summary>
        /// Repeats the scan branching for a given code but plays no sounds and does not push the
        /// form to the page after changes.
        /// </summary>
        private void tbx_LineNum_ValueChanged(string id, string content)//这并未调用
        {

            // The page message is cleared before anything else, even for an empty id that returns
            // at once.
            scanReturnError = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }
                Boolean bRet = true;
                Code_Check_Input stDriverCodeCheckInput = new Code_Check_Input();
                Code_Check_Return_Data stDriverCodeCheckReturn = new Code_Check_Return_Data();

                stDriverCodeCheckInput.devMac = m_strMac;
                stDriverCodeCheckInput.devType = "0";
                stDriverCodeCheckInput.body.queryValue = id;
                stDriverCodeCheckInput.body.queryType = "0";
                stDriverCodeCheckInput.body.viewType = "1";
                stDriverCodeCheckInput.body.extend1 = "";
                stDriverCodeCheckInput.body.extend2 = "";
                stDriverCodeCheckInput.body.extend3 = "";

                string strCheckRet = "";
                strCheckRet = myHttpTransport.CheckCode(stDriverCodeCheckInput, ref stDriverCodeCheckReturn);

                scanReturnError = stDriverCodeCheckReturn.respMessage;
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                if (strCheckRet != "OK")
                {
                    bRet = false;
                    if (stDriverCodeCheckReturn.respMessage == "" || stDriverCodeCheckReturn.respMessage == null)
                    {
                        scanReturnError = "服务器掉线";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        common.LogHelper.WriteLog("ScanForResolveCar 服务器掉线", "");
                    }
                    else
                    {
                        scanReturnError = stDriverCodeCheckReturn.respMessage;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        common.LogHelper.WriteLog("ScanForResolveCar " + strCheckRet, "");
                    }
                    return;
                }



                else if (stDriverCodeCheckReturn.data.queryNoType == "CODE0004")
                {
                    // Only CODE0004 leads to an upload here; the server's queryNo becomes the tag
                    // number and no route lookup is done.
                    SCANOBJECT.input_CarSignNum = stDriverCodeCheckReturn.data.queryNo;
                    if (CheckMainData() == false)
                    {
                        return;
                    }
                    if (SendDataToServer() == false)
                    {
                        return;
                    }

                }
                else if (stDriverCodeCheckReturn.data.queryNoType == "CODE0020")
                {
                    // Same seal order as a scan: rear first, then middle, then the rear is
                    // replaced; each case returns right after storing.
                    if (SCANOBJECT.input_LastSignatureNum == string.Empty && SCANOBJECT.input_MidSignatureNum == string.Empty)
                    {
                        SCANOBJECT.input_LastSignatureNum = id;
                        return;
                    }
                    else if (SCANOBJECT.input_LastSignatureNum != string.Empty && SCANOBJECT.input_MidSignatureNum == string.Empty)
                    {
                        SCANOBJECT.input_MidSignatureNum = id;
                        return;
                    }
                    else if (SCANOBJECT.input_LastSignatureNum != string.Empty && SCANOBJECT.input_MidSignatureNum != string.Empty)
                    {
                        SCANOBJECT.input_LastSignatureNum = id;
                        return;
                    }
                }
                else if (stDriverCodeCheckReturn.data.queryNoType == "CODE0021")
                {
                    LineFrequencys_Return_Data stLineFrequencysReturn = new LineFrequencys_Return_Data();
                    stDriverCodeCheckInput.body.queryType = "1";
                    string strLineFrequencyCheckRet = "";
                    strLineFrequencyCheckRet = myHttpTransport.ChecklineFrequencys(stDriverCodeCheckInput, ref stLineFrequencysReturn);

                    scanReturnError = stDriverCodeCheckReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                    if (strLineFrequencyCheckRet != "OK")
                    {
                        bRet = false;
                        scanReturnError = stLineFrequencysReturn.respMessage;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        common.LogHelper.WriteLog("ScnForSealCar:" + strCheckRet, "");
                    }
                    else
                    {
                        SCANOBJECT.input_LineNum = stLineFrequencysReturn.data.queryNo;
                        SCANOBJECT.input_LineNumName = stLineFrequencysReturn.data.extend1;
                    }
                }

                else if (stDriverCodeCheckReturn.data.queryNoType == "CODE0018")
                {
                    // Stores the vehicle code only, without looking up a tag number.
                    SCANOBJECT.input_CarCode = id;

                }
                else
                {
                    scanReturnError = "输入非法的签封或车签";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }
            }
            catch (System.Exception ex)
            {
                common.LogHelper.WriteLog("选择线路：" + ex);
            }
        }

        /// <summary>
        /// Uploads the current form as a NEW record. On success it adds a history entry, clears the
        /// form, updates the counter and returns true. On any failure it returns false and leaves
        /// the form and history as they were.
        /// </summary>
        public bool SendDataToServer()
        {
            int iRet = -1;
            // Upload result: 0 success, 1 failure, 2 server code 101; any nonzero result keeps the
            // form and history unchanged.
            iRet = UploadDataToServer(SCANOBJECT.input_CarSignNum, 139, "NEW");
            // Results 1 and 2 count as failures here; any other value, in practice 0, goes on to
            // the success steps.
            if ((iRet == 1) || (iRet == 2))
            {
                // Result 2 skips the fail sound; the server message is already shown by the upload
                // method.
                if (iRet != 2)
                {
                    try
                    {
                        soundPlayer.SoundLocation = strOperFailVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (System.Exception)
                    {
                        scanReturnError = "失败提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    }
                }

                // The form is not cleared on failure, so the caller can push it back and the user
                // can retry with the same values.
                return false;
            }

            // The history entry is built from the form fields, so it must be taken before
            // clearData empties them.
            InsertDataToList();

            // clearData also pushes the emptied form to the page, which is why the success path in
            // ScanAreaClick needs no push of its own.
            clearData();

            // The counter counts only successful uploads in this session; deletions lower it but
            // never below zero.
            nTotalScanNum++;
            totalScanNum =  nTotalScanNum.ToString();
            // The page gets the new total as a single key and value pair.
            List<KeyValuePair<string, string> > strList = new List<KeyValuePair<string, string>>();
            strList.Add(new KeyValuePair<string, string>("totalScanCount", totalScanNum));
            callbackdic["statisticaldatacallback"]?.ExecuteAsync(strList);
            return true;
        }
        /// <summary>
        /// Adds the current form as the newest history entry, dropping one entry first when the
        /// list is full, then pushes the list.
        /// </summary>
        public void InsertDataToList()
        {
            if ((from m in m_SealCar_DataList select m).Count() >= MAX_LIST_NUM)
            {
                // With a full list this drops the entry at index MAX_LIST_NUM - 1, the oldest one,
                // since new entries are inserted at the front; with the default of 50 the list
                // then holds 49 before the insert brings it back to 50.
                m_SealCar_DataList.RemoveAt((int)(MAX_LIST_NUM - 1));//删除最后一个元素!!

            }
            // The entry is filled from SCANOBJECT, so this must run before the form is cleared.
            CODE_DATA＿SealCarForm stSealCarCodeData = new CODE_DATA＿SealCarForm();
            GetDataFromInterface(ref stSealCarCodeData);
            // Newest entries go to index 0, so the history shown on the page is in reverse scan
            // order.
            m_SealCar_DataList.Insert(0, stSealCarCodeData);
            UpdateMyDataView();
        }
        /// <summary>
        /// Copies the current form into a history entry, stamps it with time, state and running
        /// number, and always returns true.
        /// </summary>
        private bool GetDataFromInterface(ref CODE_DATA＿SealCarForm stSealCarCodeData)
        {
            // The tag number is the key that delete and status updates look up in the history.
            stSealCarCodeData.strCarCode = SCANOBJECT.input_CarSignNum;
            stSealCarCodeData.strBackSigntureCode = SCANOBJECT.input_LastSignatureNum;

            // Stores the route name; UploadDataFromDgvToServer sends this value as lineNo in the
            // DELETE record.
            stSealCarCodeData.strLineNo = SCANOBJECT.input_LineNumName;
            // The frequency is always stored as null, so the delete upload sends a null
            // frequencyNo.
            stSealCarCodeData.strLineFrequency = null;
            stSealCarCodeData.strCarCodeInfo = SCANOBJECT.input_CarCode;
            stSealCarCodeData.strMidSigntureCode = SCANOBJECT.input_MidSignatureNum;
            stSealCarCodeData.strLoadingVolume = SCANOBJECT.input_LoadingVolume;
            // Local time from common.Clock in year-month-day, 24-hour form for display on the
            // page.
            stSealCarCodeData.strResolveTime = common.Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss");
            // Starting state for a new entry; OutboundGetoffCallBack may later replace it with a
            // websocket message.
            stSealCarCodeData.strState = "已上传";
            stSealCarCodeData.strTip = "";
            // index is a running number per entry for this session and keeps counting after
            // entries are deleted or dropped.
            stSealCarCodeData.index = index;
            index++;

            return true;
        }


        /// <summary>
        /// Looks up the history entry by the code of the row the page sent, uploads a DELETE record
        /// for it, and updates list, form and counter only when the server accepts.
        /// </summary>
        public void DeleteClick(CODE_DATA＿SealCarForm cODE_DATASealCarForm)
        {
            string strCode = cODE_DATASealCarForm.strCarCode;
            // Takes the first entry with that code; deleteDataFromList later removes every entry
            // with it.
            CODE_DATA＿SealCarForm cODE_DATASingleScanForm = (from m in m_SealCar_DataList where m.strCarCode == strCode select m).FirstOrDefault();
            // If no entry has that code, FirstOrDefault gives null and the upload throws; its
            // catch turns that into result 1, so nothing is deleted.
            if (UploadDataFromDgvToServer(cODE_DATASingleScanForm) == 0)
            {
                // The local entry is removed only after the server accepts the DELETE record, so a
                // failed delete keeps the history in step with the server.
                deleteDataFromList(strCode);

                // Deleting also empties the current form and pushes it, so any unsent values on
                // the page are lost.
                clearData();
                scanReturnError = "删除成功！";
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                common.LogHelper.WriteLog("ScanGetOff_Delete:Barcode " + cODE_DATASingleScanForm.strCarCode + " is Deleted", "");

                // Guards against going negative when entries from before the counter started are
                // deleted.
                if(nTotalScanNum >0)
                {
                    nTotalScanNum--;
                }
                totalScanNum = nTotalScanNum.ToString();
                List<KeyValuePair<string, string>> strList = new List<KeyValuePair<string, string>>();
                strList.Add(new KeyValuePair<string, string>("totalScanCount", totalScanNum));
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(strList);
            }
        }
        /// <summary>
        /// Empties every form field except input_ScanCode and pushes the form to the page.
        /// </summary>
        private void clearData()
        {

            SCANOBJECT.input_LineNum = string.Empty;
            SCANOBJECT.input_LastSignatureNum = string.Empty;
            SCANOBJECT.input_MidSignatureNum = string.Empty;
            SCANOBJECT.input_LoadingVolume = string.Empty;
            SCANOBJECT.input_LineNumName = string.Empty;
            SCANOBJECT.input_CarSignNum = string.Empty;
            SCANOBJECT.input_CarCode = string.Empty;

            callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
            // Cleared after the form push; the frequency dictionary is not sent to the page.
            dicLineFrequency.Clear();
        }
        /// <summary>
        /// 上传数据到服务器
        /// </summary>
        /// <returns>
        /// //0：成功
        /// 1：失败
        /// 2；单号不存在
        /// </returns>
        private int UploadDataFromDgvToServer(CODE_DATA＿SealCarForm dataGridViewRow)
        {
            int iRet = -1;

            try
            {
                ScanForResolveCar_Input stDriverInput = new ScanForResolveCar_Input();
                Return_Common stDriverReturn = new Return_Common();

                stDriverInput.devMac = m_strMac;
                stDriverInput.devType = "0";
                // The fixed header values match those of the NEW upload, so the two requests
                // differ mainly in auxOpCode and in where the field values come from.
                stDriverInput.body.mac = m_strMacAndIp;
                stDriverInput.body.aviType = 0;
                stDriverInput.body.trace = 0;
                stDriverInput.body.isFirstTransfer = 1;
                stDriverInput.body.mty = "0100";
                //服务器对象
                stDriverInput.body.opRecord.auxOpCode = "DELETE";
                stDriverInput.body.opRecord.auxRouteCode = "";
                stDriverInput.body.opRecord.createTerminal = m_strIp;
                // Converts local now to Unix milliseconds: 621355968000000000 is the tick count of
                // 1970-01-01 UTC, and 10000 ticks make one millisecond, so 1970-01-01 00:00:01 UTC
                // gives 10000000 / 10000 = 1000.
                stDriverInput.body.opRecord.createTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                stDriverInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stDriverInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                stDriverInput.body.opRecord.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();
                stDriverInput.body.opRecord.expType = 40;
                stDriverInput.body.opRecord.feeAmt = "";
                stDriverInput.body.opRecord.feeFlag = 0;
                // Route fields come from the stored entry: frequency as saved, which is null, and
                // lineNo holding the route name.
                stDriverInput.body.opRecord.frequencyNo = dataGridViewRow.strLineFrequency;
                stDriverInput.body.opRecord.lineNo = dataGridViewRow.strLineNo;
                stDriverInput.body.opRecord.modifyOrgCode = "";
                stDriverInput.body.opRecord.modifyTerminal = "";
                stDriverInput.body.opRecord.modifyTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                stDriverInput.body.opRecord.modifyUserCode = "";
                stDriverInput.body.opRecord.modifyUserName = "";
                stDriverInput.body.opRecord.nextOrgCode = "";
                stDriverInput.body.opRecord.opCode = 139;
                stDriverInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stDriverInput.body.opRecord.pkgQty = 1;
                stDriverInput.body.opRecord.refId = "";
                stDriverInput.body.opRecord.remark = "10010001";
                stDriverInput.body.opRecord.routeCode = "";
                stDriverInput.body.opRecord.status = "";
                stDriverInput.body.opRecord.transferStatus = 0;
                stDriverInput.body.opRecord.uploadTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                // The plate goes from strCarCodeInfo and the waybill from strCarCode, which
                // mirrors how GetDataFromInterface filled them from the form.
                stDriverInput.body.opRecord.vehiclePlateNo = dataGridViewRow.strCarCodeInfo;
                stDriverInput.body.opRecord.waybillNo = dataGridViewRow.strCarCode;
                stDriverInput.body.opRecord.customData.backGateSealNo = dataGridViewRow.strBackSigntureCode;
                stDriverInput.body.opRecord.customData.createTimeStr = "";
                stDriverInput.body.opRecord.customData.driverNo = "";
                stDriverInput.body.opRecord.customData.expCheckResults = "";
                stDriverInput.body.opRecord.customData.expOrgDbInfoDto = "";
                stDriverInput.body.opRecord.customData.isSupportFrontDb = "";
                stDriverInput.body.opRecord.customData.midGateSealNo = dataGridViewRow.strMidSigntureCode;
                stDriverInput.body.opRecord.customData.modifyTimeStr = "";
                stDriverInput.body.opRecord.customData.newModule = "false";
                stDriverInput.body.opRecord.customData.opOrgType = "";
                stDriverInput.body.opRecord.customData.sealBreakReason = "";
                stDriverInput.body.opRecord.customData.sealStatus = "";
                stDriverInput.body.opRecord.customData.snNo = "test";
                stDriverInput.body.opRecord.customData.traceStatus = "";
                stDriverInput.body.opRecord.customData.uploadTimeStr = "";
                stDriverInput.body.opRecord.customData.volume = "0";
                stDriverInput.body.opRecord.customData.extend1 = "";
                stDriverInput.body.opRecord.customData.extend2 = "";

                string strUploadRet = "";
                // TruckOperation fills stDriverReturn through ref and returns "OK" on success.
                strUploadRet =myHttpTransport.TruckOperation(stDriverInput, ref stDriverReturn);

                if (strUploadRet != "OK")
                {
                    scanReturnError = stDriverReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                    // respcode 101 is reported as 2 so callers can tell it from other failures;
                    // both paths show the server message.
                    if (stDriverReturn.respcode == "101")
                    {
                        // Returning here skips the log line below, so a code 101 failure appears
                        // only on the page.
                        iRet = 2;
                        return iRet;
                    }
                    common.LogHelper.WriteLog("ScanForResolveCar " + strUploadRet, "");
                    iRet = 1;
                    return iRet;
                }

                // On success the local clock is synced to the server time from the response.
                common.ToolsOpearation.RefreshLoaclTime(stDriverReturn.data.serverTime);

                // Reached only when the server replied OK and the time sync did not throw.
                iRet = 0;

            }
            catch (System.Exception ex)
            {
                // Any exception, including a null entry passed in by DeleteClick or a reply
                // without data, ends as result 1.
                common.LogHelper.WriteLog("ScanForResolveCar UploadDataToServer crash! " + ex);
                iRet = 1;
            }

            return iRet;
        }
        /// <summary>
        /// Uploads the current form with the given opCode and auxOpCode. strwaybillNo is used only
        /// in the Crazy-mode log, while the record's waybillNo always comes from input_CarSignNum.
        /// </summary>
        private int UploadDataToServer(string strwaybillNo, int opCode, string strauxOpCode)
        {
            int iRet = -1;

            try
            {
                ScanForResolveCar_Input stDriverInput = new ScanForResolveCar_Input();
                Return_Common stDriverReturn = new Return_Common();


                stDriverInput.devMac = m_strMac;
                stDriverInput.devType = "0";
                stDriverInput.body.mac = m_strMacAndIp;
                stDriverInput.body.aviType = 0;
                stDriverInput.body.trace = 0;
                stDriverInput.body.isFirstTransfer = 1;
                stDriverInput.body.mty = "0100";
                //服务器对象
                stDriverInput.body.opRecord.auxOpCode = strauxOpCode;
                stDriverInput.body.opRecord.auxRouteCode = "";
                stDriverInput.body.opRecord.createTerminal = m_strIp;
                // Same Unix-millisecond conversion as in the delete upload; create, modify and
                // upload times are each read from the clock separately and can differ by a few
                // milliseconds.
                stDriverInput.body.opRecord.createTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                stDriverInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stDriverInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                stDriverInput.body.opRecord.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();
                stDriverInput.body.opRecord.expType = 40;
                stDriverInput.body.opRecord.feeAmt = "";
                stDriverInput.body.opRecord.feeFlag = 0;
                stDriverInput.body.opRecord.frequencyNo =null;
                // Sends the route number from the form, which is empty when neither a route scan
                // nor the tag lookup supplied one.
                stDriverInput.body.opRecord.lineNo = SCANOBJECT.input_LineNum;
                stDriverInput.body.opRecord.modifyOrgCode = "";
                stDriverInput.body.opRecord.modifyTerminal = "";
                stDriverInput.body.opRecord.modifyTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                stDriverInput.body.opRecord.modifyUserCode = "";
                stDriverInput.body.opRecord.modifyUserName = "";
                stDriverInput.body.opRecord.nextOrgCode = "";
                stDriverInput.body.opRecord.opCode = opCode;
                stDriverInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stDriverInput.body.opRecord.pkgQty = 1;
                stDriverInput.body.opRecord.refId = "";
                stDriverInput.body.opRecord.remark = "10010001";
                stDriverInput.body.opRecord.routeCode = "";
                stDriverInput.body.opRecord.status = "";
                stDriverInput.body.opRecord.transferStatus = 0;
                stDriverInput.body.opRecord.uploadTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                // Vehicle code, tag number and both seals are all read from SCANOBJECT at this
                // moment, so the form must not be cleared before this call.
                stDriverInput.body.opRecord.vehiclePlateNo = SCANOBJECT.input_CarCode;
                stDriverInput.body.opRecord.waybillNo = SCANOBJECT.input_CarSignNum;
                stDriverInput.body.opRecord.customData.backGateSealNo = SCANOBJECT.input_LastSignatureNum;
                stDriverInput.body.opRecord.customData.createTimeStr = "";
                stDriverInput.body.opRecord.customData.driverNo = "";
                stDriverInput.body.opRecord.customData.expCheckResults = "";
                stDriverInput.body.opRecord.customData.expOrgDbInfoDto = "";
                stDriverInput.body.opRecord.customData.isSupportFrontDb = "";
                stDriverInput.body.opRecord.customData.midGateSealNo = SCANOBJECT.input_MidSignatureNum;
                stDriverInput.body.opRecord.customData.modifyTimeStr = "";
                stDriverInput.body.opRecord.customData.newModule = "false";
                stDriverInput.body.opRecord.customData.opOrgType = "";
                // The loading volume is sent in the sealBreakReason field; volume itself is always
                // sent as "0".
                stDriverInput.body.opRecord.customData.sealBreakReason = SCANOBJECT.input_LoadingVolume;
                stDriverInput.body.opRecord.customData.sealStatus = "";
                stDriverInput.body.opRecord.customData.snNo = "test";
                stDriverInput.body.opRecord.customData.traceStatus = "";
                stDriverInput.body.opRecord.customData.uploadTimeStr = "";
                stDriverInput.body.opRecord.customData.volume = "0";
                stDriverInput.body.opRecord.customData.extend1 = "";
                stDriverInput.body.opRecord.customData.extend2 = "";

                string strUploadRet = "";
                strUploadRet =myHttpTransport.TruckOperation(stDriverInput, ref stDriverReturn);

                if (strUploadRet != "OK")
                {
                    // In Crazy mode each failed upload is also written to a separate asynchronous
                    // log with the waybill number and the server message.
                    if (common.ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type == BizEntity.ModeType.Crazy)
                    {
                        common.LogForCrazy.WriteLogAsyn(strwaybillNo + "," + stDriverReturn.respMessage);
                    }

                    scanReturnError = stDriverReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                    // Code 101 returns 2 without writing the general log line; the server text was
                    // already pushed above.
                    if (stDriverReturn.respcode == "101")
                    {
                        iRet = 2;
                        return iRet;
                    }
                    common.LogHelper.WriteLog("ScanForResolveCar " + strUploadRet, "");
                    iRet = 1;
                    return iRet;
                }

                // If the reply carries no data object, this line throws, and the catch turns the
                // upload into result 1 even though the status was OK.
                common.ToolsOpearation.RefreshLoaclTime(stDriverReturn.data.serverTime);

                iRet = 0;

            }
            catch (System.Exception ex)
            {
                // Any exception while building or sending the record ends as result 1, so
                // SendDataToServer plays the fail cue.
                common.LogHelper.WriteLog("ScanForResolveCar UploadDataToServer crash! " + ex);
                iRet = 1;
            }

            return iRet;
        }


    }

}
