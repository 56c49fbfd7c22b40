/*
 * Handles arrival scans of vehicle sign codes for a browser-hosted page. The page registers
 * JavaScript callbacks and passes its form model in. A scanned code is checked locally, classified
 * by the server, optionally exchanged for another code, then uploaded as a truck operation.
 * Successful uploads go into a newest-first history of at most 50 rows and raise a running
 * counter, and results reach the page mostly through the error callback plus a sound clip.
 * Deleting a row sends a matching DELETE operation and, only if the server accepts it, removes the
 * row and lowers the counter. setParam and SetConfigData supply the identity strings and sound
 * paths the requests and clips read, so they are expected to run before scanning; until then those
 * strings stay empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using HttpTransport;
using MyTcpSocket;
using common;
using MyWebSocket;
using BizEntity;
using NorrarelControl;
using Newtonsoft.Json.Linq;
using GlobalConfig = Global.GlobalConfig;
using NORRAREL.Automation.Model;
using LannoZo;
using System.Text.RegularExpressions;
using CefSharp;

namespace ScanForArriveCar
{
    /// <summary>
    /// One instance holds all scan state for a page: the callback table, the shared SoundPlayer,
    /// the last message text, the form model and the history list. Methods pass results to each
    /// other mostly through these fields rather than through return values. scanReturnError in
    /// particular is overwritten by each step and later read by OutboundGetoffPortCallBack.
    /// </summary>
    public class ScanForArriveCarCore
    {
        /// <summary>
        /// Maps fixed string keys to the page's JavaScript callbacks; each regist_ method stores
        /// under one key, and every call site invokes through ?. so a null entry is skipped.
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary(); //包裹扫描统计信息
        /// <summary>
        /// One player is shared by every clip: each use sets SoundLocation, calls Load, then Play,
        /// and Load throws when the file cannot be loaded, which is why every use sits in a try
        /// block.
        /// </summary>
        private System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();    //音频播报
        /// <summary>
        /// Last message shown to the user; each step overwrites it before pushing it to
        /// errormsgcallback, and OutboundGetoffPortCallBack treats empty, "操作成功" or "请求成功" as
        /// meaning no error is on screen.
        /// </summary>
        public string scanReturnError = "";  //上传返回的结果 
        /// <summary>
        /// String copy of nTotalScanNum, refreshed after each increment or decrement and sent to
        /// the page as the totalScanCount statistic.
        /// </summary>
        public string totalScanNum = "";     //工作总量，本次登陆扫描总量
        /// <summary>
        /// Newest-first history shown on the page, capped at 50 entries by InsertDataToList and
        /// pruned one row at a time by Delete.
        /// </summary>
        private BindingList<CODE_DATA＿ArriveCarForm> DataHistoryForm = new BindingList<CODE_DATA＿ArriveCarForm>();                 //扫描记录

        #region 全局变量
        /// <summary>
        /// Counts successful uploads for the lifetime of this instance; Delete lowers it but never
        /// below zero.
        /// </summary>
        private int nTotalScanNum = 0;                 //扫描总量
        /// <summary>
        /// Shared client for CheckCode and TruckOperation calls; DoWithCarInfoCode uses a separate
        /// HttpFacade instead.
        /// </summary>
        MyHttpTransport myHttpTransport = new HttpTransport.MyHttpTransport();
        #region 从配置文件获取语音路径
        /// <summary>
        /// These paths are filled by SetConfigData; until it runs, each one holds an empty string.
        /// </summary>
        string strOperSuccessVoice = "";      //成功提示
        string strOperFailVoice = "";               //失败提示
        string strRouteFailVoice = "";              //路由失败提示
        string strWarnVoice = "";                   //警告提示
        string strPackFillVoice = "";               //包裹已满提示
        string strWantedPackVoice = "";             //通缉件提示
        string strPauseVoice = "";                  //暂停提示
        string strStartByDVoice = "";               //请调单提示
        #endregion
        #endregion
        #region 局部变量
        /// <summary>
        /// Sent as body.mac in upload and delete requests, while m_strMac goes into devMac and
        /// m_strIp into createTerminal.
        /// </summary>
        public string m_strMacAndIp = "";           //当前的Mac和ip，用于交接单
        public string m_strMac = "";                //当前的mac
        public string m_strIp = "";                 //当前的ip
        /// <summary>
        /// setParam copies in four fields; orgCode fills both createOrgCode and orgCode of each
        /// upload and delete record, and userCode and employeeName fill the creator fields.
        /// </summary>
        LoginData_Return m_stLoginReturn;           //登陆信息
        MyTcpSocket.HKSocket HKSocket;              //HKSocketClient实例,用于称重功能
        #endregion

        /// <summary>
        /// 错误消息回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            // Each registration replaces whatever callback was stored under the same key, so
            // registering again sends later messages to the new function.
            callbackdic["errormsgcallback"] = callback;
        }

        /// <summary>
        /// 扫描记录回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }

        /// <summary>
        /// 统计数据回调函数
        /// </summary>
        /// <param name="callback"></param>
        public void regist_statisticaldata(IJavascriptCallback callback)
        {
            callbackdic["statisticaldatacallback"] = callback;
        }

        /// <summary>
        /// 排行榜数据刷新
        /// </summary>
        /// <param name="callback"></param>
        public void regist_ranklistupdate(IJavascriptCallback callback)
        {
            callbackdic["ranklistupdatecallback"] = callback;
        }

        // 更新字段信息
        public void regist_updateformdata(IJavascriptCallback callback)
        {
            callbackdic["updateformdatacallback"] = callback;
        }

        /// <summary>
        /// Form model last received from the page. scanAreaKeyPress writes input_CarSignNum on it,
        /// and SendDataToServer, UploadDataToServer, GetDataFromInterface and clearData all read
        /// it, so it must be set before any of them run.
        /// </summary>
        public InputDataModel SCANOBJECT;
        /// <summary>
        /// Next history index. It starts at 1 and is only ever incremented by GetDataFromInterface,
        /// so each row added in this instance gets a distinct value that Delete combines with the
        /// code to find the row.
        /// </summary>
        private int Index = 1;
        private string m_strSystemType = "";
        private int m_iScanSystem = -1;

        /// <summary>
        /// 将数据从html传到其他地方，只需传地址调用即可
        /// </summary>
        /// <param name="Object">文本框数据</param>
        public void sendFormDataToNet(InputDataModel Object)
        {
            // Only stores the reference; no check or upload happens here, so later calls see
            // whatever form the page sent last.
            SCANOBJECT = Object;
        }

        /// <summary>
        /// Entry point for one scan. It trims and upper-cases the code, rejects empty or
        /// non-alphanumeric input, asks the server to classify it through CheckCode, and uploads
        /// only when the classification is CODE0004 or CODE0018. Most failure paths play a clip as
        /// well as sending a message.
        /// </summary>
        public void scanAreaKeyPress(InputDataModel Object)
        {
            SCANOBJECT = Object;
            // Example: " ab12 " becomes "AB12"; upper-casing happens before the pattern check, so
            // lowercase letters are already gone when Regex runs.
            string strCarCode = SCANOBJECT.input_ScanCode.ToUpper().Trim();
            //对扫描内容进行校验,不能全为空
            if (strCarCode == "")
            {
                #region 播放警告提示音
                try
                {
                    soundPlayer.SoundLocation = strWarnVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                    // The message is set after Play, so a missing warning clip skips this line and
                    // the catch sends the combined message instead.
                    scanReturnError = "输入为空";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }
                catch (Exception ex)
                {
                    scanReturnError = "输入为空,警告提示音不存在";
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }
                #endregion
            }
            else
            {
                #region 检测扫描内容是否只有数字和字母组成
                // The pattern requires one or more ASCII letters or digits and nothing else.
                // "AB-12" fails at the dash, shows a notice window and returns without touching
                // scanReturnError or playing a sound.
                if (!Regex.Match(strCarCode, "^[A-Za-z0-9]+$").Success)
                {
                    MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false);
                    return;
                }
                #endregion
                // Clears any earlier message on the page before the server round trip, so a stale
                // error is not shown while waiting.
                scanReturnError = "";
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                try
                {
                    #region 卡件号校验
                    // Request that classifies the scanned value; queryValue carries the code and
                    // the other body fields are fixed constants.
                    Code_Check_Input stCodeCheckInput = new Code_Check_Input();
                    Code_Check_Return_Data stCodeCheckRet = new Code_Check_Return_Data();
                    bool bCheckRslt = true;
                    //给接口赋值
                    stCodeCheckInput.devMac = m_strMac;
                    stCodeCheckInput.devType = "0";
                    stCodeCheckInput.body.queryValue = strCarCode;
                    stCodeCheckInput.body.queryType = "0";
                    stCodeCheckInput.body.viewType = "1";
                    stCodeCheckInput.body.extend1 = "";
                    stCodeCheckInput.body.extend2 = "";
                    stCodeCheckInput.body.extend3 = "";
                    string strCheckRet = "";
                    // CheckCode fills stCodeCheckRet through ref and returns a status string; only
                    // the literal "OK" counts as success below.
                    strCheckRet = myHttpTransport.CheckCode(stCodeCheckInput, ref stCodeCheckRet);
                    // respMessage is shown before the status is examined. On success the page
                    // therefore displays the server's own text, which OutboundGetoffPortCallBack
                    // later compares against.
                    scanReturnError = stCodeCheckRet.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    if ("OK" != strCheckRet)
                    {
                        #region 播放错误提示音
                        try
                        {
                            soundPlayer.SoundLocation = strOperFailVoice;
                            soundPlayer.Load();
                            soundPlayer.Play();
                        }
                        catch (Exception ex)
                        {
                            // A missing failure clip only changes the message briefly; the code
                            // below then sets the server message or the offline text, which
                            // overwrites it.
                            scanReturnError = "失败提示音不存在";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                        }
                        #endregion
                        bCheckRslt = false;
                        // A failed check with an empty or null message is reported as the server
                        // being offline; otherwise the server's message is shown and the status
                        // string is logged.
                        if (stCodeCheckRet.respMessage == "" || stCodeCheckRet.respMessage == null)
                        {
                            scanReturnError = "服务器掉线";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            LogHelper.WriteLog("ScanForOutbound_Getoff 服务器掉线", "");
                        }
                        else
                        {
                            scanReturnError = stCodeCheckRet.respMessage;
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            LogHelper.WriteLog("ScanForOutbound_Getoff " + strCheckRet, "");
                        }
                    }
                    else
                    {
                        // Only these two classifications lead to an upload. Any other value on a
                        // successful check is reported as an illegal sign and plays the failure
                        // clip.
                        if (stCodeCheckRet.data.queryNoType == "CODE0004" ||
                            stCodeCheckRet.data.queryNoType == "CODE0018")
                        {
                            // 完成结果返回，将结果填入到相关对象中
                            if (stCodeCheckRet.data.queryNoType == "CODE0018")
                            {
                                // For CODE0018 the scanned code is exchanged through
                                // DoWithCarInfoCode. An empty result ends the scan with a message
                                // only: no sound and no upload.
                                string carSignInfo = DoWithCarInfoCode(strCarCode);
                                if (string.IsNullOrEmpty(carSignInfo))
                                {
                                    scanReturnError = "未查询到车签号，请重扫或直接扫描车签号条码！";
                                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                                    return;
                                }
                                else
                                {
                                    //指导客户直接扫描车签号更合理，但为提高扫描效率，暂时保留输入车牌码后再输入车签号的功能
                                    SCANOBJECT.input_CarSignNum = carSignInfo;
                                }
                            }
                            else
                            {
                                // For CODE0004 the server's queryNo becomes the value that is
                                // uploaded.
                                SCANOBJECT.input_CarSignNum = stCodeCheckRet.data.queryNo;
                            }

                            // 上传数据到服务器
                            if (!SendDataToServer())
                            {
                                // SendDataToServer has already reported the failure and played any
                                // clip, so returning here keeps the success clip from also
                                // playing.
                                return;
                            }

                            #region 扫描成功后播放成功音效
                            // The success clip plays only after the upload, list insert and
                            // counter update have all finished.
                            try
                            {
                                soundPlayer.SoundLocation = strOperSuccessVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception ex)
                            {
                                // Shown only if the success clip fails; otherwise the message from
                                // CheckCode stays on screen, since a successful upload does not
                                // change scanReturnError.
                                scanReturnError = "成功提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            }
                            #endregion
                        }
                        else
                        {
                            scanReturnError = "输入非法的车签";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            #region 播放错误提示音
                            try
                            {
                                soundPlayer.SoundLocation = strOperFailVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception ex)
                            {
                                scanReturnError = "失败提示音不存在";
                                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            }
                            #endregion
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception inside the check or upload path is only logged; the page keeps
                    // whatever message was last sent, and no clip is played for it.
                    LogHelper.WriteLog("ScanForOutbound_Getoff tbx_scanArea_KeyPress crash!" + ex, "");
                }
            }
        }

        /// <summary>
        /// Returns the extend1 field of a GetCqNoByCpNo response. It returns an empty string when
        /// the field is missing, when the response or its data is null, or when any exception
        /// occurs, which is logged. Callers treat empty as not found.
        /// </summary>
        private string DoWithCarInfoCode(string carCodeInfo)
        {
            string carCodeNo = string.Empty;
            try
            {
                // The body is built as a raw JObject with fixed queryType, viewType and extend
                // values; only queryValue varies.
                JObject body = new JObject();
                body.Add("queryValue", carCodeInfo);
                body.Add("queryType", "30");
                body.Add("viewType", "");
                body.Add("extend1", "2");
                body.Add("extend2", "");
                body.Add("extend3", "");
                // Unlike the other requests, device identity here comes from GlobalConfig rather
                // than from the m_strMac set by setParam.
                var request = new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = body
                };
                HttpFacade httpFacade = new HttpFacade();
                var resJson = httpFacade.GetCqNoByCpNo(request).data;
                // Property returns null when the key is absent, so a response without extend1
                // leaves carCodeNo empty rather than throwing.
                if (resJson.Property("extend1") != null)
                {
                    carCodeNo = resJson.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("到车 DoWithCarInfoCode" + ex, "");
            }
            return carCodeNo;
        }

        /// <summary>
        ///  参数配置
        /// </summary>
        /// <param name="stLoginReturn">当前登陆信息</param>
        /// <param name="strMacAndIp">当前的Mac和IP地址拼接的字符串</param>
        /// <param name="strMac">当前的MAc</param>
        /// <param name="strIp">当前的IP</param>
        /// <returns>true 成功，false 失败</returns>
        internal bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            //全局变量赋值
            m_strMacAndIp = strMacAndIp;
            // These three identity strings feed devMac, body.mac and createTerminal of every
            // upload and delete request; setParam has no failure path and returns true
            // unconditionally.
            m_strMac = strMac;
            m_strIp = strIp;
            //从主页面获取登陆信息和机器信息
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            return true;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        internal void Load()
        {
            HKSocket = HKSocket.GetHKSocket();   //获取称重实例
        }

        /// <summary>
        /// 上传数据到服务器
        /// </summary>
        /// <returns></returns>
        public bool SendDataToServer()
        {
            // Maps UploadDataToServer's code to a bool. Code 0 continues to the local updates and
            // returns true. Code 1 plays the failure clip and returns false. Code 2 returns false
            // without a clip, the server message having already been shown.
            int iRet = -1;
            //上传卡件号到服务器
            iRet = UploadDataToServer(SCANOBJECT.input_CarSignNum, 160, "NEW");
            //执行上传逻辑
            if (iRet == 1 || iRet == 2)
            {
                // Only code 1 plays the failure clip; code 2, which means server respcode "101",
                // stays silent here.
                if (2 != iRet)
                {
                    #region 播放错误提示音
                    try
                    {
                        soundPlayer.SoundLocation = strOperFailVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception ex)
                    {
                        scanReturnError = "失败提示音不存在";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    }
                    #endregion
                }
                return false;
            }

            #region 扫描成功后插入到半透明卡口列表,将扫描的车签添加到记录列表里
            // The history insert comes before the counter update, so the statistics callback fires
            // only after the row exists.
            InsertDataToList();
            // Pushes the form model back to the page, now carrying the uploaded input_CarSignNum.
            callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
            //更新扫描总量
            nTotalScanNum++;
            // Example: after three successful uploads and no deletes, totalScanNum is "3" and the
            // page receives a single pair ("totalScanCount", "3").
            totalScanNum = nTotalScanNum.ToString();
            List<KeyValuePair<string, string>> list_statistical = new List<KeyValuePair<string, string>>();
            list_statistical.Add(new KeyValuePair<string, string>("totalScanCount", totalScanNum));
            callbackdic["statisticaldatacallback"]?.ExecuteAsync(list_statistical);
            #endregion
            return true;
        }

        /// <summary>
        /// 插入数据到半透明卡口列表
        /// </summary>
        public void InsertDataToList()
        {
            // stNewItem is declared as CODE_DATA＿ArriveCarForm, so overload resolution picks the
            // GetDataFromInterface that also assigns and advances Index.
            CODE_DATA＿ArriveCarForm stNewItem = new CODE_DATA＿ArriveCarForm();
            GetDataFromInterface(ref stNewItem);        //插入到carRecordData  用于半透明卡口显示
            CODE_DATA＿ArriveCarForm stNewItemForm = stNewItem;
            // Newest rows go to position 0 and the loop drops from the end. With 50 rows, a new
            // scan makes 51 and the oldest row is removed, keeping 50.
            this.DataHistoryForm.Insert(0, stNewItemForm);//插入到记录列表
            while (this.DataHistoryForm.Count > 50)
            {
                this.DataHistoryForm.RemoveAt(this.DataHistoryForm.Count - 1);
            }
            // The whole list is sent each time, not just the new row.
            callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistoryForm);
        }

        //从getdata获取数据到carCodeData
        private bool GetDataFromInterface(ref CODE_DATA＿ArriveCar stResolveCarCodeData)
        {
            // Fills the code, a local 24-hour timestamp and the fixed uploaded state from the
            // current form; unlike the form overload, it leaves Index alone.
            stResolveCarCodeData.strCarCode = SCANOBJECT.input_CarSignNum;
            stResolveCarCodeData.strResolveTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stResolveCarCodeData.strState = "已上传";
            stResolveCarCodeData.strTip = "";       //非必须，无提示信息则为空
            return true;
        }

        //从getdata获取数据到carsigndata
        private bool GetDataFromInterface(ref CODE_DATA＿ArriveCarForm stResolveCarCodeDataForm)
        {
            stResolveCarCodeDataForm.strCarCode = SCANOBJECT.input_CarSignNum;
            stResolveCarCodeDataForm.strResolveTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stResolveCarCodeDataForm.strState = "已上传";
            stResolveCarCodeDataForm.strTip = "";       //非必须，无提示信息则为空
            // Index is read before it is incremented, so the first row gets 1, the next 2, and so
            // on.
            stResolveCarCodeDataForm.index = Index;
            Index++;
            return true;
        }
        /// <summary>
        /// 上传数据到服务器
        /// </summary>
        /// <returns>0  成功   1 失败    2 失败，但从成功提示音  </returns>
        private int UploadDataToServer(string strwaybillNo, int opCode, string strauxOpCode)
        {
            // Builds one truck-operation record for the current SCANOBJECT code. It returns 0 when
            // TruckOperation answers "OK", 2 when it fails with respcode "101", and 1 for any
            // other failure or exception. strwaybillNo is only used in the Crazy-mode log line,
            // while the record's waybillNo is read from SCANOBJECT, which SendDataToServer also
            // passes in, so both match on that path.
            try
            {
                #region 卡件解析
                ScanForResolveCar_Input stScanResolveCarInput = new ScanForResolveCar_Input();
                Return_Common stReturn = new Return_Common();
                //填充上传的https接口变量内容
                stScanResolveCarInput.devMac = m_strMac;
                stScanResolveCarInput.devType = "0";
                stScanResolveCarInput.body.mac = m_strMacAndIp;
                stScanResolveCarInput.body.aviType = 0;
                stScanResolveCarInput.body.trace = 0;
                stScanResolveCarInput.body.isFirstTransfer = 1;
                stScanResolveCarInput.body.mty = "0100";
                //opRecord结构体
                stScanResolveCarInput.body.opRecord.auxOpCode = strauxOpCode;
                stScanResolveCarInput.body.opRecord.auxRouteCode = "";
                stScanResolveCarInput.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                stScanResolveCarInput.body.opRecord.createTerminal = m_strIp;
                // 621355968000000000 is the tick count of the Unix epoch and a tick is 100 ns, so
                // dividing by 10000 gives UTC milliseconds since the epoch. Example: ticks
                // 621355968010000000 give 10000000 / 10000 = 1000.
                stScanResolveCarInput.body.opRecord.createTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stScanResolveCarInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                stScanResolveCarInput.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                stScanResolveCarInput.body.opRecord.expType = 40;
                stScanResolveCarInput.body.opRecord.feeAmt = "";
                stScanResolveCarInput.body.opRecord.feeFlag = 0;
                stScanResolveCarInput.body.opRecord.frequencyNo = "";
                stScanResolveCarInput.body.opRecord.lineNo = "";
                stScanResolveCarInput.body.opRecord.modifyOrgCode = "";
                stScanResolveCarInput.body.opRecord.modifyTerminal = "";
                // Each timestamp calls DateTime.Now separately, so createTime, modifyTime and
                // uploadTime can differ by a few milliseconds.
                stScanResolveCarInput.body.opRecord.modifyTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.modifyUserCode = "";
                stScanResolveCarInput.body.opRecord.modifyUserName = "";
                stScanResolveCarInput.body.opRecord.nextOrgCode = "";
                // opCode comes from the caller, 160 on the SendDataToServer path, the same value
                // DeleteData hard-codes.
                stScanResolveCarInput.body.opRecord.opCode = opCode;
                stScanResolveCarInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stScanResolveCarInput.body.opRecord.pkgQty = 1;
                stScanResolveCarInput.body.opRecord.refId = "";
                stScanResolveCarInput.body.opRecord.remark = "10010001";
                stScanResolveCarInput.body.opRecord.routeCode = "";
                stScanResolveCarInput.body.opRecord.status = "";
                stScanResolveCarInput.body.opRecord.transferStatus = 0;
                stScanResolveCarInput.body.opRecord.uploadTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.vehiclePlateNo = "";
                stScanResolveCarInput.body.opRecord.waybillNo = SCANOBJECT.input_CarSignNum;
                //CustomData结构体
                stScanResolveCarInput.body.opRecord.customData.backGateSealNo = "";
                stScanResolveCarInput.body.opRecord.customData.createTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.driverNo = "";
                stScanResolveCarInput.body.opRecord.customData.expCheckResults = "";
                stScanResolveCarInput.body.opRecord.customData.expOrgDbInfoDto = "";
                stScanResolveCarInput.body.opRecord.customData.isSupportFrontDb = "";
                stScanResolveCarInput.body.opRecord.customData.midGateSealNo = "";
                stScanResolveCarInput.body.opRecord.customData.modifyTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.newModule = "false";
                stScanResolveCarInput.body.opRecord.customData.opOrgType = "";
                stScanResolveCarInput.body.opRecord.customData.sealBreakReason = "";
                stScanResolveCarInput.body.opRecord.customData.snNo = "test";//测试默认test
                stScanResolveCarInput.body.opRecord.customData.traceStatus = "";
                stScanResolveCarInput.body.opRecord.customData.uploadTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.volume = "";
                stScanResolveCarInput.body.opRecord.customData.extend1 = "";
                stScanResolveCarInput.body.opRecord.customData.extend2 = "";
                //发送数据
                string str_result = myHttpTransport.TruckOperation(stScanResolveCarInput, ref stReturn);
                // On "OK", the server's serverTime is passed to ToolsOpearation.RefreshLoaclTime.
                // Any other result reports respMessage to the page and chooses the return code.
                if (str_result != "OK")
                {

                    #region 在爆仓模式下，将结果打印到日志中
                    // In Crazy mode a "code,message" line is also written through LogForCrazy; for
                    // example, strwaybillNo "AB12" with message "X" yields "AB12,X".
                    if (ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == ModeType.Crazy) LogForCrazy.WriteLogAsyn(strwaybillNo + "," + stReturn.respMessage);
                    #endregion
                    #region 上传失败处理
                    scanReturnError = stReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    // respcode "101" returns 2 without a LogHelper entry; every other failure is
                    // logged with the status string and returns 1.
                    if ("101" == stReturn.respcode)
                    {
                        return 2;
                    }
                    else
                    {
                        LogHelper.WriteLog("ScanForOutbound_Getoff " + str_result, "");
                        return 1;
                    }
                    #endregion
                }
                else
                {
                    //同步时间
                    ToolsOpearation.RefreshLoaclTime(stReturn.data.serverTime);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions, including ones from the config read or the time sync, are logged and
                // treated like an ordinary failure (1), so SendDataToServer plays the failure
                // clip.
                LogHelper.WriteLog("ScanForOutbound_Getoff UploadDataToServer crash! " + ex, "");
                return 1;
            }
            // Reached only after the "OK" branch.
            return 0;
        }
        /// <summary>
        /// 格口矫正回调函数
        /// </summary>
        /// <param name="stReturnData">格口矫正信息</param>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            //判断当前的格口号是否为0，0表示未矫正，需要上位机提示调单
            if (stReturnData.data.latticeNo == 0)
            {
                //判断当前防止矫正推送的信息将错误信息覆盖掉
                if (scanReturnError == "操作成功" || scanReturnError == "" || scanReturnError == "请求成功")
                {
                    // Runs only when the pushed result has latticeNo 0 and the page currently
                    // shows no error (empty, "操作成功" or "请求成功"). A real error from the scan path is
                    // therefore never overwritten, and otherwise the method does nothing.
                    soundPlayer.SoundLocation = strOperSuccessVoice;
                    //包裹格口为 -1 表示通缉件
                    if (stReturnData.data.daTouBi == "-1")
                    {
                        scanReturnError = "通缉件:" + stReturnData.data.wayBillNo;
                        // Only "-1" switches to the wanted-package clip; the other branches keep
                        // the success clip set just above and only change the text.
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
                        // Example: daTouBi "7" and wayBillNo "AB12" produce "无格口号 7 AB12".
                        scanReturnError = "无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo;
                    }
                    #region 播放错误提示音
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception ex)
                    {
                        // If the clip cannot load, the message built above is replaced by the
                        // missing-clip text before it is sent.
                        scanReturnError = "失败提示音不存在";
                    }
                    #endregion
                    // A single callback at the end carries whichever text survived.
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                }
            }
        }
        /// <summary>
        ///  接收配置文件信息
        /// </summary>
        /// <param name="stSoundPath">包裹分拣机配置文件</param>
        /// <returns>true 成功 false 失败</returns>
        internal bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            //配置文件赋值到全局变量区
            //从配置文件读到本工具的音频地址
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;    //成功提示
            // Copies all eight sound paths and the two system values without checking them, so a
            // wrong path only shows up when that clip is played and its catch block reports it.
            strOperFailVoice = stSoundPath.strOperFailVoice;        //失败提示
            strRouteFailVoice = stSoundPath.strRouteFailVoice;       //路由失败提示
            strWarnVoice = stSoundPath.strWarnVoice;           //警告提示
            strPackFillVoice = stSoundPath.strPackFillVoice;       //包裹已满提示
            strWantedPackVoice = stSoundPath.strWantedPackVoice;     //通缉件提示
            strPauseVoice = stSoundPath.strPauseVoice;          //暂停提示
            strStartByDVoice = stSoundPath.strStartByDVoice;       //请调单提示
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            return true;
        }
        public void Delete(CODE_DATA＿ArriveCarForm cODE_DATAArriveCarForm)
        {
            // Removes a history row only after DeleteData returns 0. On 1 or 2, the row, counter
            // and form stay as they were, and the server message DeleteData already sent remains
            // visible.
            string str = cODE_DATAArriveCarForm.strCarCode;
            if (DeleteData(cODE_DATAArriveCarForm) == 0)
            {
                //更新本地数据集
                CODE_DATA＿ArriveCarForm cODE_DATAArriveCarForm1 = DataHistoryForm
                .Where(item => item.index == cODE_DATAArriveCarForm.index && item.strCarCode == cODE_DATAArriveCarForm.strCarCode).FirstOrDefault();
                // The row is matched on both index and code, so two rows holding the same code
                // from separate scans are told apart by their distinct index.
                DataHistoryForm.Remove(cODE_DATAArriveCarForm1);
                callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistoryForm);
                clearData();
                scanReturnError = "删除成功！";
                callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                // The guard keeps the counter from going below zero.
                if (nTotalScanNum > 0)
                    nTotalScanNum--;
                totalScanNum = nTotalScanNum.ToString();
                List<KeyValuePair<string, string>> list_statistical = new List<KeyValuePair<string, string>>();
                list_statistical.Add(new KeyValuePair<string, string>("totalScanCount", totalScanNum));
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(list_statistical);
                LogHelper.WriteLog("ScanForArriveCar_Delete:Barcode " + str + " is Deleted", "");
            }
        }
        /// <summary>
        /// 删除清除数据
        /// </summary>
        private void clearData()
        {
            // Empties input_CarSignNum on the current form and pushes it to the page; it reads
            // SCANOBJECT, so a form must have been received beforehand.
            SCANOBJECT.input_CarSignNum = "";
            callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
        }

        /// <summary>
        /// 上传删除数据到服务器
        /// </summary>
        /// <returns>0  成功   1 失败    2 失败，但从成功提示音  </returns>
        private int DeleteData(CODE_DATA＿ArriveCarForm dataGridViewRow)
        {
            // Sends the same truck-operation record as UploadDataToServer, but with auxOpCode
            // "DELETE", opCode 160 and waybillNo taken from the given row. Return codes match: 0
            // on "OK", 2 for respcode "101", and 1 otherwise or on exception. No Crazy-mode log
            // line is written here.
            try
            {
                #region 卡件解析
                ScanForResolveCar_Input stScanResolveCarInput = new ScanForResolveCar_Input();
                Return_Common stReturn = new Return_Common();
                //填充上传的https接口变量内容
                stScanResolveCarInput.devMac = m_strMac;
                stScanResolveCarInput.devType = "0";
                stScanResolveCarInput.body.mac = m_strMacAndIp;
                stScanResolveCarInput.body.aviType = 0;
                stScanResolveCarInput.body.trace = 0;
                stScanResolveCarInput.body.isFirstTransfer = 1;
                stScanResolveCarInput.body.mty = "0100";
                //opRecord结构体
                stScanResolveCarInput.body.opRecord.auxOpCode = "DELETE";
                stScanResolveCarInput.body.opRecord.auxRouteCode = "";
                stScanResolveCarInput.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                stScanResolveCarInput.body.opRecord.createTerminal = m_strIp;
                // Same epoch-millisecond formula as the upload record.
                stScanResolveCarInput.body.opRecord.createTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stScanResolveCarInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                stScanResolveCarInput.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                stScanResolveCarInput.body.opRecord.expType = 40;
                stScanResolveCarInput.body.opRecord.feeAmt = "";
                stScanResolveCarInput.body.opRecord.feeFlag = 0;
                stScanResolveCarInput.body.opRecord.frequencyNo = "";
                stScanResolveCarInput.body.opRecord.lineNo = "";
                stScanResolveCarInput.body.opRecord.modifyOrgCode = "";
                stScanResolveCarInput.body.opRecord.modifyTerminal = "";
                stScanResolveCarInput.body.opRecord.modifyTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.modifyUserCode = "";
                stScanResolveCarInput.body.opRecord.modifyUserName = "";
                stScanResolveCarInput.body.opRecord.nextOrgCode = "";
                stScanResolveCarInput.body.opRecord.opCode = 160;
                stScanResolveCarInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stScanResolveCarInput.body.opRecord.pkgQty = 1;
                stScanResolveCarInput.body.opRecord.refId = "";
                stScanResolveCarInput.body.opRecord.remark = "10010001";
                stScanResolveCarInput.body.opRecord.routeCode = "";
                stScanResolveCarInput.body.opRecord.status = "";
                stScanResolveCarInput.body.opRecord.transferStatus = 0;
                stScanResolveCarInput.body.opRecord.uploadTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.vehiclePlateNo = "";
                stScanResolveCarInput.body.opRecord.waybillNo = dataGridViewRow.strCarCode;
                //CustomData结构体
                stScanResolveCarInput.body.opRecord.customData.backGateSealNo = "";
                stScanResolveCarInput.body.opRecord.customData.createTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.driverNo = "";
                stScanResolveCarInput.body.opRecord.customData.expCheckResults = "";
                stScanResolveCarInput.body.opRecord.customData.expOrgDbInfoDto = "";
                stScanResolveCarInput.body.opRecord.customData.isSupportFrontDb = "";
                stScanResolveCarInput.body.opRecord.customData.midGateSealNo = "";
                stScanResolveCarInput.body.opRecord.customData.modifyTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.newModule = "false";
                stScanResolveCarInput.body.opRecord.customData.opOrgType = "";
                stScanResolveCarInput.body.opRecord.customData.sealBreakReason = "";
                stScanResolveCarInput.body.opRecord.customData.snNo = "test";//测试默认test
                stScanResolveCarInput.body.opRecord.customData.traceStatus = "";
                stScanResolveCarInput.body.opRecord.customData.uploadTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.volume = "";
                stScanResolveCarInput.body.opRecord.customData.extend1 = "";
                stScanResolveCarInput.body.opRecord.customData.extend2 = "";
                //发送数据
                string str_result = myHttpTransport.TruckOperation(stScanResolveCarInput, ref stReturn);
                if (str_result != "OK")
                {
                    #region 上传失败处理
                    scanReturnError = stReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    if ("101" == stReturn.respcode)
                    {
                        return 2;
                    }
                    else
                    {
                        LogHelper.WriteLog("ScanForArriveCar " + str_result, "");
                        return 1;
                    }
                    #endregion
                }
                else
                {
                    //同步时间
                    ToolsOpearation.RefreshLoaclTime(stReturn.data.serverTime);
                }
                #endregion
                // Success also syncs local time from serverTime before returning 0.
                return 0;
            }

            catch (Exception ex)
            {
                LogHelper.WriteLog("ScanForArriveCar UploadDataToServer crash! " + ex, "");
                return 1;
            }
        }
        private int DeleteData(CODE_DATA＿ArriveCar dataGridViewRow)
        {
            // Same request and return codes as the form overload, for a CODE_DATA＿ArriveCar row;
            // only strCarCode is read from the row.
            try
            {
                #region 卡件解析
                ScanForResolveCar_Input stScanResolveCarInput = new ScanForResolveCar_Input();
                Return_Common stReturn = new Return_Common();
                //填充上传的https接口变量内容
                stScanResolveCarInput.devMac = m_strMac;
                stScanResolveCarInput.devType = "0";
                stScanResolveCarInput.body.mac = m_strMacAndIp;
                stScanResolveCarInput.body.aviType = 0;
                stScanResolveCarInput.body.trace = 0;
                stScanResolveCarInput.body.isFirstTransfer = 1;
                stScanResolveCarInput.body.mty = "0100";
                //opRecord结构体
                stScanResolveCarInput.body.opRecord.auxOpCode = "DELETE";
                stScanResolveCarInput.body.opRecord.auxRouteCode = "";
                stScanResolveCarInput.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                stScanResolveCarInput.body.opRecord.createTerminal = m_strIp;
                stScanResolveCarInput.body.opRecord.createTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stScanResolveCarInput.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                stScanResolveCarInput.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                stScanResolveCarInput.body.opRecord.expType = 40;
                stScanResolveCarInput.body.opRecord.feeAmt = "";
                stScanResolveCarInput.body.opRecord.feeFlag = 0;
                stScanResolveCarInput.body.opRecord.frequencyNo = "";
                stScanResolveCarInput.body.opRecord.lineNo = "";
                stScanResolveCarInput.body.opRecord.modifyOrgCode = "";
                stScanResolveCarInput.body.opRecord.modifyTerminal = "";
                stScanResolveCarInput.body.opRecord.modifyTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.modifyUserCode = "";
                stScanResolveCarInput.body.opRecord.modifyUserName = "";
                stScanResolveCarInput.body.opRecord.nextOrgCode = "";
                stScanResolveCarInput.body.opRecord.opCode = 160;
                stScanResolveCarInput.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stScanResolveCarInput.body.opRecord.pkgQty = 1;
                stScanResolveCarInput.body.opRecord.refId = "";
                stScanResolveCarInput.body.opRecord.remark = "10010001";
                stScanResolveCarInput.body.opRecord.routeCode = "";
                stScanResolveCarInput.body.opRecord.status = "";
                stScanResolveCarInput.body.opRecord.transferStatus = 0;
                stScanResolveCarInput.body.opRecord.uploadTime = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stScanResolveCarInput.body.opRecord.vehiclePlateNo = "";
                stScanResolveCarInput.body.opRecord.waybillNo = dataGridViewRow.strCarCode;
                //CustomData结构体
                stScanResolveCarInput.body.opRecord.customData.backGateSealNo = "";
                stScanResolveCarInput.body.opRecord.customData.createTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.driverNo = "";
                stScanResolveCarInput.body.opRecord.customData.expCheckResults = "";
                stScanResolveCarInput.body.opRecord.customData.expOrgDbInfoDto = "";
                stScanResolveCarInput.body.opRecord.customData.isSupportFrontDb = "";
                stScanResolveCarInput.body.opRecord.customData.midGateSealNo = "";
                stScanResolveCarInput.body.opRecord.customData.modifyTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.newModule = "false";
                stScanResolveCarInput.body.opRecord.customData.opOrgType = "";
                stScanResolveCarInput.body.opRecord.customData.sealBreakReason = "";
                stScanResolveCarInput.body.opRecord.customData.snNo = "test";//测试默认test
                stScanResolveCarInput.body.opRecord.customData.traceStatus = "";
                stScanResolveCarInput.body.opRecord.customData.uploadTimeStr = "";
                stScanResolveCarInput.body.opRecord.customData.volume = "";
                stScanResolveCarInput.body.opRecord.customData.extend1 = "";
                stScanResolveCarInput.body.opRecord.customData.extend2 = "";
                //发送数据
                string str_result = myHttpTransport.TruckOperation(stScanResolveCarInput, ref stReturn);
                if (str_result != "OK")
                {
                    #region 上传失败处理
                    scanReturnError = stReturn.respMessage;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    if ("101" == stReturn.respcode)
                    {
                        return 2;
                    }
                    else
                    {
                        LogHelper.WriteLog("ScanForArriveCar " + str_result, "");
                        return 1;
                    }
                    #endregion
                }
                else
                {
                    //同步时间
                    ToolsOpearation.RefreshLoaclTime(stReturn.data.serverTime);
                }
                #endregion
                return 0;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ScanForArriveCar UploadDataToServer crash! " + ex, "");
                return 1;
            }
        }
    }
}
