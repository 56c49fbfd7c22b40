/*
 * Handles unload exception details, server-config query requests, plate lookup by car tag, the
 * voice-layer switch, drop-lattice uploads and the routing of device messages by type.
 * ReceiveDataEvent is the entry point for device data. Its timestamp messages flow into
 * ExceptionTimeInfo, which either passes start/stop commands to AnalysisExceptionInfo or opens and
 * closes entries in processList. Both timing methods share processList, startStatus,
 * IsPullBagStop, IsAppearCodePartStop, LastProcessStopTime and the exception detail types, so an
 * earlier stop command changes how later end messages are timed. Completed spans are reported
 * through UploadExceptionTime with a numeric type argument.
 */
using System;
using System.Collections.Generic;
using CefSharp;
using System.Web.Script.Serialization;

using ScanForOutbound_GetOff.Vo;
using HttpTransport;
using System.Windows.Forms;
using System.Net.Sockets;
using BizEntity;
using Global;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.HttpModel;
using CloneExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using NORRAREL.Automation.Model;
using common;
using NORRAREL.Automation.AcceptData;
using MyTcpSocket;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : LannoZo.WebCore
    {
        /// <summary>
        /// 获取异常数据
        /// </summary>
        /// <param name="strCarCode">车签号</param>
        /// <param name="totalCount">总件数</param>
        /// <returns></returns>
        private List<ExpDetail_Array_Data> GetUnLoadDetailData(string strCarCode, int totalCount)
        {
            // Builds the unload-detail request from this instance's m_strMac and the logged-in
            // organisation and user codes; devType is fixed at "0" and downCount carries the
            // caller's total piece count.
            GetUnLoadDetail_Input GetUnLoadDetailInput = new GetUnLoadDetail_Input();
            GetUnLoadDetailInput.devMac = m_strMac;
            GetUnLoadDetailInput.devType = "0";
            GetUnLoadDetailInput.body = new GetUnLoadDetailBody();
            GetUnLoadDetailInput.body.containerNo = strCarCode;
            GetUnLoadDetailInput.body.downOrgCode = m_stLoginReturn.orgCode;
            GetUnLoadDetailInput.body.downCount = totalCount;
            GetUnLoadDetailInput.body.userCode = m_stLoginReturn.userCode;
            GetUnLoadDetail_ReturnData GetUnLoadDetailReturn = new GetUnLoadDetail_ReturnData();
            // The transport returns the literal string "OK" on success and an error text
            // otherwise; the parsed reply comes back through the out parameter, replacing the
            // placeholder instance created above.
            string strWebReturn = myHttpTransport.GetUnLoadDetail(GetUnLoadDetailInput, out GetUnLoadDetailReturn);
            if ("OK" != strWebReturn)
            {
                // On failure the error text is both logged and shown through SetErrorMsg, and the
                // sent/arriving counters are left untouched.
                common.LogHelper.WriteLog("获取异常数据接口调用失败" + strWebReturn, "");
                SetErrorMsg(strWebReturn);
            }
            else
            {
                GetUnLoadDetail_ReturnDataBody data = GetUnLoadDetailReturn.data;
                // Only a successful call refreshes the not-sent and not-arriving counts.
                SetSentArrivingCountValue(data.notSentCount, data.notArrivingCount);
            }
            // This line runs after either branch and returns the reply's exception-detail array.
            return GetUnLoadDetailReturn.data.expDetailsBean;
        }

        /// <summary>
        /// 初始化是否播报
        /// </summary>
        private void InitIsNeedVoiceLayer()
        {
            // Reads the system configuration on every call and stores the add-on type as an int in
            // nCurrentMode.
            SystemConfig systemConfig = ToolsSystemConfig.GetConfig(null);
            int mode = (int)systemConfig.ModeInfo.Mode_Type;
            nCurrentMode =  (int)systemConfig.ModeInfo.ModeAdd_Type;
            common.LogHelper.WriteLog("***当前系统模式为：mode = " + mode.ToString(), "");
            bool isNeedVoiceLayer = false;
            // The voice layer is enabled only for two main modes: mode 1 accepts the EAngle,
            // EFormer and EDot add-on types, and mode 4 accepts only EAngle and EFormer. Every
            // other combination leaves it false; for example, mode 4 with EDot yields false.
            switch (mode)
            {
                case 1:  // 过磅称重
                    if ((ModeAddType.EAngle == systemConfig.ModeInfo.ModeAdd_Type)
                    || (ModeAddType.EFormer == systemConfig.ModeInfo.ModeAdd_Type)
                    || (ModeAddType.EDot == systemConfig.ModeInfo.ModeAdd_Type))
                    {
                        isNeedVoiceLayer = true;
                    }
                    break;

                case 4:  //自动1切2
                    if ((ModeAddType.EAngle == systemConfig.ModeInfo.ModeAdd_Type) || (ModeAddType.EFormer == systemConfig.ModeInfo.ModeAdd_Type))
                    {
                        isNeedVoiceLayer = true;
                    }
                    break;
                default:
                    break;
            }
            // Called on every path, so the flag is explicitly turned off when no case matches.
            SetIsNeedVoiceLayerEnable(isNeedVoiceLayer);

        }

        /// <summary>
        /// 根据类型构建查询服务器配置的请求
        /// </summary>
        /// <param name="strType">类型</param>
        private NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.GetServerConfigRequest> GetServerConfigInfoRequest(string strType)
        {
            // Only queryType is filled and the other query fields are sent as null; devType is
            // fixed at "0" here, while GetCarNumInfoByCQ sends the current device type.
            var baseRequest = new NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.GetServerConfigRequest>()
            {
                devMac = GlobalConfig.LocalMac,
                devType = "0",
                body = new NORRAREL.Automation.Model.HttpModel.GetServerConfigRequest()
                {
                    queryValue = null,
                    queryType = strType,
                    viewType = null,
                    extend1 = null,
                    extend2 = null,
                    extend3 = null
                }
            };
            return baseRequest;
        }

        /// <summary>
        /// 处理接收到的数据
        /// </summary>
        /// <param name="receiveDataEventArgs">接收到的数据</param>
        public void ReceiveDataEvent(ReceiveDataEventArgs receiveDataEventArgs)
        {
            // Dispatches device messages by ReceiveDataType; each payload is JsonData rendered as
            // a string and deserialized into the type its handler expects, and unlisted types are
            // ignored.
            switch (receiveDataEventArgs.ReceiveDataType)
            {
                case ReceiveDataType.Mac:
                    //初始化Mac
                    SetCameraState(receiveDataEventArgs.JsonData.ToString());
                    break;
                //获取包袋运单数据
                case ReceiveDataType.VisualData:
                    // After new package data is shown, the save button is disabled.
                    Package_Data visualData = new JavaScriptSerializer().Deserialize<Package_Data>(receiveDataEventArgs.JsonData.ToString());
                    setPackageData(visualData);
                    SetBtnSaveEnableValue(false);
                    break;
                //处理条码数据
                case ReceiveDataType.CodeData:
                    // Code data is dropped entirely when CheckMainData fails, so neither the error
                    // code nor the code check below runs.
                    if (false == CheckMainData())
                    {
                        return;
                    }
                    // In device type 8 an error code "8" is raised first, and the code check still
                    // runs afterwards.
                    if (GlobalConfig.CurrentDeviceType == 8)//接入格口模式标记mode为8 外码站点
                    {
                        this.SetErrorCode(new ErrorCode_Data() { errorCode = "8" });
                    }
                    SetCodeCheckNew(new JavaScriptSerializer().Deserialize<CodeCheck_Data>(receiveDataEventArgs.JsonData.ToString()));
                    break;
                case ReceiveDataType.ErrorCode:
                    //播报错误类型
                    SetErrorCode(new JavaScriptSerializer().Deserialize<ErrorCode_Data>(receiveDataEventArgs.JsonData.ToString()));
                    break;
                //播报中文
                case ReceiveDataType.ErrorMessage:
                    //播报中文
                    SetErrorInfo(new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(receiveDataEventArgs.JsonData.ToString()));
                    break;
                //播报上车中文
                case ReceiveDataType.OtherErrorMessage:
                    SetOtherErrorInfo(new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(receiveDataEventArgs.JsonData.ToString()));
                    break;
                //上传时间戳
                case ReceiveDataType.TimerStamp:
                    UploadPeelBtnInfo(receiveDataEventArgs.JsonData.ToString());
                    break;
                // TimeStampInfo payloads drive the process timing logic in ExceptionTimeInfo and
                // are passed on as the raw JSON string.
                case ReceiveDataType.TimeStampInfo:
                    ExceptionTimeInfo(receiveDataEventArgs.JsonData.ToString());
                    break;
                //处理条码数据
                case ReceiveDataType.SixCodeData:
                    SetCodeCheckNewForSixScan(new JavaScriptSerializer().Deserialize<SixScan_Data>(receiveDataEventArgs.JsonData.ToString()));
                    break;
                case ReceiveDataType.DropLatticeData:

                    //是否允许格口数据上传
                    if (!GetHasUpload())
                    {
                        // When the collect-and-upload switch is off, the whole event argument
                        // object, not just its JsonData, is serialized with Json.NET and passed to
                        // DropDataUpload, and the lattice lookup below is skipped.
                        DropDataUpload(JsonConvert.SerializeObject(receiveDataEventArgs));
                        LogHelper.WriteLog("不允许做上车记录，开关未开启", "");
                        break;
                    }
                    //处理条码数据
                    dynamic obj = JObject.Parse(receiveDataEventArgs.JsonData.ToString());
                    // The payload is parsed dynamically and only its code property is used.
                    string code = obj.code;
                    //处理格口数据
                    DropLatticeData(code);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 4.1步骤读取下车 接口是否上传上车光电记录开关
        /// </summary>
        /// <returns></returns>
        public bool GetHasUpload()
        {
            // Besides answering the switch query, each call resets codeCount to 30.
            codeCount = 30;
            // The switch counts as on only when CollectAndUpload is exactly "1".
            return NorrarelCommonConfig.Default.CollectAndUpload =="1";
        }

        /// <summary>
        /// 加工条码，获取波次等参数，形成格口数据进行格口数据上传
        /// </summary>
        /// <param name="code">包袋条码号</param>
        private void DropLatticeData(string code)
        {
            // A record is uploaded only when the code has an entry in codeInterceptioLevel with
            // both currentLatticeThreeCode and ChuteCode non-empty; otherwise the code is only
            // logged.
            if (codeInterceptioLevel.TryGetValue(code, out CodeInfo cinfo) && !string.IsNullOrEmpty(cinfo.currentLatticeThreeCode) && !string.IsNullOrEmpty(cinfo.ChuteCode))
            {
                //参数code 上车的时候扫描的袋号，传入辅助线
                //参数ChuteCode是格口，传入辅助线
                //参数currentLatticeThreeCode 波次，传入辅助线

                var now = DateTime.Now;
                // ChuteCode is sent as upLatticeNum and currentLatticeThreeCode as
                // dropLatticeCode; createTime is local time to the millisecond in yyyy-MM-dd
                // HH:mm:ss.fff form.
                var dataObject = new
                {
                    createTime = now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    packageCode = code,
                    upLatticeNum = cinfo.ChuteCode,
                    dropLatticeCode = cinfo.currentLatticeThreeCode
                };
                // The anonymous object is serialized to a JSON string and handed to the callback
                // as text.
                var info = JsonConvert.SerializeObject(dataObject);
                DropLatticeDataUploadCallback(info);


            }
            else
            {
                LogHelper.WriteLog($"未找到对应的格口请求信息：{code}", "");
            }
        }
        /// <summary>
        /// 解析设备启停命令
        /// </summary>
        /// <param name="exInfo">异常信息</param>
        /// <param name="timeStamp">微秒数</param>
        public void AnalysisExceptionInfo(string exInfo, string timeStamp)
        {
            // Any exception is caught and logged, and state changed before it stays changed. This
            // includes the ArgumentOutOfRangeException Substring raises when exInfo is too short
            // for a tested offset, and a FormatException from long.Parse on timeStamp.
            try
            {
                // Two-character slices of exInfo at fixed offsets are compared with StartSign and
                // StopSign in a fixed priority: offset 12 start, offsets 0 or 4 stop, offset 28
                // stop, offset 22 stop, then offset 0 start. Only the first match runs, so
                // reordering the branches changes how a message is read.
                if (exInfo.Substring(12, 2) == StartSign)  //第一次开机时间处理（开始称量命令）
                {
                    LogHelper.WeighWriteLog("流程开始命令： " + exInfo + "时间戳： " + timeStamp + "时间：+" + common.ToolsOpearation.GetDateTimeTime(long.Parse(timeStamp)).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                    var count = processList.Count;
                    var temTime = long.Parse(timeStamp);
                    //有时第二次打开启动命令会连着发两次，再此处判断处理
                    if (count > 3 && processList[0].isStart && processList[1].isStart && processList[2].isStart)
                    {

                        LogHelper.WeighWriteLog("多余误触发拉包光电命令");
                        return;
                    }
                    // Debounces starts: one less than 150 timestamp units after the newest entry's
                    // start is ignored. For example, last start 1000 and new 1100 differ by 100,
                    // so nothing is added.
                    if (count >= 1 && temTime - processList[count - 1].pullBatStartTime < 150)
                    {
                        LogHelper.WeighWriteLog("距离太近的多余拉包光电命令");
                        return;

                    }
                    var newProcess = new ScanForOutbound_GetOff.Vo.OneProcessStatus //创建新流程
                    {
                        pullBatStartTime = temTime,
                        isStart = true
                    };
                    // Each accepted start appends an open entry that ExceptionTimeInfo later
                    // closes.
                    processList.Add(newProcess);


                }
                else if (exInfo.Substring(0, 2) == StopSign || exInfo.Substring(4, 2) == StopSign)  //急停按钮压下
                {
                    // An emergency stop discards all queued entries and resets the pull-bag and
                    // code-segment flags. LastProcessStopTime returns to 0, so the next end
                    // message skips the idle check and keeps the entry's own start. StopTime is
                    // kept until the release completes.
                    startStatus.stopBtn = true;
                    startStatus.firstStart = false;
                    StopTime = long.Parse(timeStamp);
                    processList.Clear();
                    IsAppearCodePartStop = false;
                    IsPullBagStop = false;
                    LastProcessStopTime = 0;
                    LogHelper.WeighWriteLog("急停按钮时间：" + common.ToolsOpearation.GetDateTimeTime(StopTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                    LogHelper.WeighWriteLog("当前命令为：" + exInfo);
                }
                else if (exInfo.Substring(28, 2) == StopSign && ExceptionDetailType != 0) //补码段停止命令
                {
                    // Reached only while ExceptionDetailType is nonzero; setting
                    // IsAppearCodePartStop blocks the pull-bag restart upload below until
                    // ExceptionTimeInfo clears it at the next end message.
                    startStatus.RepairCodeStop = true;
                    IsAppearCodePartStop = true;
                    LogHelper.WeighWriteLog("异常导致的补码段停命令:" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(long.Parse(timeStamp)).ToString("yyyy-MM-dd HH:mm:ss:fff") + " 异常:" + ExceptionDetailType);
                }
                else if (exInfo.Substring(22, 2) == StopSign && !startStatus.stopBtn)  //拉包光电停止（拉包段停止.）
                {
                    // Pull-bag stops are handled only while no emergency stop is active, and one
                    // arriving before the first start is only logged.
                    if (startStatus.firstStart)
                    {
                        LogHelper.WeighWriteLog("第一次急停释放");
                        LogHelper.WeighWriteLog("当前命令为：" + exInfo);
                        return;
                    }
                    // A repeated stop keeps the first PullBagStopTime, so the later upload
                    // measures from the earliest stop.
                    if (IsPullBagStop)  //已经是停止状态
                    {
                        LogHelper.WeighWriteLog("带有拉包段停止的非正常命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(PullBagStopTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                        return;
                    }
                    else
                    {
                        PullBagStopTime = long.Parse(timeStamp);
                        LogHelper.WeighWriteLog("拉包断停止命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(PullBagStopTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                        IsPullBagStop = true;

                    }
                }
                else if (exInfo.Substring(0, 2) == StartSign)//设备启动
                {

                    // StartTime is overwritten by every start at offset 0, so an uploaded stop
                    // span ends at the command that completes the release.
                    StartTime = long.Parse(timeStamp);
                    if (startStatus.stopBtn)  //急停释放
                    {
                        startStatus.RepairCodeStop = false;
                        LogHelper.WeighWriteLog("急停释放命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(StartTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                        // The span from StopTime to StartTime is uploaded with type 2, and stopBtn
                        // cleared, only when offsets 22 and 28 also report start. A partial
                        // release is only logged and stopBtn stays set, so a later full start
                        // uploads from the same StopTime.
                        if (exInfo.Substring(22, 2) == StartSign)  //下车光电启动
                        {
                            if (exInfo.Substring(28, 2) == StartSign)  //补码段启动
                            {
                                this.UploadExceptionTime(StopTime, StartTime, 2);
                                LogHelper.WeighWriteLog("**********设备启动*****命令：" + exInfo);
                                startStatus.stopBtn = false;
                            }
                            else
                            {
                                LogHelper.WeighWriteLog("急停释放，拉包段起，补码段停命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(StartTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                            }
                        }
                        else
                        {
                            if (exInfo.Substring(28, 2) == StartSign)  //补码段启动
                            {

                                LogHelper.WeighWriteLog("急停释放，拉包段停，补码段起命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(StartTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                            }
                            else
                            {
                                LogHelper.WeighWriteLog("急停释放，拉包停，补码段停命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(StartTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                            }
                        }
                    }
                    else
                    {
                        // The first start after launch only clears firstStart and uploads nothing.
                        if (startStatus.firstStart)  //第一次设备启动
                        {
                            startStatus.firstStart = false;
                            LogHelper.WeighWriteLog("**********第一次设备启动************命令：" + exInfo);
                            return;
                        }
                        // A restart uploads PullBagStopTime to now with type 4 only if a pull-bag
                        // stop is pending and no code-segment stop occurred; anything else is
                        // logged as surplus.
                        if (exInfo.Substring(22, 2) == StartSign && !IsAppearCodePartStop && IsPullBagStop)  //拉包断启动
                        {
                            PullBagStartTime = long.Parse(timeStamp);
                            UploadExceptionTime(PullBagStopTime, PullBagStartTime, 4);
                            LogHelper.WeighWriteLog("拉包断启动命令：" + exInfo + ";时间：" + common.ToolsOpearation.GetDateTimeTime(PullBagStartTime).ToString("yyyy-MM-dd HH:mm:ss:fff"));
                            IsPullBagStop = false;
                        }
                        else
                        {
                            LogHelper.WeighWriteLog("****多余命令：" + exInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("异常 AnalysisExceptionInfo" + ex.ToString(), "");

            }
        }


        /// <summary>
        /// 根据车签查询车牌号
        /// </summary>
        /// <param name="carcode"></param>
        private void GetCarNumInfoByCQ(string carcode)
        {
            // Clears the displayed plate first, so a failed or empty lookup leaves the field
            // blank.
            SetCarNumInfo?.ExecuteAsync(new object[] { "" });
            JObject jObject = null;
            try
            {
                // The query body holds viewType "1", queryType "17" and the car tag as queryValue.
                jObject = new JObject();
                jObject.Add("viewType", "1");
                jObject.Add("queryValue", carcode);
                jObject.Add("queryType", "17");

                var baseRequest = new BaseRequest<JObject>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = jObject
                };
                var response = new HttpFacade().NewGetCQInfoByCode(baseRequest);

                // A failed or empty reply is only logged; execution continues to the conversion
                // below, and any exception there is caught by the handler at the end.
                if (response == null || response.isSuccess == false || response.data == null)
                {
                    LogHelper.WriteLog($"车签查询失败, 错误信息:{response?.respMessage}，错误代码：{response?.respcode}警告", "");
                }

                // A null data token gives a null car, and nothing further is shown.
                CarResponse car = response.data?.ToObject<CarResponse>();
                if (car != null)
                {
                    // CarNumberExtend takes precedence over CarNumber; if both are empty the field
                    // stays cleared and a message is logged.
                    if (string.IsNullOrEmpty(car.CarNumber) && string.IsNullOrEmpty(car.CarNumberExtend))
                    {
                        LogHelper.WriteLog("查询不到该车签对应的运营单，请创单后再进行过磅！", "");
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(car.CarNumberExtend))
                        {
                            SetCarNumInfo?.ExecuteAsync(new object[] { car.CarNumberExtend });
                        }
                        else
                        {
                            SetCarNumInfo?.ExecuteAsync(new object[] { car.CarNumber });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("根据车签查询车牌接口异常" + ex.ToString(), "");
            }

        }
        /// <summary>
        /// 处理时间戳信息，记录流程并上传异常时间
        /// </summary>
        /// <param name="exceptionTimeInfo">时间戳信息</param>
        public void ExceptionTimeInfo(string exceptionTimeInfo)
        {
            // The JSON carries timeType and Time, plus info for type "1"; any parse or key error
            // is caught and logged.
            try
            {
                var obj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(exceptionTimeInfo);

                // count is taken before any list change and refreshed after trimming in the end
                // branch.
                int count = processList.Count;

                if (obj.Property("timeType") != null)
                {
                    // Type "1" messages are start/stop commands passed to AnalysisExceptionInfo
                    // with the Time value as the timestamp.
                    if (obj["timeType"].ToString() == "1")
                    {
                        //1：代表是运行的启动于停止命令
                        string dataInfo = obj["info"].ToString();
                        AnalysisExceptionInfo(dataInfo, obj["Time"].ToString());

                    }
                    else if (obj["timeType"].ToString() == "2")
                    {
                        // Type "2" opens an entry only when none is queued; otherwise the message
                        // is only logged.
                        if (processList.Count == 0)
                        {
                            processList.Add(new ScanForOutbound_GetOff.Vo.OneProcessStatus //创建新流程
                            {
                                pullBatStartTime = long.Parse(obj["Time"].ToString()),
                                isStart = true
                            });

                        }
                        count = processList.Count;
                        LogHelper.WeighWriteLog("***入称光电");


                    }
                    else if (obj["timeType"].ToString() == "3")
                    {
                        LogHelper.WeighWriteLog("当前结束命令为：" + exceptionTimeInfo);
                        long endtime = long.Parse(obj["Time"].ToString());
                        // Type "3" closes the newest entry; with an empty list it is only logged.
                        if (count > 0) //新增加此判断条件
                        {
                            // When the second entry is still open, entries are removed from the
                            // end down to endindex+1. With four entries and entry 0 open, endindex
                            // 0 removes 3, 2 and 1, leaving one; with entry 0 closed, endindex 1
                            // removes 3 and 2, leaving two.
                            if (count > 1 && processList[1].isStart)  //无论开始，结束中间出现几个开始
                            {
                                LogHelper.WeighWriteLog("异常，总个数: count = " + count.ToString());
                                var endindex = 0;
                                if (processList[0].isStart)
                                {
                                    endindex = 0;
                                }
                                else
                                {
                                    endindex = 1;
                                }
                                for (int i = count - 1; i > endindex; i--)  //除最后一个和第一个都舍弃
                                {
                                    LogHelper.WeighWriteLog("异常，舍去第: " + i.ToString() + " 个，开始时间戳为:" + processList[i].pullBatStartTime.ToString());
                                    processList.RemoveAt(i);
                                }

                            }
                            count = processList.Count;

                            LogHelper.WeighWriteLog("异常上传，第" + (count - 1) + "上传，当前个数: count = " + count.ToString());
                            // Idle detection runs only after a previous end is recorded. An end
                            // under 900 units after the newest start means not idle; otherwise the
                            // entry is idle if it started after LastProcessStopTime. For example,
                            // stop 5000, start 6000 and end 8000 differ by 2000, so it is idle.
                            if (LastProcessStopTime != 0)
                            {
                                if (endtime - processList[count - 1].pullBatStartTime < 900)
                                {
                                    processList[count - 1].isIdle = false;
                                    LogHelper.WeighWriteLog("异常,当前开始时间为下一票开始时间，不认为空转 count = " + count.ToString());
                                }
                                else if (processList[count - 1].pullBatStartTime > LastProcessStopTime)
                                {
                                    processList[count - 1].isIdle = true;
                                }

                            }

                            // Marks the newest entry closed and stores its exception type,
                            // defaulting to 15 when no detail type was reported.
                            processList[count - 1].stopTime = endtime;
                            processList[count - 1].isStart = false;
                            processList[count - 1].isEnd = true;
                            processList[count - 1].startPos = false;
                            if (ExceptionDetailType == 0)
                            {
                                //没有站点上传异常详情，默认为15（拉包段异常）
                                processList[count - 1].exception = 15;
                            }
                            else
                            {
                                processList[count - 1].exception = ExceptionDetailType; //异常类型
                            }

                            processList[count - 1].expException = ExpExceptionDetialType;

                            // An idle entry uploads the gap from the previous stop to its start
                            // with type 6 and a fixed code string; a non-idle one has its start
                            // moved back to LastProcessStopTime. For example, stop 5000, start
                            // 7500 and end 8000 differ by 500, so the span becomes 5000 to 8000.
                            if (processList[count - 1].isIdle == true)
                            {

                                UploadExceptionTime(LastProcessStopTime, processList[count - 1].pullBatStartTime, 6, 0, 0, "YT0000000000000");
                                processList[count - 1].isIdle = false;
                            }
                            else
                            {
                                if (LastProcessStopTime != 0)
                                {
                                    processList[count - 1].pullBatStartTime = LastProcessStopTime;
                                }
                            }

                            // The closed span is uploaded with type 3, the entry's exception types
                            // and strExceptionCode.
                            this.UploadExceptionTime(processList[count - 1].pullBatStartTime, processList[count - 1].stopTime, 3, processList[count - 1].exception, processList[count - 1].expException, strExceptionCode); //上传异常
                            // The loop body runs once, so only the entry at index 0 is removed.
                            if (count > 1)
                            {
                                for (int index = 0; index < 1; index++)  //除最后一个都需清除。
                                {
                                    LogHelper.WeighWriteLog("正常清除第: " + index.ToString() + " 个，开始时间戳为:" + processList[index].pullBatStartTime.ToString());
                                    processList.RemoveAt(0);
                                }

                            }
                            // Records this end for the next idle check and clears the exception
                            // types and the code-segment stop flag, which re-enables pull-bag
                            // restart uploads.
                            LastProcessStopTime = endtime;
                            ExceptionDetailType = 0;
                            ExpExceptionDetialType = 0;
                            IsAppearCodePartStop = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WeighWriteLog("【下车】ExceptionTimeInfo 异常" + ex.ToString());
            }
        }
    }
}
