/*
 * Drives a vehicle-unloading scan station. It takes scanned codes and form data from an embedded
 * browser page, asks a server to classify each code, and collects a car-sign number and up to two
 * seal numbers into the shared form object. From that form it uploads an operation record. Results
 * go back to the page only through JavaScript callbacks registered by name in callbackdic, while
 * the two Label objects hold the current message and scan count in memory. setParam and
 * SetConfigData must supply device identity, login data and sound paths, and a form object must
 * arrive through SendFormDataToNet or ScanAreaClick before uploads or package handling run, since
 * those read SCANOBJECT. Successful uploads become rows in a history of at most 50 entries, newest
 * first, which deletions and websocket callbacks later change.
 */
using BizEntity;
using common;
using CommonUserControl;
using Global;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CefSharp;
using NorrarelControl;
using LannoZo;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.BusinessModel;

namespace ScanForResolveCar
{
    /// <summary>
    /// All methods share SCANOBJECT, the history list, the counters and the message label as
    /// instance state; methods change SCANOBJECT in place and push it back to the page through
    /// updateformdatacallback instead of returning it.
    /// </summary>
    public class ScanForResolveCarCore
    {
        /// <summary>
        /// Obtained from HKSocket.GetHKSocket in the constructor; setPackageData sends its
        /// Crazy-mode result through it.
        /// </summary>
        private HKSocket HKSocket;
        private DateTime TimeNow;

        /// <summary>
        /// Upload history shown on the page, newest row at index 0; InsertDataToList caps it at 50
        /// rows, DeleteClick removes rows and OutboundGetoffCallBack rewrites their state text, and
        /// after each change the whole list is sent to datahistorycallback.
        /// </summary>
        public BindingList<QueueResolveCarEntityForm> DataHistory { get; set; } = new BindingList<QueueResolveCarEntityForm>();

        /// <summary>
        /// Only orgCode, orgName, userCode and employeeName are filled, by setParam; the uploads
        /// read orgCode, userCode and employeeName from it.
        /// </summary>
        private LoginData_Return m_stLoginReturn;

        /// <summary>
        /// Count of successful uploads in this session: SendDataToServer adds one, DeleteClick
        /// subtracts one but never goes below zero.
        /// </summary>
        private int nTotalScanNum;
        /// <summary>
        /// Not placed on a form here; its Text is the current message that each errormsgcallback
        /// call sends, and OutboundGetoffPortCallBack reads it to decide whether to overwrite it.
        /// </summary>
        public Label label_scanReturnError = new Label();
        /// <summary>
        /// Holds nTotalScanNum as text, and that text is what goes to statisticaldatacallback under
        /// the key totalScanCount.
        /// </summary>
        public Label label_totalScanNum = new Label();
        private int PackageNumInCar;
        /// <summary>
        /// Maps a callback name to the page function stored by the regist_ methods; each use goes
        /// through ?. so a slot holding null is skipped instead of throwing.
        /// </summary>
        CallbackDictionary callbackdic = new CallbackDictionary();

        /// <summary>
        /// Compared with "2" in setPackageData, where that value stops the upload and makes the
        /// method return false.
        /// </summary>
        private string m_strValidState = "";

        #region 业务参数
        /// <summary>
        /// Sets the state text of every history row whose car code equals the returned waybill
        /// number, not just the first match.
        /// </summary>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            for (int i = 0; i < DataHistory.Count; i++)
            {
                bool sameCar = DataHistory[i].strCarCode == stReturnData.wayBillNo;
                if (sameCar)
                {
                    DataHistory[i].strState = stReturnData.message;
                }
            }
            // Sent even when no row matched, so the page redraws the list on every such websocket
            // reply.
            callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistory);
        }

        /// <summary>
        /// Carries the code check, seal-status query and upload requests; each call returns "OK" on
        /// success and fills its ref argument with the reply.
        /// </summary>
        private MyHttpTransport myHttpTransport = new MyHttpTransport();

        /// <summary>
        /// Set by setParam: the combined value goes into body.mac of uploads, m_strMac into devMac
        /// of each request built here, and m_strIp into createTerminal.
        /// </summary>
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";

        /// <summary>
        /// Sound file paths set by SetConfigData; each is assigned to soundPlayer.SoundLocation
        /// just before Load and Play.
        /// </summary>
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = "";
        //声音播报
        //扫描系统类型
        private int m_iScanSystem = -1;
        private string m_strSystemType = "";
        /// <summary>
        /// One player is reused for all prompts; an exception from Load or Play is caught by each
        /// caller, which then shows a missing-sound message instead.
        /// </summary>
        SoundPlayer soundPlayer = new SoundPlayer();

        List<CODE_DATA＿ResolveCar> m_ResolveCar_DataList = new List<CODE_DATA＿ResolveCar>();

        #region 重量体积相关数据

        //体积系数
        public double m_IntVolumnWeightDenominator = -1;

        #endregion
        #endregion
        #region 构造和释构函数
        public ScanForResolveCarCore()
        {
            // The constructor only fetches the socket and the time; sound paths, identity and the
            // form object stay empty until the setter methods run.
            HKSocket = HKSocket.GetHKSocket();
            TimeNow = Clock.GetNow();

        }

        #endregion

        public static int MAX_LIST_NUM = 50;
        /// <summary>
        /// Acts only when the reply's latticeNo is 0. The message is replaced, and a sound played,
        /// only when the label is empty or shows one of the two success texts, so an earlier error
        /// stays visible; either way the current label text is sent to the page.
        /// </summary>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            if (stReturnData.data.latticeNo == 0)
            {
                if (label_scanReturnError.Text == "操作成功" || label_scanReturnError.Text == "" || label_scanReturnError.Text == "请求成功")
                {
                    // The success sound is the default; only the daTouBi value "-1" switches to
                    // the wanted-package sound, while "-2", "-3" and any other value keep it and
                    // differ only in the message prefix.
                    soundPlayer.SoundLocation = this.strOperSuccessVoice;
                    if (stReturnData.data.daTouBi == "-1")
                    {
                        label_scanReturnError.Text = "通缉件:" + stReturnData.data.wayBillNo;
                        //声音播报
                        soundPlayer.SoundLocation = this.strWantedPackVoice;
                    }
                    else if (stReturnData.data.daTouBi == "-2")
                    {
                        label_scanReturnError.Text = "退回件:" + stReturnData.data.wayBillNo;
                    }
                    else if (stReturnData.data.daTouBi == "-3")
                    {
                        label_scanReturnError.Text = "目的网点禁止派件:" + stReturnData.data.wayBillNo;
                    }
                    else
                    {
                        // Any other daTouBi is shown with the waybill number, so daTouBi "5" and
                        // waybill "A1" give the no-lattice text followed by " 5 A1".
                        label_scanReturnError.Text = "无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo;
                    }
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        // A load or play failure replaces the message just set, so the waybill
                        // number is no longer shown.
                        label_scanReturnError.Text = "失败提示音不存在";
                    }
                }
                callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);

            }
        }
        /// <summary>
        /// Each regist_ method stores the page callback under a fixed key, replacing any callback
        /// stored earlier under that key.
        /// </summary>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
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
        /// Forwards the ranking data unchanged to the registered rank-list callback.
        /// </summary>
        public void DisPlayRankList(RankingListEntity rankingListEntity)
        {
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(rankingListEntity);
        }

        public void regist_updateformdata(IJavascriptCallback callback)
        {
            callbackdic["updateformdatacallback"] = callback;
        }

        //获取铅封状态类型
        public bool CheckIoType(IJavascriptCallback callback)
        {
            // Sends query type "7" with value "1" and reads two things from the reply: queryNo as
            // the volume coefficient and each busiDataArray value as an I/O type. The callback
            // always receives the collected list, which is empty when the request fails or parsing
            // throws, and the method always returns true.
            Code_Check_Input stInputData = new Code_Check_Input();
            ioTypes_Return_Data stReturn = new ioTypes_Return_Data();
            List<string> iotypes = new List<string>();
            stInputData.devMac = m_strMac;
            stInputData.devType = "0";
            stInputData.body.queryValue = "1";
            stInputData.body.queryType = "7";
            stInputData.body.viewType = "1";
            stInputData.body.extend1 = "";
            stInputData.body.extend2 = "";
            stInputData.body.extend3 = "";
            string strReturnResult = myHttpTransport.CheckioTypes(stInputData, ref stReturn);
            if (strReturnResult != "OK")
            {
                LogHelper.WriteLog("ScanForResolveCar 查询铅封状态返回错误： " + strReturnResult, "");
            }
            else
            {
                try
                {
                    // On a failed TryParse the out field is set to 0, then int.Parse is tried; if
                    // that throws, the catch logs it, the coefficient stays 0 and the
                    // busiDataArray loop is skipped, so the list sent back is empty.
                    if (Double.TryParse(stReturn.data.queryNo, out m_IntVolumnWeightDenominator))
                    {
                        LogHelper.WriteLog("当前得到的体积系数为 ： " + m_IntVolumnWeightDenominator, "");
                    }
                    else
                    {
                        m_IntVolumnWeightDenominator = Convert.ToDouble(int.Parse(stReturn.data.queryNo));
                        LogHelper.WriteLog("当前得到的体积系数2为 ： " + m_IntVolumnWeightDenominator, "");
                    }
                    // A null array leaves the list empty while the coefficient is still kept.
                    if (stReturn.data.busiDataArray != null)
                    {
                        for (int index = 0; index < stReturn.data.busiDataArray.Count; index++)
                        {
                            iotypes.Add(stReturn.data.busiDataArray[index].value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("ScanForResolveCar double.TryParse crash! " + ex, "");
                }
            }

            // Wrapped in CheckIoTypeResponse so the page receives the types under ioTypes.
            callback?.ExecuteAsync(new CheckIoTypeResponse()
            {
                ioTypes = iotypes,
            });
            return true;
        }
        #region 业务处理流程
        /// <summary>
        /// 主界面设置参数
        /// </summary>
        /// <param name="stSoundPath">声音数据</param>
        /// <returns>返回处理结果</returns>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // 设置声音数据
            this.strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            this.strOperFailVoice = stSoundPath.strOperFailVoice;
            this.strRouteFailVoice = stSoundPath.strRouteFailVoice;
            this.strWarnVoice = stSoundPath.strWarnVoice;
            this.strPackFillVoice = stSoundPath.strPackFillVoice;
            this.strWantedPackVoice = stSoundPath.strWantedPackVoice;
            this.strPauseVoice = stSoundPath.strPauseVoice;
            this.strStartByDVoice = stSoundPath.strStartByDVoice;

            //设置扫描系统
            m_iScanSystem = iSysType;
            // Stores the scan system number and type name; the method returns true in every case.
            m_strSystemType = strSystemType;
            return true;
        }

        /// <summary>
        /// 主界面设置参数
        /// </summary>
        /// <param name="strMacAndIp">设备编码和IP</param>
        /// <param name="strMac">设备编码</param>
        /// <param name="strIp">IP</param>
        /// <returns>返回处理结果</returns>
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            // Stores the identity used in the requests and copies the login fields one by one into
            // m_stLoginReturn, which later supplies orgCode, userCode and employeeName to uploads;
            // always returns true.
            this.m_strMacAndIp = strMacAndIp;
            this.m_strMac = strMac;
            this.m_strIp = strIp;
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;

        }
        private InputDataModel SCANOBJECT;
        /// <summary>
        /// 得分表单传入的界面数据
        /// </summary>
        /// <param name="val">界面数据：车号，签封号</param>
        public bool SendFormDataToNet(InputDataModel val)
        {
            // Stores the form object that later scans, uploads, package handling and clearData
            // read and change; the method returns true after storing it.
            try
            {
                this.SCANOBJECT = val;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("解车界面发送数据到界面出现错误" + ex, "");
                return false;
            }

        }
        /// <summary>
        /// 在输入扫描区监听回车事件
        /// </summary>
        /// <param name="Object">输入数据</param>

        public void ScanAreaClick(InputDataModel Object)
        {
            // The stored form is replaced by the one sent with this scan, so the car and seal
            // fields come from what the page sends each time.
            this.SCANOBJECT = Object;

            // Upper-casing and trimming happen before both the empty check and the request, so "
            // ab12 " is checked and sent as "AB12".
            string _strScanValue = this.SCANOBJECT.input_ScanCode.ToUpper().Trim();
            if (_strScanValue == "")
            {
                try
                {
                    // The warning sound is used only for empty input; if it can't play, the catch
                    // sends a combined empty-input and missing-sound text instead.
                    soundPlayer.SoundLocation = strWarnVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                    label_scanReturnError.Text = "输入为空";

                    callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                }
                catch (Exception)
                {
                    label_scanReturnError.Text = "输入为空,警告提示音不存在";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                }
            }
            else
            {
                // After upper-casing only A–Z and 0–9 pass; any other character shows a modal
                // notice and returns without a sound or page callback.
                if (Regex.Match(_strScanValue, @"^[A-Za-z0-9]+$").Success == false)
                {
                    MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false);
                    return;
                }


                // Clears the old message on the page before the server check starts.
                this.label_scanReturnError.Text = "";

                callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                #region 调验证接口查询输入是否为 签封还是车签
                try
                {
                    bool bSuc = true;
                    #region 向服务器发送查询验证
                    Code_Check_Input stinputdata;
                    stinputdata = new Code_Check_Input();
                    Code_Check_Return_Data stCheckReturndata;
                    stCheckReturndata = new Code_Check_Return_Data();

                    stinputdata.devMac = m_strMac;
                    stinputdata.devType = "0";
                    stinputdata.body.queryValue = _strScanValue;
                    // Query type "0" asks the server to classify the scanned value; the reply's
                    // queryNoType picks the branch below.
                    stinputdata.body.queryType = "0";
					stinputdata.body.viewType = "1";
                    stinputdata.body.extend1 = "";
                    stinputdata.body.extend2 = "";
                    stinputdata.body.extend3 = "";

                    string strCheckResult = "";
                    strCheckResult = myHttpTransport.CheckCode(stinputdata, ref stCheckReturndata);

                    // The server message is shown right away, before the result is checked; the
                    // branches below may overwrite it.
                    this.label_scanReturnError.Text = stCheckReturndata.respMessage;

                    callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                    // Any result other than "OK" plays the failure sound, then shows either the
                    // server message or, when that message is empty or null, the server-offline
                    // text.
                    if (strCheckResult != "OK")
                    {
                        // 提示错误效果
                        try
                        {
                            soundPlayer.SoundLocation = this.strOperFailVoice;
                            soundPlayer.Load();
                            soundPlayer.Play();
                            
                        }
                        catch (Exception)
                        {
                            this.label_scanReturnError.Text = "失败提示音不存在";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                        }

                        bSuc = false;

                        // 显示验证错误
                        if (stCheckReturndata.respMessage == "" || stCheckReturndata.respMessage == null)
                        {
                            this.label_scanReturnError.Text = "服务器掉线";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                            LogHelper.WriteLog("ScanForResolveCar 服务器掉线", "");
                        }
                        else
                        {
                            this.label_scanReturnError.Text = stCheckReturndata.respMessage;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                            LogHelper.WriteLog("ScanForResolveCar " + strCheckResult, "");
                        }
                    }
                    else
                    {
                        // Two types lead to an upload: "CODE0004" uses the returned queryNo as the
                        // car-sign number, while "CODE0018" needs a second lookup through
                        // DoWithCarInfoCode.
                        if (stCheckReturndata.data.queryNoType == "CODE0004" || stCheckReturndata.data.queryNoType == "CODE0018")
                        {
                            if (stCheckReturndata.data.queryNoType == "CODE0018")
                            {
                                string strCarCode = DoWithCarInfoCode(_strScanValue);
                                // An empty lookup result stops here without upload, sound or form
                                // push, leaving the car-sign field as it was.
                                if (string.IsNullOrEmpty(strCarCode))
                                {
                                    this.label_scanReturnError.Text = "未查询到车签号，请重扫或直接扫描车签号条码！";
                                    callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                                    return;
                                }
                                this.SCANOBJECT.input_CarSignNum = strCarCode;
                            }

                            else
                            {
                                // For "CODE0004" the server's queryNo, not the raw scan, becomes
                                // the car-sign number.
                                this.SCANOBJECT.input_CarSignNum = stCheckReturndata.data.queryNo;
                            }

                            // SendDataToServer has already played any failure sound; returning
                            // here also skips the form push at the end of the try block.
                            if (!SendDataToServer())  //主解车逻辑
                                return;//网络失败
#region 声音播报
                            try
                            {
                                // Played only after SendDataToServer returns true, which means the
                                // form has already been cleared and pushed.
                                soundPlayer.SoundLocation = this.strOperSuccessVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception)
                            {
                                label_scanReturnError.Text = "成功提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                            } 
#endregion

                        }
                        else if (stCheckReturndata.data.queryNoType == "CODE0020")
                        {
                            //首次输入签封码
                            if (this.SCANOBJECT.input_LastSignatureNum == string.Empty && this.SCANOBJECT.input_MidSignatureNum == string.Empty)
                            {
                                // The three checks fill seal numbers in order: with both empty the
                                // scan goes to the last seal, with only the last filled it goes to
                                // the mid seal, and with both filled it replaces the last seal.
                                // Scanning A, B, C in turn gives last=A, mid=B, then last=C with
                                // mid still B.
                                this.SCANOBJECT.input_LastSignatureNum = _strScanValue;
                                callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
                                return;
                            }

                            //已经录入了一个签封码
                            if (this.SCANOBJECT.input_LastSignatureNum != string.Empty && this.SCANOBJECT.input_MidSignatureNum == string.Empty)
                            {
                                this.SCANOBJECT.input_MidSignatureNum = _strScanValue;
                                callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
                                return;
                            }

                            //已经录入2个签封码，再次输入签封码，替换后签封码
                            if (this.SCANOBJECT.input_LastSignatureNum != string.Empty && this.SCANOBJECT.input_MidSignatureNum != string.Empty)
                            {
                                // A form with the mid seal filled and the last seal empty matches
                                // none of these checks and falls through, unchanged, to the push
                                // after the branches.
                                this.SCANOBJECT.input_LastSignatureNum = _strScanValue;
                                callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
                                return;
                            }
                        }
                        else//输入不合法
                        {
                            // Any other queryNoType is rejected with a message and the failure
                            // sound.
                            label_scanReturnError.Text = "输入非法的签封或车签";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);

                            try
                            {
                                soundPlayer.SoundLocation = this.strOperFailVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                                bSuc = false;
                            }
                            catch (Exception)
                            {
                                label_scanReturnError.Text = "失败提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                            }
                        }
                    }
                    #endregion
                    // Reached after a failed check, a rejected type or a successful upload, so on
                    // those paths the page receives the current form.
                    callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);

                }
                catch (Exception ex)
                {
                    // Exceptions from the request or the branches are only logged; the page gets
                    // no message for them.
                    LogHelper.WriteLog("ScanForResolveCar tbx_scanArea_KeyPress crash!" + ex, "");
                }
                #endregion
            }
        }

        /// <summary>
        /// Looks up a car-sign number for a value the code check typed as "CODE0018": it posts
        /// query type "30" and returns the reply's extend1. A missing extend1, a missing reply or
        /// any exception gives an empty string, which ScanAreaClick treats as not found.
        /// </summary>
        private string DoWithCarInfoCode(string carCodeInfo)
        {
            string carCode = string.Empty;
            try
            {
                JObject body = new JObject();

                body.Add("queryValue", carCodeInfo);              //预留

                body.Add("queryType", "30");

                body.Add("viewType", "");

                body.Add("extend1", "2");//根据扫描枪模式来设置

                body.Add("extend2", "");

                body.Add("extend3", "");

                // Device identity here comes from GlobalConfig, not from the values stored by
                // setParam.
                BaseRequest<JObject> inputdata = new BaseRequest<JObject>
                {
                    devMac = GlobalConfig.LocalMac,

                    devType = GlobalConfig.CurrentDeviceType.ToString(), //0 手持扫描枪 1 传输带扫描枪
                    
                    body=body
                };

                var result = new HttpFacade().GetCqNoByCpNo(inputdata);

                JObject jobject = result.data;
                // A reply without extend1 leaves carCode empty.
                if (jobject.Property("extend1") != null)
                {
                    carCode = jobject.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("解车 DoWithCarInfoCode" + ex, "");
            }
            return carCode;
        }
        /// <summary>
        ///插入包裹数据，然后进行操作
        /// </summary>
        /// <param name="stPackageData">包裹数据</param>
        public bool setPackageData(Package_Data stPackageData)
        {
            // In Crazy mode the package is queued with the current form's car sign and seal
            // status, and a result with ErrorType 1 is sent over the socket; no upload happens and
            // it returns true. Otherwise the message is cleared, a valid state of "2" returns
            // false, and any other state uploads the current form and returns true whatever
            // SendDataToServer reports.
            LogHelper.WriteLog("ScanGetOff_GetHKInfo;" + new JavaScriptSerializer().Serialize(stPackageData), "");
            if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == ModeType.Crazy)
            {
                Package_DataByQueue package_DataByQueue = SetPackageQueueModel(stPackageData);
                // Queued through the shared QueueForPackage instance rather than uploaded here.
                QueueForPackage.GetQueuePachage().SetQueueForGetoff(package_DataByQueue);

                CrazyResualt_Data stCrazyResualt;
                stCrazyResualt = new CrazyResualt_Data();
                stCrazyResualt.DataType = "CrazyResualt";
                stCrazyResualt.code = stPackageData.code;
                stCrazyResualt.ErrorType = 1;

                JavaScriptSerializer jsSerialize = new JavaScriptSerializer();
                String Json = jsSerialize.Serialize(stCrazyResualt);
                HKSocket.SynSendDataCallBack(SendDataType.PDA, Json, null);


                return true;
            }


            this.label_scanReturnError.Text = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);

            if (m_strValidState == "2")
            {
                return false;
            }

            SendDataToServer();
            return true;
        }
        /// <summary>
        /// Builds the queue entry from the package's code, size, weight and mac plus the current
        /// form's car-sign number; SCANOBJECT must already be set, since its fields are read
        /// directly.
        /// </summary>
        private Package_DataByQueue SetPackageQueueModel(Package_Data package_Data)
        {
            Package_DataByQueue package_DataByQueue;
            package_DataByQueue = new Package_DataByQueue();
            package_DataByQueue.code = package_Data.code;
            package_DataByQueue.height = package_Data.height;
            package_DataByQueue.weight = package_Data.weight;
            package_DataByQueue.length = package_Data.length;
            package_DataByQueue.width = package_Data.width;
            package_DataByQueue.mac = package_Data.mac;
            package_DataByQueue.DataType = package_Data.DataType;

            package_DataByQueue.CarSignNum = this.SCANOBJECT.input_CarSignNum;
            package_DataByQueue.PreviousWebPoint = "";
            package_DataByQueue.NextWebPoint = "";
            package_DataByQueue.PutinWeight = "";
            package_DataByQueue.VolumnWeight = "";
            // cbxFee keeps the status text itself, while EffectiveTypeCode gets the matching code
            // from the chain below; "汽运" gives "T004", and text matching none of the eleven
            // entries leaves it empty.
            package_DataByQueue.cbxFee = SCANOBJECT.input_SignatureStatue;
            string tempFee = "";

#region 签封状态区分
            if (SCANOBJECT.input_SignatureStatue == "早航班")
            {
                tempFee = "T001";
            }
            else if (SCANOBJECT.input_SignatureStatue == "晚航班")
            {
                tempFee = "T002";
            }
            else if (SCANOBJECT.input_SignatureStatue == "正常航班")
            {
                tempFee = "T003";
            }
            else if (SCANOBJECT.input_SignatureStatue == "汽运")
            {
                tempFee = "T004";
            }
            else if (SCANOBJECT.input_SignatureStatue == "第三方运输")
            {
                tempFee = "T005";
            }

            else if (SCANOBJECT.input_SignatureStatue == "标准")
            {
                tempFee = "T006";
            }
            else if (SCANOBJECT.input_SignatureStatue == "同城当天")
            {
                tempFee = "T007";
            }

            else if (SCANOBJECT.input_SignatureStatue == "区域当天")
            {
                tempFee = "T008";
            }
            else if (SCANOBJECT.input_SignatureStatue == "专机次晨达")
            {
                tempFee = "T009";
            }
            else if (SCANOBJECT.input_SignatureStatue == "专机次日达")
            {
                tempFee = "T010";
            }
            else if (SCANOBJECT.input_SignatureStatue == "当天件")
            {
                tempFee = "T011";
            } 
#endregion

            package_DataByQueue.EffectiveTypeCode = tempFee;
            package_DataByQueue.RecvType = "0";
            return package_DataByQueue;
        }

        /// <summary>
        /// Uploads one operation record for the current form and returns 0 on success, 2 when the
        /// reply code is "101", and 1 for any other failure or an exception. The waybill argument
        /// is used only in the Crazy-mode failure log; the record's waybillNo is read from
        /// SCANOBJECT.
        /// </summary>
        private int UploadDataToServer(string strwaybillNo, int opCode, string strauxOpCode)
        {
            try
            {
                ScanForResolveCar_Input sendInput;
                sendInput = new ScanForResolveCar_Input();
                Return_Common returnCommonData;
                returnCommonData = new Return_Common();

                #region 赋值
                sendInput.devMac = m_strMac;
                sendInput.devType = "0";
                sendInput.body.mac = m_strMacAndIp;
                sendInput.body.aviType = 0;
                sendInput.body.trace = 0;
                sendInput.body.isFirstTransfer = 1;
                sendInput.body.mty = "0100";
                // SendDataToServer passes "NEW" here; UploadDataFromDgvToServer sends "DELETE"
                // with the same opCode.
                sendInput.body.opRecord.auxOpCode = strauxOpCode;

                sendInput.body.opRecord.auxRouteCode = "";

                sendInput.body.opRecord.createTerminal = m_strIp;

                // Milliseconds since the Unix epoch in UTC: 621355968000000000 is the tick count
                // of the epoch and a tick is 100 ns, so a time one second after the epoch gives
                // 10000000 / 10000 = 1000.
                sendInput.body.opRecord.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;
                sendInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;

                sendInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;

                sendInput.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();

                sendInput.body.opRecord.expType = 40;

                sendInput.body.opRecord.feeAmt = "";

                sendInput.body.opRecord.feeFlag = 0;

                sendInput.body.opRecord.frequencyNo = "";

                sendInput.body.opRecord.lineNo = "";

                sendInput.body.opRecord.modifyOrgCode = "";

                sendInput.body.opRecord.modifyTerminal = "";

                sendInput.body.opRecord.modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;

                sendInput.body.opRecord.modifyUserCode = "";

                sendInput.body.opRecord.modifyUserName = "";

                sendInput.body.opRecord.nextOrgCode = "";

                sendInput.body.opRecord.opCode = opCode;

                sendInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;

                sendInput.body.opRecord.pkgQty = 1;

                sendInput.body.opRecord.refId = "";

                sendInput.body.opRecord.remark = "10010001";

                sendInput.body.opRecord.routeCode = "";

                sendInput.body.opRecord.status = "";

                sendInput.body.opRecord.transferStatus = 0;

                sendInput.body.opRecord.uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;

                sendInput.body.opRecord.vehiclePlateNo = "";

                // The car-sign number and both seals come from the form at upload time, so they
                // must be filled before the call; they are cleared only after a successful upload.
                sendInput.body.opRecord.waybillNo = this.SCANOBJECT.input_CarSignNum;

                sendInput.body.opRecord.customData.backGateSealNo = this.SCANOBJECT.input_LastSignatureNum;

                sendInput.body.opRecord.customData.createTimeStr = "";

                sendInput.body.opRecord.customData.driverNo = "";

                sendInput.body.opRecord.customData.expCheckResults = "";

                sendInput.body.opRecord.customData.expOrgDbInfoDto = "";

                sendInput.body.opRecord.customData.isSupportFrontDb = "";

                sendInput.body.opRecord.customData.midGateSealNo = this.SCANOBJECT.input_MidSignatureNum;

                sendInput.body.opRecord.customData.modifyTimeStr = "";

                sendInput.body.opRecord.customData.newModule = "false";

                sendInput.body.opRecord.customData.opOrgType = "";

                sendInput.body.opRecord.customData.sealBreakReason = this.SCANOBJECT.input_ReasonForSignatureStatue;

                sendInput.body.opRecord.customData.sealStatus = this.SCANOBJECT.input_SignatureStatue;

                sendInput.body.opRecord.customData.snNo = "test";

                sendInput.body.opRecord.customData.traceStatus = "";

                sendInput.body.opRecord.customData.uploadTimeStr = "";

                sendInput.body.opRecord.customData.volume = "";

                sendInput.body.opRecord.customData.extend1 = "";

                sendInput.body.opRecord.customData.extend2 = "";

                #endregion
                string retString = myHttpTransport.TruckOperation(sendInput, ref returnCommonData);
                // On failure the server message is always shown; respcode "101" returns 2 before
                // the failure log, so only other errors are written to the log.
                if (retString != "OK")
                {
                    if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == ModeType.Crazy)
                    {
                        LogForCrazy.WriteLogAsyn(strwaybillNo + "," + returnCommonData.respMessage);
                    }
                    this.label_scanReturnError.Text = returnCommonData.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                    if (returnCommonData.respcode == "101")
                        return 2;

                    LogHelper.WriteLog("ScanForResolveCar " + retString, "");

                    return 1;
                }
                else
                {
                    // Success also passes the reply's serverTime to RefreshLoaclTime before
                    // returning 0.
                    ToolsOpearation.RefreshLoaclTime(returnCommonData.data.serverTime);
                    return 0;
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ScanForResolveCar UploadDataToServer crash! " + ex, "");

                // An exception is reported like an ordinary failure, so SendDataToServer plays the
                // failure sound for it.
                return 1;
            }
        }

        /// <summary>
        /// Builds the same record as UploadDataToServer but with auxOpCode "DELETE" and the waybill
        /// and seals taken from the given history row. The return codes match: 0 on success, 2 for
        /// respcode "101", 1 otherwise, and there is no Crazy-mode log.
        /// </summary>
        private int UploadDataFromDgvToServer(QueueResolveCarEntityForm dataGridViewRow)
        {
            try
            {
                ScanForResolveCar_Input sendInput;
                sendInput = new ScanForResolveCar_Input();
                Return_Common returnCommonData;
                returnCommonData = new Return_Common();

                #region 赋值
                sendInput.devMac = m_strMac;
                sendInput.devType = "0";
                sendInput.body.mac = m_strMacAndIp;
                sendInput.body.aviType = 0;
                sendInput.body.trace = 0;
                sendInput.body.isFirstTransfer = 1;
                sendInput.body.mty = "0100";
                sendInput.body.opRecord.auxOpCode = "DELETE";

                sendInput.body.opRecord.auxRouteCode = "";

                sendInput.body.opRecord.createTerminal = m_strIp;
                sendInput.body.opRecord.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;

                sendInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;

                sendInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;

                sendInput.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();

                sendInput.body.opRecord.expType = 40;

                sendInput.body.opRecord.feeAmt = "";

                sendInput.body.opRecord.feeFlag = 0;

                sendInput.body.opRecord.frequencyNo = "";

                sendInput.body.opRecord.lineNo = "";

                sendInput.body.opRecord.modifyOrgCode = "";

                sendInput.body.opRecord.modifyTerminal = "";

                sendInput.body.opRecord.modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;

                sendInput.body.opRecord.modifyUserCode = "";

                sendInput.body.opRecord.modifyUserName = "";

                sendInput.body.opRecord.nextOrgCode = "";

                sendInput.body.opRecord.opCode = 169;

                sendInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;

                sendInput.body.opRecord.pkgQty = 1;

                sendInput.body.opRecord.refId = "";

                sendInput.body.opRecord.remark = "10010001";

                sendInput.body.opRecord.routeCode = "";

                sendInput.body.opRecord.status = "";

                sendInput.body.opRecord.transferStatus = 0;

                sendInput.body.opRecord.uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000;

                sendInput.body.opRecord.vehiclePlateNo = "";
                sendInput.body.opRecord.waybillNo = dataGridViewRow.strCarCode;

                sendInput.body.opRecord.customData.backGateSealNo = dataGridViewRow.strBackSigntureCode;

                sendInput.body.opRecord.customData.createTimeStr = "";

                sendInput.body.opRecord.customData.driverNo = "";

                sendInput.body.opRecord.customData.expCheckResults = "";

                sendInput.body.opRecord.customData.expOrgDbInfoDto = "";

                sendInput.body.opRecord.customData.isSupportFrontDb = "";

                sendInput.body.opRecord.customData.midGateSealNo = dataGridViewRow.strMidSigntureCode;
                sendInput.body.opRecord.customData.modifyTimeStr = "";

                sendInput.body.opRecord.customData.newModule = "false";

                sendInput.body.opRecord.customData.opOrgType = "";

                // These two come from the current form, not from the row, so they hold whatever
                // the page shows now.
                sendInput.body.opRecord.customData.sealBreakReason = this.SCANOBJECT.input_ReasonForSignatureStatue;

                sendInput.body.opRecord.customData.sealStatus = this.SCANOBJECT.input_SignatureStatue;

                sendInput.body.opRecord.customData.snNo = "test";

                sendInput.body.opRecord.customData.traceStatus = "";

                sendInput.body.opRecord.customData.uploadTimeStr = "";

                sendInput.body.opRecord.customData.volume = "";
                sendInput.body.opRecord.customData.extend1 = "";

                sendInput.body.opRecord.customData.extend2 = "";

                #endregion
                string retString = myHttpTransport.TruckOperation(sendInput, ref returnCommonData);
                if (retString != "OK")
                {
                    this.label_scanReturnError.Text = returnCommonData.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);

                    if (returnCommonData.respcode == "101")
                        return 2;

                    LogHelper.WriteLog("ScanForResolveCar " + retString, "");

                    return 1;
                }
                else
                {
                    ToolsOpearation.RefreshLoaclTime(returnCommonData.data.serverTime);
                    return 0;
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ScanForResolveCar UploadDataToServer crash! " + ex, "");

                return 1;
            }
        }
        /// <summary>
        /// 删除操作
        /// </summary>
        public void DeleteClick(QueueResolveCarEntityForm entity)
        {
            // Only a 0 result changes anything; on 1 or 2 the row stays and the server message
            // from the upload remains shown. The row is found by both index and car code, and the
            // form's car and seal fields are then cleared as they are after an upload.
            if (UploadDataFromDgvToServer(entity) == 0)
            {
                var deleteData = DataHistory.Where(item => item.index == entity.index && item.strCarCode == entity.strCarCode).FirstOrDefault();
                DataHistory.Remove(deleteData);
                callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistory);
                clearData();
                label_scanReturnError.Text = "删除成功！";
                callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                // The guard keeps the count at zero or above.
                if (nTotalScanNum > 0)
                {
                    nTotalScanNum--;
                }
                label_totalScanNum.Text = nTotalScanNum.ToString();

                List<KeyValuePair<string, string>> kvlist = new List<KeyValuePair<string, string>>();
                kvlist.Add(new KeyValuePair<string, string>("totalScanCount", label_totalScanNum.Text));
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(kvlist);
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        private void clearData()
        {
            // Clears the car sign, both seals and the break reason but leaves the seal status, so
            // the next vehicle keeps the chosen status; the emptied form is pushed to the page.
            this.SCANOBJECT.input_CarSignNum = string.Empty;
            this.SCANOBJECT.input_LastSignatureNum = string.Empty;
            this.SCANOBJECT.input_MidSignatureNum = string.Empty;
            this.SCANOBJECT.input_ReasonForSignatureStatue = string.Empty;
            callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);


        }

        /// <summary>
        /// 从接口取数据
        /// </summary>
        /// <param name="stResolveCarCodeData"></param>
        /// <returns></returns>
        private bool GetDataFromInterface(ref QueueResolveCarEntityForm stResolveCarCodeData)
        {
            // Fills the row from the form, so it must run before clearData empties those fields.
            // Each row gets the next value of index and the current time as yyyy-MM-dd HH:mm:ss;
            // the method always returns true.
            DateTime timeNow = Clock.GetNow();
            stResolveCarCodeData.strCarCode = this.SCANOBJECT.input_CarSignNum;
            stResolveCarCodeData.strBackSigntureCode = this.SCANOBJECT.input_LastSignatureNum;
            stResolveCarCodeData.strMidSigntureCode = this.SCANOBJECT.input_MidSignatureNum;
            stResolveCarCodeData.strSigntureStatus = this.SCANOBJECT.input_SignatureStatue;
            stResolveCarCodeData.strReasonForSigntureStatus = this.SCANOBJECT.input_ReasonForSignatureStatue;
            stResolveCarCodeData.strResolveTime = timeNow.ToString("yyyy-MM-dd HH:mm:ss");
            stResolveCarCodeData.strState = "已上传";
            stResolveCarCodeData.strTip = "";
            stResolveCarCodeData.index = index;
            index++;
            return true;
        }

        /// <summary>
        /// Row number for history entries, starting at 1 and only growing; deletions don't reuse
        /// numbers, and DeleteClick uses it with the car code to find a row.
        /// </summary>
        int index = 1;

        /// <summary>
        /// 向服务器发送数据
        /// </summary>
        public bool SendDataToServer()
        {
            // Uploads the current form as a new record. A result of 1 plays the failure sound and
            // 2 stays silent; both return false and leave the form as it is. A result of 0 adds a
            // history row, clears the form, raises the count and pushes the count and form to the
            // page.
            int ret = -1;

            ret = UploadDataToServer(this.SCANOBJECT.input_CarSignNum, 169, "NEW");


            if (ret == 1 || ret == 2)
            {
                if (ret != 2)
                {
                    try
                    {
                        soundPlayer.SoundLocation = this.strOperFailVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        this.label_scanReturnError.Text = "失败提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(label_scanReturnError.Text);
                    }
                }

                return false;
            }
            else
            {
                //根据扫描数据，将已经返回的数据显示到表格内
                QueueResolveCarEntityForm package_DataByQueue = new QueueResolveCarEntityForm();
                GetDataFromInterface(ref package_DataByQueue);
                //显示到界面内
                InsertDataToList(package_DataByQueue);

                //清除签封号信息

                clearData();


                //显示到统计数据内
                nTotalScanNum++;
                label_totalScanNum.Text = nTotalScanNum.ToString();

                List<KeyValuePair<string, string>> kvlist = new List<KeyValuePair<string, string>>();
                kvlist.Add(new KeyValuePair<string, string>("totalScanCount", label_totalScanNum.Text));
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(kvlist);

                // Sent after clearData, so the page gets the form without car and seal numbers.
                callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);

                return true;
            }
        }

        /// <summary>
        /// 插入table数据到队列
        /// </summary>
        /// <param name="package_DataByQueue"></param>
        public void InsertDataToList(QueueResolveCarEntityForm package_DataByQueue)
        {
            // The newest row goes to the front, then rows are dropped from the end until at most
            // 50 remain; with 50 rows an insert makes 51 and the oldest row is removed.
            DataHistory.Insert(0, package_DataByQueue);

            while (DataHistory.Count > 50)
                DataHistory.RemoveAt(DataHistory.Count - 1);
            callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistory);

        }
    }
    #endregion
}
