/*
 * Takes scan records from a static queue and uploads each one to a gateway endpoint chosen by its
 * op code: loading, collect, unloading, press, scale calibration or transport card. Each upload
 * method returns an ExpWayBillCheckCallBackEntity; DataUpload can then play a result sound, queues
 * an operation count with OperationCountBLL or writes a local database row, and finally invokes
 * the entity's CallBack. The static constructor builds the queue, resolves the sound files and
 * starts the polling worker tasks, so callers only call EnqueueFacade. The worker tasks share the
 * queue, a single SoundPlayer, one HTTP transport object and the CarSignNumFlag dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using BizEntity;
using common;
using HttpTransport;
using R02TZService = HttpTransport.R02TZService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.DBModel;
using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Business
{
    /// <summary>
    /// Static hub for scan uploads. All members are static, so every worker task and every caller
    /// share the same queue, sound player, transport object and container-number memory, and there
    /// is no instance state to set up before use.
    /// </summary>
    public class ExpWayBillCheckBLL
    {
        /// <summary>
        /// 队列
        /// </summary>
        private static QueueHelp<ExpWayBillCheckQueueEntity> ExpWayBillCheckQueue;

        /// <summary>
        /// 记录同一个单号连续上车两次的单号，则更换为上上车
        /// </summary>
        private static Dictionary<OpCodeEnum, string> CarSignNumFlag = new Dictionary<OpCodeEnum, string>
        {
            {OpCodeEnum.Loading, string.Empty},
            {OpCodeEnum.Collect, string.Empty},
            {OpCodeEnum.Unloading, string.Empty}
        };

        /// <summary>
        /// HTTP请求对象
        /// </summary>
        private static MyHttpTransport myHttpTransport = new MyHttpTransport();

        /// <summary>
        /// 声音播放
        /// </summary>
        public static SoundPlayer soundPlayer = new SoundPlayer();

        /// <summary>
        /// Full path of the success sound, set by InitSoundPath. It stays empty only if
        /// InitSoundPath throws before reaching it, in which case PlaySuccessSound logs and returns
        /// without playing.
        /// </summary>
        private static string successSounndPath = string.Empty;

        /// <summary>
        /// Full path of the failure sound. It is resolved after the success path, so an exception
        /// while resolving the success entry leaves this field empty as well.
        /// </summary>
        private static string failSoundPath = string.Empty;

        /// <summary>
        /// Full path of the sound played twice by DataUpload when extend2 is "1", the mismatch case
        /// that NewLoading and Aboard set for respcode -751.
        /// </summary>
        private static string cuofaSound = string.Empty;

        /// <summary>
        /// Full path of the sound for intercepted or wanted parcels, played when extend2 is "2" on
        /// both success and failure.
        /// </summary>
        private static string wantedSound = string.Empty;

        /// <summary>
        /// 拦截件错误码
        /// </summary>
        private static string InterceptorCode = "-101,-102,-103,-104";

        /// <summary>
        /// Runs on the first use of the class. It creates the queue and sound paths and starts the
        /// worker tasks, so enqueuing is the only thing callers need to do.
        /// </summary>
        static ExpWayBillCheckBLL()
        {
            // The queue must exist before DequeueFacade runs, because the worker tasks it starts
            // call Dequeue at once.
            ExpWayBillCheckQueue = new QueueHelp<ExpWayBillCheckQueueEntity>();
            // Sound paths are resolved before any worker starts, so the first upload result can
            // already play its sound.
            InitSoundPath();
            // Starts the polling workers. From this point, items passed to EnqueueFacade are
            // processed in the background.
            DequeueFacade();
            // Calls the facade methods of the count, exception, handling-time and device-status
            // classes once here. The first use of this class therefore also runs them, and the
            // counts that DataUpload queues through OperationCountBLL.EnqueueFacade rely on that.
            OperationCountBLL.OperationCountFacade();
            ExceptionBLL.ExceptionFacade();
            ExceptionHandingTimeBLL.ExceptionHandingTimeFacade();
            DeviceStatusUploadBLL.DeviceStatusFacade();
        }

        /// <summary>
        /// 路径初始化
        /// </summary>
        public static void InitSoundPath()
        {
            // The four voice types are resolved in a fixed order: success, fail, Cuofang, then
            // Wanted. SingleOrDefault throws when a voice type appears more than once in the
            // config, and the catch then leaves that path and every later one unchanged.
            try
            {
                // If the configured sound path is not an existing file, it is treated as a name
                // under the Sound folder of the application base directory. A missing config entry
                // yields just that folder path, which is not empty, so the IsNullOrEmpty checks in
                // the Play methods will not catch it.
                string localPath = (System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\").Replace('\\', Path.DirectorySeparatorChar);
                // 获取声音路径
                if (!File.Exists(ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Successful)?.NoticeVoicePath))
                {
                    // Example: a configured value of "ok.wav" that is not an existing file becomes
                    // the base directory followed by "Sound" and "ok.wav", joined with the
                    // platform separator.
                    successSounndPath = localPath + ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Successful)?.NoticeVoicePath;
                }
                else
                {
                    // A configured value that File.Exists accepts is used as it stands. A relative
                    // value is therefore resolved against the current working directory, not
                    // against the Sound folder.
                    successSounndPath = ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Successful)?.NoticeVoicePath;
                }

                // Same resolution as the success sound, applied to the entry whose voice type is
                // Fail.
                if (!File.Exists(ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Fail)?.NoticeVoicePath))
                {
                    failSoundPath = localPath + ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Fail)?.NoticeVoicePath;
                }
                else
                {
                    failSoundPath = ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Fail)?.NoticeVoicePath;
                }
                // Same resolution, applied to the Cuofang entry used for the mismatch sound.
                if (!File.Exists(ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Cuofang)?.NoticeVoicePath))
                {
                    cuofaSound = localPath + ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Cuofang)?.NoticeVoicePath;
                }
                else
                {
                    cuofaSound = ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Cuofang)?.NoticeVoicePath;
                }
                // Same resolution, applied to the Wanted entry used for intercepted or wanted
                // parcels.
                if (!File.Exists(ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Wanted)?.NoticeVoicePath))
                {
                    wantedSound = localPath + ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Wanted)?.NoticeVoicePath;
                }
                else
                {
                    wantedSound = ToolsSystemConfig.GetConfig().NoticeVoiceConifg.NoticeVoices.SingleOrDefault(m => m.NoticeVoice_Type == NoticeVoiceType.Wanted)?.NoticeVoicePath;
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged. Uploads still run, and each Play method then
                // checks its own path before playing.
                LogHelper.WriteLog("初始化声音路劲失败！error detail is :" + ex);
            }
        }

        /// <summary>
        /// 播放成功的声音
        /// </summary>
        public static void PlaySuccessSound()
        {
            try
            {
                // Only an empty path is caught here. A path to a missing or unreadable file gets
                // past this check, and Load then throws into the catch below, which logs the
                // error.
                if (string.IsNullOrEmpty(successSounndPath))
                {
                    LogHelper.WriteLog($"成功声音路径为空！");
                    return;
                }

                // All sounds share one static SoundPlayer. Setting SoundLocation and calling Play
                // replaces any sound still playing, and Play returns before the sound ends.
                soundPlayer.SoundLocation = successSounndPath;
                // Load reads the whole file synchronously before Play, so a bad file fails here
                // and is logged, rather than failing later during playback.
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("播放成功声音失败！error detail is :" + ex);
            }
        }

        /// <summary>
        /// 播放失败的声音
        /// </summary>
        public static void PlayFailSound()
        {
            // Same pattern as PlaySuccessSound: check the path, point the shared player at the
            // failure file, load it, then play it asynchronously.
            try
            {
                if (string.IsNullOrEmpty(failSoundPath))
                {
                    LogHelper.WriteLog($"失败声音路径为空！");
                    return;
                }
                soundPlayer.SoundLocation = failSoundPath;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("播放失败声音失败！error detail is :" + ex);
            }
        }
        /// <summary>
        /// Plays the Cuofang sound through the shared player. DataUpload calls it twice in a row
        /// for the extend2 "1" failure, so the second call restarts the same file.
        /// </summary>
        public static void PlayCuoFaSound()
        {
            try
            {
                if (string.IsNullOrEmpty(cuofaSound))
                {
                    LogHelper.WriteLog($"错方声音路径为空！");
                    return;
                }
                soundPlayer.SoundLocation = cuofaSound;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("播放失败声音失败！error detail is :" + ex);
            }
        }

        /// <summary>
        /// Plays the Wanted sound. DataUpload uses it both for a successful upload that carries
        /// extend2 "2" and for a failed upload that carries extend2 "2".
        /// </summary>
        public static void PlayWantedSound()
        {
            try
            {
                if (string.IsNullOrEmpty(wantedSound))
                {
                    LogHelper.WriteLog($"拦截件声音路径为空！");
                    return;
                }
                soundPlayer.SoundLocation = wantedSound;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("播放失败声音失败！error detail is :" + ex);
            }
        }

        /// <summary>
        /// 入队
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        public static void EnqueueFacade(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            // The entity is only stored here; the upload runs later on a worker thread, and its
            // result reaches the caller only through the entity's CallBack.
            try
            {
                ExpWayBillCheckQueue.Enqueue(dataUploadQueueEntity);
            }
            catch (Exception ex)
            {
                // An enqueue failure is logged together with the serialized entity. The caller
                // gets no exception and no callback.
                LogHelper.WriteLog("DataUploadBLL-EnqueueFacade-Exception：" + ex.ToString() + "###data：" + DataConvertHelper.SerializeObject(dataUploadQueueEntity));
            }
        }

        /// <summary>
        /// 出队
        /// </summary>
        public static void DequeueFacade()
        {
            // Starts one endless worker per configured thread. Each worker sleeps 5 ms when the
            // queue is empty, so the workers poll rather than block. An exception is logged, and
            // the loop keeps running.
            for (int i = 0; i < ToolsNorrarelConfig.ExpWayBillCheckThreadCount(); i++)
            {
                // Each task runs an infinite loop and is never awaited or cancelled. The workers
                // therefore live as long as the process, and items from one queue may be uploaded
                // in parallel and out of order.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        try
                        {
                            // A null result is taken to mean the queue is empty. The same variable
                            // then carries the entity into DataUpload.
                            ExpWayBillCheckQueueEntity volWeightDevUploadQueueEntity = ExpWayBillCheckQueue.Dequeue();
                            if (volWeightDevUploadQueueEntity == null)
                            {
                                Thread.Sleep(5);
                                continue;
                            }
                            // The returned model is discarded here. DataUpload delivers it to the
                            // enqueuer by invoking the entity's CallBack.
                            DataUpload(volWeightDevUploadQueueEntity);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("DataUploadBLL-DequeueFacade-Exception：" + ex.ToString());
                            continue;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 数据上传
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        public static ExpWayBillCheckCallBackEntity DataUpload(ExpWayBillCheckQueueEntity dataUploadQueueEntity, bool bIsOnlyUploadOpCount = false)
        {
            // 20 marks a package (collective) code and 10 a single waybill. It is used only when
            // the request contains an expType token; otherwise the count gets 10.
            int GetExpType() => dataUploadQueueEntity.bIsPackageCode ? 20 : 10;
            // Stays empty unless double-car-code mode is on. It ends up only in extend5 of the
            // count for unloading.
            string containerNo = "";
            // 双子件承运商条码
            if (Global.GlobalConfig.IsDoubleCarCodeMode)
            {
                // Reads the container number before the switch because NewCommonUnLoading may
                // rewrite containerNo inside the same JObject, cutting it at '#'. This copy keeps
                // the original value for extend5 on double-car-code unloading.
                JObject containerRequest = dataUploadQueueEntity.Request as JObject
                    ?? (dataUploadQueueEntity.Request is string requestText ? JObject.Parse(requestText) : null);
                containerNo = containerRequest?["body"]?["opRecord"]?["containerNo"]?.ToString() ?? "";
            }

            // A fresh model is the result in count-only mode, and it is also what a worker gets
            // when an upload method returns before filling it.
            ExpWayBillCheckCallBackEntity model = new ExpWayBillCheckCallBackEntity();
            // Set only on the non-cross-belt collect path. It works together with the op-code
            // check later, so the count's orgCode fallback is sourceOrgCode for collect records.
            bool ispost = false;
            // Count-only mode skips every upload and every sound. It goes straight to building the
            // count from the stored request.
            if (!bIsOnlyUploadOpCount)
            {
                // Each case fills the model with IsSuccess, Code, extend1 and extend2, which drive
                // the sound selection and the count decision below.
                switch (dataUploadQueueEntity.OpCode)
                {
                    case OpCodeEnum.Loading://上车
                        // NewLoading writes expType into the request JObject, so the count built
                        // later from the same request sees that field.
                        model = NewLoading(dataUploadQueueEntity);
                        break;
                    case OpCodeEnum.Collect://虚拟装车
                        if (GlobalCommonConfig.isCrossBelt)
                        {
                            // In cross-belt mode, collect is sent through the press endpoint. The
                            // count block below is then skipped entirely, because it runs only
                            // when cross-belt mode is off.
                            model = CrossBeltDataUpload(dataUploadQueueEntity);
                        }
                        else
                        {
                            // Marks that collect went through the non-cross-belt path, so its
                            // sourceOrgCode can serve as the count's orgCode fallback.
                            ispost = true;
                            // 收件服务则用新接口上传
                            if (R02TZService.R02TZHelper.IsR02T(dataUploadQueueEntity.WaybillNo) || R02TZService.R02TZHelper.IsR02Z(dataUploadQueueEntity.WaybillNo))
                                model = NewCommonUnLoading(dataUploadQueueEntity, true);
                            else
                                model = CollectNew(dataUploadQueueEntity);
                        }
                        break;
                    case OpCodeEnum.Unloading://下车
                        if (GlobalCommonConfig.isCrossBelt)
                        {
                            model = CrossBeltDataUpload(dataUploadQueueEntity);
                        }
                        else
                        {
                            // Normal unloading, which trims double-car-code container numbers and
                            // adds devMac to the request.
                            model = NewCommonUnLoading(dataUploadQueueEntity);
                        }
                        break;
                    case OpCodeEnum.AbordWithCollect:
                        // Combined collect and loading. It needs a typed BaseRequest object rather
                        // than JSON.
                        model = CollectAndAbord(dataUploadQueueEntity);
                        break;
                    case OpCodeEnum.CloudPress:
                        // The direct cast needs a JObject request. A string request throws here,
                        // and nothing in DataUpload catches that exception, so the worker logs it
                        // and the callback never runs.
                        JObject jsonR = (JObject) dataUploadQueueEntity.Request;
                        BaseResponseNew<JObject> resultC = new HttpFacade().CloudPress(jsonR);
                        // Only code "000" counts as success. The raw response object is kept in
                        // model.Response.
                        model.Code = resultC.code;
                        if (resultC.code == "000")
                        {
                            model.IsSuccess = true;
                        }

                        model.Response = resultC;
                        break;
                    case OpCodeEnum.ScaleRecord:
                        // The request is turned into text and parsed again, so a JObject and a
                        // JSON string are handled alike.
                        string scaleJson = dataUploadQueueEntity.Request.ToString();
                        dynamic scaleRecord = JObject.Parse(scaleJson);
                        if (string.IsNullOrEmpty(scaleRecord.requestId))
                        {
                            // A missing or empty requestId is replaced by a GUID in "N" format,
                            // which is 32 hex digits with no hyphens. The JSON is then serialized
                            // again with that value.
                            scaleRecord.requestId = Guid.NewGuid().ToString("N");
                            scaleJson = JsonConvert.SerializeObject(scaleRecord);
                        }

                        #region 经验方

                        // The calibration record is posted straight to the monitor server address
                        // over HTTP, bypassing HttpFacade.
                        BaseResponse<object> scaleResult =
                            HttpHelper.HttpPost<object>(
                                "http://" + ServiceConfigHelper.ServerMonitorIP +
                                "/Norrarel_MonitorGateway/device/saveCalibrateScaleRecord",
                                scaleJson);

                        #endregion

                        // Unlike the other cases, the response is stored as a JSON string, and
                        // success is taken from the response's own isSuccess flag.
                        model.Response = JsonConvert.SerializeObject(scaleResult);
                        model.Code = scaleResult.respcode;
                        model.IsSuccess = scaleResult.isSuccess;
                        break;
                    case OpCodeEnum.TransportCardExpWayBillCheck:
                        {
                            // Transport-card records return early. They play no sound and queue no
                            // count, and the callback gets a model whose Request is the queue
                            // entity itself.
                            var callBack = UploadTranWhs(dataUploadQueueEntity);
                            callBack.Request = dataUploadQueueEntity;
                            dataUploadQueueEntity.CallBack?.Invoke(callBack);
                            return callBack;
                        }
                    default:
                        // An unknown op code returns null before the callback. The enqueuer is
                        // never notified about that record.
                        LogHelper.WriteLog("无效的操作码类型: " + dataUploadQueueEntity.OpCode);
                        return null;
                }

                // Result sounds play only in the desktop client and only when sounds are not
                // handled by another layer. extend2 "2" means an intercepted or wanted parcel; "1"
                // means the waybill is already loaded but does not match (-751).
                if (CommonBLL.GetExecuteSubject() == ExecuteSubjectEnum.Desktop && !ToolsSystemConfig.IsNeedLayerSound)
                {
                    // A plain success plays no sound here; only a success flagged as wanted does.
                    if (model.IsSuccess)
                    {
                        if (model.extend2 == "2")
                        {
                            PlayWantedSound();
                        }
                    }
                    else if (dataUploadQueueEntity?.isWantedCode == null || dataUploadQueueEntity?.isWantedCode == "0")
                    {
                        if (model.extend2 == "1")
                        {
                            PlayCuoFaSound();
                            // The mismatch sound is played twice, 100 ms apart.
                            Thread.Sleep(100);
                            PlayCuoFaSound();
                        }
                        else if (model.extend2 == "2")
                        {
                            PlayWantedSound();
                        }
                        else
                        {
                            // Any other failure, including an empty model from an upload that
                            // threw, plays the generic failure sound.
                            PlayFailSound();
                        }
                    }
                }
            }

            // 如果是string首先转换为jObject
            if (dataUploadQueueEntity.Request.GetType() == typeof(string))
            {
                // The parsed JObject is written back into the entity, so the count code and
                // anything that reads the entity later both see a JObject.
                dataUploadQueueEntity.Request = JObject.Parse((string)dataUploadQueueEntity.Request);
            }
            // From here on the request is read dynamically, so a missing member yields null or
            // throws rather than failing at compile time.
            dynamic json = dataUploadQueueEntity.Request;

            #region 操作量插操作

            // In count-only mode no upload was made, so the record counts as successful. Request
            // must then be the count request itself (see the else branch further down).
            if (bIsOnlyUploadOpCount)
            {
                // Forces the success branch below, so count-only mode always tries to queue the
                // stored count.
                model.IsSuccess = true;
            }

            // Scale calibration records have no operation count. They return here without invoking
            // CallBack.
            if (dataUploadQueueEntity.OpCode == OpCodeEnum.ScaleRecord)
            {
                // The scale calibration result is returned directly to the caller; only the
                // worker's discarded return value carries it.
                return model;
            }

            try
            {
                // In cross-belt mode no count and no local row are written. The callback still
                // runs below.
                if (!GlobalCommonConfig.isCrossBelt)
                {
                    // CloudPress records are always counted under op code 334, built from the flat
                    // createXxx fields of the request. The method then returns here, so the common
                    // count path below never runs for them.
                    if (dataUploadQueueEntity.OpCode == OpCodeEnum.CloudPress)
                    {
                        // CloudPress requests carry flat top-level fields such as createTime and
                        // createUserCode, not the body.opRecord shape that the common path reads.
                        string strDate = json["createTime"].ToString();
                        // Keeps the first 19 characters, the length of "yyyy-MM-dd HH:mm:ss", so a
                        // trailing fraction or zone suffix is dropped before Convert.ToDateTime
                        // parses the value.
                        DateTime creatTime =
                            Convert.ToDateTime(strDate.Length > 19 ? strDate.Substring(0, 19) : strDate);
                        // Converts createTime to Unix milliseconds. 62135596800000 ms × 10000 is
                        // 621355968000000000 ticks, the tick count at 1970-01-01 UTC. For example,
                        // 1970-01-01 00:00:01 UTC has 621355968010000000 ticks, which gives
                        // (621355968010000000 − 621355968000000000) / 10000 = 1000.
                        long dateMilli = (creatTime.ToUniversalTime().Ticks - 62135596800000 * 10000) / 10000;
                        // Every createXxx field, expType and latticeNo must be present. A missing
                        // one throws, and the catch logs it without queueing a count.
                        OperationCountBLL.EnqueueFacade(new BaseOperationCountEntity
                        {
                            ID = dataUploadQueueEntity.Id,
                            request = new BaseOperationCountRequest
                            {
                                compMac = Global.GlobalConfig.LocalMac,
                                compIP = Global.GlobalConfig.LocalIPv4,
                                devType = dataUploadQueueEntity.devType,
                                userCode = json["createUserCode"].ToString(),
                                userName = json["createUserName"].ToString(),
                                opCode = 334,
                                waybillNo = dataUploadQueueEntity.WaybillNo,
                                containerNo = "",
                                orgCode = json["createOrgCode"].ToString(),
                                orgName = json["createOrgName"].ToString(),
                                prevOrgCode = "",
                                nextOrgCode = "",
                                destOrgCode = "",
                                sourceOrgCode = "",
                                ioType = "",
                                expType = int.Parse(json["expType"].ToString()),
                                optArea = "",
                                latticeNo = json["latticeNo"].ToString(),
                                effectiveTypeCode = "",
                                volume = "",
                                weighWeight = "",
                                inputWeight = "",
                                optTime = dateMilli,
                                extend2 = dataUploadQueueEntity.sourceOrgCode,
                                extend3 = "",
                            }
                        });
                        // The count is queued whatever the press upload returned, and the model is
                        // then reported as successful. The callback is skipped by this return.
                        model.IsSuccess = true;
                        return model;
                    }

                    // A count is queued on success, or on a failure that still carries a gateway
                    // code other than "-999". "-999" takes the local-store branch instead. A
                    // failure with a null Code, such as when the upload threw before a code was
                    // set, records nothing.
                    if ((model.IsSuccess) || (!model.IsSuccess && model.Code != null && model.Code != "-999"))
                    {
                        BaseOperationCountRequest operation = null;
                        if (!bIsOnlyUploadOpCount)
                        {
                            // Newtonsoft.Json
                            JObject jsonRrecord = JObject.FromObject(dataUploadQueueEntity.Request);
                            string str = string.Empty;
                            // Line breaks and tabs are stripped from the JSON text, so the
                            // Contains checks below match the key names in one flat string.
                            str = dataUploadQueueEntity.Request.ToString();
                            str = str.Replace("\r", "").Replace("\n", "").Replace("\t", "");

                            string DouSourceOrgCode = "";
                            // sourceOrgCode is used as the fallback orgCode only for collect
                            // uploads, and only when the request has no orgCode token.
                            if (ispost || dataUploadQueueEntity.OpCode == OpCodeEnum.Collect)
                            {
                                // ispost is true only for non-cross-belt collect, and this block
                                // runs only outside cross-belt mode, so the condition comes down
                                // to a collect op code.
                                DouSourceOrgCode = dataUploadQueueEntity.sourceOrgCode;
                            }

                            // Each str.Contains check guards the dynamic read that follows. A
                            // field missing from opRecord would otherwise throw and drop the whole
                            // count into the catch. The check matches the key text anywhere in the
                            // JSON, not only under opRecord.
                            string opContainerNo = str.Contains("containerNo") ? json.body.opRecord.containerNo : "";
                            string extendContainerNo = "";
                            // 双子件下车：箱号取返回报文，原始箱号记入扩展字段
                            if (dataUploadQueueEntity.OpCode == OpCodeEnum.Unloading && Global.GlobalConfig.IsDoubleCarCodeMode)
                            {
                                // In double-car-code unloading, the count uses the container
                                // number from the gateway response. A response with no data makes
                                // this read throw, and the count is dropped.
                                opContainerNo = (model.Response as Return_Common).data.opRecord?.containerNo;
                                extendContainerNo = containerNo;
                            }

                            // Outside the Monitor subject, the user and org fields come from the
                            // logged-in user. In Monitor mode they come from the request, with
                            // fallbacks: takingEmployeeCode or employeeName, then "". volume joins
                            // length, width and height with ';', so 30, 20 and 10 give "30;20;10".
                            operation = new BaseOperationCountRequest()
                            {
                                optTime = (long)json.body.opRecord.createTime,
                                compMac = Global.GlobalConfig.LocalMac,
                                compIP = Global.GlobalConfig.LocalIPv4,
                                devType = dataUploadQueueEntity.devType,
                                containerNo = opContainerNo,
                                waybillNo = dataUploadQueueEntity.WaybillNo,
                                opCode = (int)dataUploadQueueEntity.OpCode,
                                userCode = CommonBLL.GetExecuteSubject() != ExecuteSubjectEnum.Monitor ? ServiceConfigHelper.CurrentUserInfo.GetUserCodeOrId() :
                                    !JsonExtensions.FindTokens(jsonRrecord, "createUserCode").Any() ? (str.Contains("takingEmployeeCode") ? json.body.opRecord.takingEmployeeCode : "") : json.body.opRecord.createUserCode,
                                userName = CommonBLL.GetExecuteSubject() != ExecuteSubjectEnum.Monitor ? ServiceConfigHelper.CurrentUserInfo.employeeName :
                                        !JsonExtensions.FindTokens(jsonRrecord, "createUserName").Any() ? (str.Contains("employeeName") ? json.body.opRecord.employeeName : "") : json.body.opRecord.createUserName,
                                orgCode = CommonBLL.GetExecuteSubject() != ExecuteSubjectEnum.Monitor ? ServiceConfigHelper.CurrentUserInfo.orgCode :
                                    !JsonExtensions.FindTokens(jsonRrecord, "orgCode").Any() ? DouSourceOrgCode : json.body.opRecord.orgCode,
                                orgName = CommonBLL.GetExecuteSubject() == ExecuteSubjectEnum.Monitor ? "" : ServiceConfigHelper.CurrentUserInfo.orgName,
                                prevOrgCode = !str.Contains("previousOrgCode")
                                    ? ""
                                    : json.body.opRecord.previousOrgCode,
                                nextOrgCode = !str.Contains("nextOrgCode")
                                    ? ""
                                    : json.body.opRecord.nextOrgCode,
                                destOrgCode = dataUploadQueueEntity.destOrgCode,
                                latticeOrgCode = dataUploadQueueEntity?.latticeOrgCode,
                                latticeOrgName = dataUploadQueueEntity?.latticeOrgName,
                                datoubi = dataUploadQueueEntity?.daTouBi,
                                latticeThreeCode = dataUploadQueueEntity?.latticeThreeCode,
                                sourceOrgCode = dataUploadQueueEntity.sourceOrgCode,
                                ioType = !str.Contains("ioType")
                                    ? "01"
                                    : json.body.opRecord.ioType,
                                expType = JsonExtensions.FindTokens(jsonRrecord, "expType").Any()
                                    ? GetExpType()
                                    : 10,
                                optArea = !str.Contains("optArea")
                                    ? ""
                                    : json.body.opRecord.customData.optArea,
                                latticeNo = dataUploadQueueEntity?.latticeNo,
                                effectiveTypeCode = !str.Contains("effectiveTypeCode")
                                    ? ""
                                    : json.body.opRecord.customData.effectiveTypeCode,
                                volume = json.body.opRecord.pkgLength + ";" +
                                         json.body.opRecord.pkgWidth + ";" +
                                         json.body.opRecord.pkgHeight,
                                weighWeight = !str.Contains("weighWeight")
                                    ? ""
                                    : json.body.opRecord.weighWeight,
                                inputWeight = !str.Contains("inputWeight")
                                    ? ""
                                    : json.body.opRecord.inputWeight,
                                extend1 = "",
                                extend2 = "",
                                extend3 = dataUploadQueueEntity?.daTouBi,
                                extend5 = extendContainerNo
                            };

                            // 返回报文
                            BizEntity.Return_Common returnModel = model.Response as Return_Common;
                            // The raw response JSON is kept only for the nextOrgCode lookup below.
                            // Responses other than Return_Common leave it null.
                            JObject returnJson = null;
                            if (returnModel?.Json != null)
                            {
                                returnJson = JObject.Parse(returnModel.Json);
                            }

                            // 狂扫模式
                            if (Global.GlobalConfig.CurrentDeviceType == 3 && operation.opCode == 171)
                            {
                                // If returnJson is null, this cast and lookup throw. The outer
                                // catch then logs the error, and no count is queued.
                                var nextOrg = ((JToken)returnJson).SelectToken("opRecord.nextOrgCode")?.Value<string>();
                                operation.nextOrgCode = nextOrg;
                                operation.destOrgCode = nextOrg;
                                LogHelper.WriteLog($"狂扫下车返回下一网点为: {nextOrg}");
                            }

                        }
                        else
                        {
                            // Count-only mode: the stored request is already a serialized
                            // BaseOperationCountRequest, so it is re-read as one.
                            operation = JsonConvert.DeserializeObject<BaseOperationCountRequest>(json.ToString());
                        }

                        // The entity Id is passed on as the count ID, linking the count to the
                        // scan record it came from.
                        OperationCountBLL.EnqueueFacade(new BaseOperationCountEntity()
                        {
                            ID = dataUploadQueueEntity.Id,
                            request = operation
                        });

                    }
                    else if (model.Code == "-999")
                    {
                        // 操作量记录本地数据库
                        //增加客户端类型判定
                        if (Process.GetCurrentProcess().MainModule.FileName.ToUpper().EndsWith("CODEVISION.EXE"))
                        {
                            // One timestamp string is used for both CreateTime and ModifyTime of
                            // the new row.
                            string sysDate = Clock.GetNow().ToStringByDateTimeFFF();
                            // The row stores the serialized request with status NotUpload. The
                            // EXTEND columns hold the source org, destination org, lattice number
                            // and daTouBi, so the record can be rebuilt later.
                            var paramerer0 = new ExpWayBillCheckModel
                            {
                                CreateTime = sysDate,
                                ExecuteSubject = (int) ExecuteSubjectEnum.Desktop,
                                Id = dataUploadQueueEntity.Id,
                                ModifyTime = sysDate,
                                Request = DataConvertHelper.SerializeObject(dataUploadQueueEntity.Request),
                                WaybillNo = dataUploadQueueEntity.WaybillNo,
                                Response = "",
                                Status = (int) UploadStateEnum.NotUpload,
                                OpCode = (int) dataUploadQueueEntity.OpCode,
                                DeviceType = dataUploadQueueEntity.devType,
                                protocolType = GlobalCommonConfig.isCrossBelt ? int.Parse(dataUploadQueueEntity.protocolType) : 0,
                                EXTEND1 = "0",
                                EXTEND2 = dataUploadQueueEntity.sourceOrgCode,
                                EXTEND3 = dataUploadQueueEntity.destOrgCode,
                                EXTEND4 = dataUploadQueueEntity.latticeNo,
                                EXTEND5 = dataUploadQueueEntity.daTouBi,
                                EXTEND6 = "",
                            };

                            // Inserts a new row keyed by the entity Id.
                            ExpWayBillCheckDAL.InsertExpWayBillCheck(paramerer0);
                        }
                        else if (Process.GetCurrentProcess().MainModule.FileName.ToUpper().EndsWith("TASK.EXE"))
                        {
                            #region 更新锁定记录的状态，0-操作成功，1-操作失败，2-离线状态（第二次上传网络状态断开时间段内的记录）
                            // Updates the existing row that has this Id with the latest serialized
                            // response and a status. It does not insert a new row.
                            ExpWayBillCheckModel dM = new ExpWayBillCheckModel()
                            {
                                ExecuteSubject = ((int)ExecuteSubjectEnum.Desktop),
                                WaybillNo = dataUploadQueueEntity.WaybillNo,
                                Id = dataUploadQueueEntity.Id,
                                ModifyTime = DateTime.Now.ToStringByDateTimeFFF(),
                                Response = DataConvertHelper.SerializeObject(model.Response),
                                Status = model?.Code == "-999" ? (int)UploadStateEnum.NotUpload : (int)UploadStateEnum.Fail,
                                DeviceType = dataUploadQueueEntity.devType
                            };

                            // 更新操作量
                            ExpWayBillCheckDAL.UpdateExpWayBillCheck(dM);
                            #endregion

                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while building, queueing or storing the count is logged here. The
                // model is not changed, and the callback below still runs.
                LogHelper.WriteLog("操作量转换失败" + e);
            }

            #endregion

            // The callback runs on the worker thread that processed the item, and only after the
            // count has been queued or stored.
            dataUploadQueueEntity.CallBack?.Invoke(model);
            return model;
        }

        /// <summary>
        /// 调用转运仓接口
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        public static ExpWayBillCheckCallBackEntity UploadTranWhs(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            // Only Response is filled. Code and IsSuccess keep their initial values, and the
            // DataUpload case sets Request and invokes the callback itself.
            ExpWayBillCheckCallBackEntity model = new ExpWayBillCheckCallBackEntity();
            var requestObj = dataUploadQueueEntity.Request;

            // The request object is passed to TranWhs as it is, whether it is a string or an
            // object.
            BaseResponse<JObject> response = new HttpFacade().TranWhs(requestObj);
            model.Response = response;
            return model;
        }

        #region 工具类

        /// <summary>
        /// ExpandoObject members live in its dictionary, not as CLR properties, so they need a
        /// separate lookup.
        /// </summary>
        public static bool IsPropertyExist(dynamic data, string propertyname)
        {
            if (data is System.Dynamic.ExpandoObject)
                return ((IDictionary<string, object>)data).ContainsKey(propertyname);

            // For any other object, only public CLR properties are found. The keys of a JObject or
            // a dictionary are not properties, so this returns false for them.
            return data.GetType().GetProperty(propertyname) != null;
        }


        /// <summary>
        /// 根据类型获取队列数量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int ExpWayBillCheckQueueCount(OpCodeEnum type)
        {
            // Counts queued items of one op code from a snapshot of the queue. Items already taken
            // by workers are not included.
            return ExpWayBillCheckQueue.GetCurrentQueue().Where(t => t.OpCode == type).Count();
        }

        /// <summary>
        /// 根据OpCode类型转换出不同的类型Request对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="requestStr"></param>
        /// <returns></returns>
        public static object GetRequestObjByOpCodeAndJson(OpCodeEnum type, string requestStr)
        {
            // Only these four op codes are rebuilt as dynamic JSON objects. Any other op code gets
            // the raw string back.
            switch (type)
            {
                case OpCodeEnum.Loading:
                    // Loading, Collect, Unloading and CloudPress are deserialized the same way.
                    // This lets a stored JSON string be put back into a queue entity in object
                    // form.
                    return DataConvertHelper.DeserializeObject<dynamic>(requestStr);
                case OpCodeEnum.Collect:
                    return DataConvertHelper.DeserializeObject<dynamic>(requestStr);
                case OpCodeEnum.Unloading:
                    return DataConvertHelper.DeserializeObject<dynamic>(requestStr);
                case OpCodeEnum.CloudPress:
                    return DataConvertHelper.DeserializeObject<dynamic>(requestStr);
            }

            // Any other op code keeps the raw text. For a ScaleRecord that suits DataUpload, which
            // reads the request with ToString.
            return requestStr;
        }

        /// <summary>
        /// 下车
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        public static ExpWayBillCheckCallBackEntity Debus(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            // On an exception, this empty model is returned, so the caller sees IsSuccess false
            // and no Code.
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // The request must be a typed ScanForGetOff_Input. backPackageLine is overwritten
                // from config, and a non-numeric IsBackLine throws into the catch.
                ScanForGetOff_Input request = (ScanForGetOff_Input)dataUploadQueueEntity.Request;
                request.body.opRecord.customData.backPackageLine = int.Parse(Global.GlobalConfig.IsBackLine);
                string OK = "";
                Return_Common returnCommon = new Return_Common();

                // The first operand is always true, so NewGetOff is always called whatever
                // returnCommon holds.
                if (1 != 0 || returnCommon.respcode == "000" || returnCommon.respcode == "101")
                {
                    if (dataUploadQueueEntity.bIsPackageCode)
                    {
                        // The third argument passes bIsPackageCode on to NewGetOff. The gateway
                        // reply is written into returnCommon through the ref parameter, and OK
                        // holds the returned text.
                        OK = myHttpTransport.NewGetOff(request, ref returnCommon, true);
                    }
                    else
                    {
                        OK = myHttpTransport.NewGetOff(request, ref returnCommon, false);
                    }
                }

                // Code is copied before the success check, so failures also carry the gateway
                // code.
                model.Code = returnCommon.respcode;

                if (returnCommon.respcode == "000")
                {
                    // A success with the scanner's wanted flag gets extend2 "2", which makes
                    // DataUpload play the wanted sound.
                    if (dataUploadQueueEntity.isWantedCode == "1")
                    {
                        model.extend2 = "2";
                    }
                    model.IsSuccess = true;
                }
                else
                {
                    model.IsSuccess = false;
                    if (returnCommon.respcode == "101")
                    {
                        // extend1 marks the result kind: "2" for respcode 101, and "3" for
                        // negative or other failure codes.
                        model.extend1 = "2";
                    }
                    else if ((returnCommon.respcode + string.Empty).StartsWith("-"))
                    {
                        model.extend1 = "3";
                        // 拦截件
                        if (InterceptorCode.Split(',').Contains(returnCommon.respcode))
                        {
                            model.extend2 = "2";
                        }
                    }

                    else
                    {
                        model.extend1 = "3";
                    }

                    // A wanted flag from the scanner always sets extend2 to "2", overriding any
                    // earlier value.
                    if (dataUploadQueueEntity.isWantedCode == "1")
                    {
                        model.extend2 = "2";
                    }

                }

                model.OK = OK;
                model.Request = dataUploadQueueEntity;
                model.Response = returnCommon;

                // 刷新时间戳
                if (model.IsSuccess)
                {
                    // Local Unix milliseconds are computed as (UTC ticks − 621355968000000000) /
                    // 10000. For example, 1 second after the epoch gives 10000000 / 10000 = 1000,
                    // which is logged next to the gateway's serverTime.
                    LogHelper.WeighWriteLog("当前电脑时间戳:" +
                                            ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000L).ToString() + "；" +
                                            "网关返回时间戳：" + returnCommon.data.serverTime);
                    // Runs only after a successful call. If the response has no data, this line
                    // throws, and the catch returns the model with IsSuccess already true.
                    ToolsOpearation.RefreshLoaclTime(returnCommon.data.serverTime);
                }

                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("下车接口调用异常, error = " + ex);
                return model;
            }
        }

        /// <summary>
        /// Rebuilds a collect scan as an unloading request (op code 171, ioType "01", expType 10).
        /// Login info supplies the org and user fields, and createTime is reused for modifyTime and
        /// uploadTime. Returns null if any required field is missing or cannot be parsed.
        /// </summary>
        public static JObject GetUnLoadingRequestFromCollectRequest(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            try
            {
                // Three zero components, in the same comma-separated form as the other freight
                // values.
                string freightage = "0,0,0";
                // customData.extend1 is "1" when the monitor login flag is set and "0" otherwise.
                JObject customDataObject = new JObject()
                {
                    {"extend1", Global.GlobalConfig.MonitorLoginStatus ? "1" : "0"},
                    {"extend2", freightage},
                    {"optArea", ""},
                    { "vehiclePlateNo", ""},
                    {"backPackageLine", 0}
                };

                JObject jsonRecord = null;
                // The collect request may be stored as JSON text or as a JObject. A string is
                // parsed here, and the entity's Request is left unchanged.
                if (dataUploadQueueEntity.Request.GetType() == typeof(string))
                {
                    jsonRecord = JObject.Parse((string)dataUploadQueueEntity.Request);
                }
                else
                {
                    jsonRecord = (JObject)dataUploadQueueEntity.Request;
                }

                // Every field read from body.opRecord must exist. A missing createTime,
                // desOrgCode, size, waybillNo or weighWeight throws, and the method returns null.
                JObject recoredObject = new JObject
                {
                    { "auxOpCode", "NEW" },
                    { "containerNo", "" },
                    { "createOrgCode", Global.GlobalConfig.LoginInfoData.orgCode },
                    { "createTerminal", Global.GlobalConfig.LocalMac },
                    { "createTime", long.Parse(jsonRecord["body"]["opRecord"]["createTime"].ToString()) },
                    { "createUserCode", Global.GlobalConfig.LoginInfoData.userCode },
                    { "createUserName", Global.GlobalConfig.LoginInfoData.employeeName },
                    { "customData", customDataObject },
                    { "desOrgCode", jsonRecord["body"]["opRecord"]["desOrgCode"].ToString()},
                    { "deviceType", Global.GlobalConfig.CurrentDeviceType.ToString() },
                    { "expType", 10 },
                    { "inOutFlag", Global.GlobalConfig.InOutFlag },
                    { "inputWeight", "0" },
                    { "ioType", "01" },
                    { "modifyTime", long.Parse(jsonRecord["body"]["opRecord"]["createTime"].ToString()) },
                    { "nextOrgCode", "" },
                    { "opCode", 171 },
                    { "orgCode", Global.GlobalConfig.LoginInfoData.orgCode },
                    { "pkgHeight", jsonRecord["body"]["opRecord"]["pkgHeight"].ToString() },
                    { "pkgLength",jsonRecord["body"]["opRecord"]["pkgLength"].ToString() },
                    { "pkgWidth", jsonRecord["body"]["opRecord"]["pkgWidth"].ToString()},
                    { "sourceOrgCode", Global.GlobalConfig.LoginInfoData.orgCode },
                    { "transportTypeCode", "" },
                    { "uploadTime", long.Parse(jsonRecord["body"]["opRecord"]["createTime"].ToString()) },
                    { "volumeWeight", "0" },
                    { "waybillNo", jsonRecord["body"]["opRecord"]["waybillNo"].ToString() },
                    { "weighWeight", jsonRecord["body"]["opRecord"]["weighWeight"].ToString() },
                };
                // The record is wrapped as {"body":{"opRecord":{...}}}, the same shape the
                // unloading request and the count code read.
                JObject opRecordObject = new JObject
                {
                    { "opRecord", recoredObject }
                };
                JObject bodyObject = new JObject
                {
                    { "body", opRecordObject }
                };

                return bodyObject;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 正在联调中的接口
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        /// <returns></returns>
        public static ExpWayBillCheckCallBackEntity NewCommonUnLoading(ExpWayBillCheckQueueEntity dataUploadQueueEntity, bool isCollect = false)
        {
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // For collect, the request is rebuilt by GetUnLoadingRequestFromCollectRequest. A
                // null result makes the lines below throw, and the empty model is returned.
                JObject jsonRecord = null;
                if (isCollect)
                {
                    jsonRecord = GetUnLoadingRequestFromCollectRequest(dataUploadQueueEntity);
                }
                else if (dataUploadQueueEntity.Request.GetType() == typeof(string))
                {
                    jsonRecord = JObject.Parse((string)dataUploadQueueEntity.Request);
                }
                else
                {
                    jsonRecord = (JObject)dataUploadQueueEntity.Request;
                }

                // The double-car-code container number may hold two codes joined by '#'. "#B2"
                // becomes "B2", and "A1#B2" becomes "A1". A value with no '#' is left as is.
                if (Global.GlobalConfig.IsDoubleCarCodeMode)// 双子件，代替展示
                {
                    // A missing containerNo throws here, so in double-car-code mode every
                    // unloading request must carry that field.
                    var containerNo = jsonRecord["body"]["opRecord"]["containerNo"].ToString();
                    if (containerNo.Contains("#"))
                    {
                        var splits = containerNo.Split('#');
                        if (splits[0] == "" && splits.Length > 1)
                        {
                            containerNo = splits[1];
                        }
                        else
                        {
                            containerNo = splits[0];
                        }
                        // The trimmed value replaces the original in the request. For a JObject
                        // request this also changes the queue entity, which is why DataUpload
                        // reads the container number before this call.
                        jsonRecord["body"]["opRecord"]["containerNo"] = containerNo;
                    }
                }

                // devMac is added at the top level of the request, beside "body". For a JObject
                // request this also changes the queued entity's Request.
                jsonRecord["devMac"] = Global.GlobalConfig.LocalMac;
                var result = new HttpFacade().NewGetOff(jsonRecord);

                // A null result counts as a failure. It leaves extend1 empty, because null +
                // string.Empty is "" and does not start with '-'.
                if (result == null || result.isSuccess == false)
                {
                    // "-999" leaves extend1 empty so that no error class is shown. DataUpload then
                    // stores the record locally instead of counting it.
                    if (result?.respcode == "101")
                    {//双接口协议请求
                        // Respcode "101" sets extend1 "2", the same marker used by the other
                        // upload methods.
                        model.extend1 = "2";

                    }
                    else if ((result?.respcode + string.Empty).StartsWith("-"))
                    {
                        //-999双接口协议请求,除外
                        if (result.respcode != "-999")
                        {
                            model.extend1 = "3";
                            // 拦截件
                            if (InterceptorCode.Split(',').Contains(result.respcode))
                            {
                                model.extend2 = "2";
                            }
                        }                           
                        else
                        {
                            model.extend1 = "";
                        }
                    }
                    
                    // The wanted flag overrides extend2 on failure too, so a wanted parcel plays
                    // the wanted sound whatever the gateway code was.
                    if (dataUploadQueueEntity.isWantedCode == "1")
                    {
                        model.extend2 = "2";
                    }
                    model.IsSuccess = false;
                }
                else
                {
                    if (dataUploadQueueEntity.isWantedCode == "1")
                    {
                        model.extend2 = "2";
                    }
                    model.IsSuccess = true;
                }

                // A null result gets Code "-999", so DataUpload stores the record locally instead
                // of counting it.
                model.Code = result?.respcode ?? "-999";
                var jsonStr = result?.data?.ToString();
                Return_Common responseData = new Return_Common();
                responseData.respcode = result?.respcode;
                responseData.respMessage = result?.respMessage;
                responseData.data = new Return_Common_Data();
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // An empty or missing data field gives a null data object, so serverTime refresh
                // is skipped through the null-conditional.
                responseData.data = string.IsNullOrEmpty(jsonStr)
                    ? null
                    : serializer.Deserialize<Return_Common_Data>(jsonStr);
                responseData.Json = jsonStr;
                
                model.Response = responseData;
                model.resMessage = result?.respMessage;
                // The waybill number comes from the request that was sent. For collect, that is
                // the rebuilt unloading record.
                model.WaybillNo = ((JObject)((JObject)jsonRecord["body"])["opRecord"])["waybillNo"].ToString();
                model.Request = dataUploadQueueEntity;
                if (model.IsSuccess)
                {
                    // The local clock is refreshed only on success, and only when the response
                    // data had a serverTime.
                    ToolsOpearation.RefreshLoaclTime(responseData?.data?.serverTime);
                }
                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex?.ToString());
                return model;
            }
        }

        /// <summary>
        /// 上车
        /// </summary>
        /// <param name="dataLoadQueueEntity"></param>
        public static ExpWayBillCheckCallBackEntity NewLoading(ExpWayBillCheckQueueEntity dataLoadQueueEntity)
        {
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // The request must already be a JObject. A string request fails the cast, and the
                // empty model that results queues no count.
                JObject jsonRecord = (JObject)dataLoadQueueEntity.Request;

                // expType is written into the request JObject itself, so the same value reaches
                // the count built later from this request.
                if (dataLoadQueueEntity.bIsPackageCode)
                {
                    // expType is written as the text "20" or "10", not as a number.
                    jsonRecord["body"]["opRecord"]["expType"] = "20";
                }
                else
                {
                    jsonRecord["body"]["opRecord"]["expType"] = "10";
                }

                BaseResponse<JObject> result = new HttpFacade().NewGetOn(jsonRecord);

                // Code 180 is treated the same as "000" from here on, including sounds and
                // counting.
                if (result.respcode == "180")
                {
                    result.respcode = "000";
                }

                if (result.respcode == "000")
                {
                    model.IsSuccess = true;
                }
                else
                {
                    model.IsSuccess = false;
                    if (result.respcode == "101")
                    {
                        model.extend1 = "2";
                    }
                    else
                    {
                        // Negative codes set extend1 "3". Within them, -751 takes priority over
                        // the interceptor list when setting extend2.
                        if ((result.respcode + string.Empty).StartsWith("-"))
                        {
                            model.extend1 = "3";
                            // -751即为运单已上车但不匹配
                            if (result.respcode == "-751")
                            {
                                model.extend2 = "1";

                            }
                            // 拦截件
                            else if (InterceptorCode.Split(',').Contains(result.respcode))
                            {
                                model.extend2 = "2";
                            }
                        }
                        // 若是COMFIRM则再操作一次
                        if (result.data?["feedback"]?.ToString() == "COMFIRM")
                        {
                            jsonRecord["body"]["isFirstTransfer"] = "2";
                            new HttpFacade().NewGetOn(jsonRecord);
                        }
                    }
                }

                // After the 180 remap, a successful call reports Code "000" to DataUpload and to
                // the caller.
                model.Code = result?.respcode;
                var jsonStr = result?.data?.ToString();
                Return_Common responseData = new Return_Common();
                responseData.respcode = result?.respcode;
                responseData.respMessage = result.respMessage;
                responseData.data = new Return_Common_Data();
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The data JSON is kept only in its deserialized form here. Json stays unset, so
                // DataUpload's nextOrgCode lookup sees a null returnJson for loading.
                responseData.data = string.IsNullOrEmpty(jsonStr) ? null : serializer.Deserialize<Return_Common_Data>(jsonStr);
                model.Response = responseData;
                model.resMessage = result?.respMessage;
                // The waybill number is read from the request that was sent, not from the gateway
                // response.
                model.WaybillNo = ((JObject)((JObject)jsonRecord["body"])["opRecord"])["waybillNo"].ToString();
                model.Request = dataLoadQueueEntity;
                if (model.IsSuccess)
                {
                    ToolsOpearation.RefreshLoaclTime(responseData?.data?.serverTime);
                }
                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("上车接口调用异常, error = " + ex);
                return model;
            }
        }

        /// <summary>
        /// 上下车
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        public static ExpWayBillCheckCallBackEntity Aboard(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // The request must be a typed ScanForGetOn_Input. The original request is left
                // untouched by the pre-step below.
                ScanForGetOn_Input request = (ScanForGetOn_Input)dataUploadQueueEntity.Request;
                string OK = "";
                Return_Common returnCommon = new Return_Common();
                bool isCarSignNumFlag = true;
                // The first scan with a new container number first sends an in-paiche unloading
                // for the container, using it as the waybill number, and remembers it. The real
                // loading runs only if that call returned "000" or "101". A repeated container
                // number skips straight to the loading.
                if (CarSignNumFlag[OpCodeEnum.Loading] != request.body.opRecord.containerNo)
                {
                    // The deep clone lets the pre-step change waybillNo and opCode without
                    // touching the request that the real loading sends.
                    var newRequest = (ScanForGetOn_Input)DataConvertHelper.DeepClone(request);
                    newRequest.body.opRecord.waybillNo = request.body.opRecord.containerNo;
                    newRequest.body.opRecord.opCode = (int)OpCodeEnum.UnLoadingInPaiche;
                    // 备份
                    CarSignNumFlag[OpCodeEnum.Loading] = request.body.opRecord.containerNo;
                    // extend1 "1" marks that the pre-step ran. A later failure code replaces it
                    // with "2" or "3".
                    model.extend1 = "1";
                    isCarSignNumFlag = false;
                    if (dataUploadQueueEntity.bIsPackageCode)
                    {
                        // 窗体上车操作多了一个参数：操作条码类型（1：运单号；2：集包/航班号）      
                        OK = myHttpTransport.GetOn(newRequest, ref returnCommon, true, 1);
                    }
                    else
                    {
                        OK = myHttpTransport.GetOn(newRequest, ref returnCommon, false, 1);
                    }
                }

                // 当首次上车失败时启动第二次上车才合理
                if (isCarSignNumFlag || returnCommon.respcode == "000" || returnCommon.respcode == "101")
                {
                    if (dataUploadQueueEntity.bIsPackageCode)
                    {
                        // 窗体上车操作多了一个参数：操作条码类型（1：运单号；2：集包/航班号）      
                        OK = myHttpTransport.GetOn(request, ref returnCommon, true, 1);
                    }
                    else
                    {
                        OK = myHttpTransport.GetOn(request, ref returnCommon, false, 1);
                    }
                }

                // If the pre-step failed and the loading was skipped, the pre-step's code is what
                // gets reported.
                model.Code = returnCommon.respcode;

                if (returnCommon.respcode == "000")
                {
                    model.IsSuccess = true;
                }
                else
                {
                    model.IsSuccess = false;
                    if (returnCommon.respcode == "101")
                    {
                        model.extend1 = "2";
                    }
                    else
                    {
                        if ((returnCommon.respcode + string.Empty).StartsWith("-"))
                        {
                            model.extend1 = "3";
                            // -751即为运单已上车但不匹配
                            if (returnCommon.respcode == "-751")
                            {
                                model.extend2 = "1";

                            }
                            // 拦截件
                            else if (InterceptorCode.Split(',').Contains(returnCommon.respcode))
                            {
                                model.extend2 = "2";
                            }
                        }
                        // 若是COMFIRM则再操作一次
                        if (returnCommon.data.feedback == "COMFIRM")
                        {
                            Return_Common returnCommonReOp = new Return_Common();
                            myHttpTransport.GetOn(request, ref returnCommonReOp, true, 2);
                        }
                    }
                }

                model.OK = OK;
                model.Request = dataUploadQueueEntity;
                model.Response = returnCommon;

                if (model.IsSuccess)
                {
                    // The clock is refreshed from the final loading response, not from the
                    // pre-step response.
                    ToolsOpearation.RefreshLoaclTime(returnCommon.data.serverTime);
                }
                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("上车接口调用异常, error = " + ex);
                return model;
            }
        }

        /// <summary>
        /// 揽收
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        public static ExpWayBillCheckCallBackEntity Collect(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // The request must be a typed ScanForAcceptPacket_Input.
                ScanForAcceptPacket_Input request = (ScanForAcceptPacket_Input)dataUploadQueueEntity.Request;
                Return_Common returnCommon = new Return_Common();
                // Uses the collect-only endpoint. The reply fills returnCommon through the ref
                // parameter.
                string OK = myHttpTransport.AcceptPacketOnly(request, ref returnCommon);

                // Unlike NewLoading and Aboard, collect uses neither the interceptor list nor the
                // -751 check, so extend2 is never set here.
                model.Code = returnCommon.respcode;

                if (returnCommon.respcode == "000")
                {
                    model.IsSuccess = true;
                }
                else
                {
                    model.IsSuccess = false;
                    if (returnCommon.respcode == "101")
                    {
                        model.extend1 = "2";
                    }

                    else if ((returnCommon.respcode + string.Empty).StartsWith("-"))
                    {
                        model.extend1 = "3";
                    }
                }

                model.OK = OK;
                model.Request = dataUploadQueueEntity;
                model.Response = returnCommon;

                if (model.IsSuccess)
                {
                    ToolsOpearation.RefreshLoaclTime(returnCommon.data.serverTime);
                }
                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽收接口调用异常, error = " + ex);
                return model;
            }
        }

        /// <summary>
        /// 收件服务揽收接口调用
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        /// <returns></returns>
        public static ExpWayBillCheckCallBackEntity CollectNew(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // The request is sent as JSON text, so either a string or a JObject request works.
                string requestJson = dataUploadQueueEntity.Request.ToString();
                Return_Common returnCommon = new Return_Common();
                // Collect for waybills that are not R02T or R02Z. It is the endpoint DataUpload
                // chooses outside cross-belt mode.
                string OK = myHttpTransport.AcceptPacketOnlyNew(requestJson, ref returnCommon);

                model.Code = returnCommon.respcode;

                if (returnCommon.respcode == "000")
                {
                    model.IsSuccess = true;
                }
                else
                {
                    model.IsSuccess = false;
                    if (returnCommon.respcode == "101")
                    {
                        model.extend1 = "2";
                    }

                    else if ((returnCommon.respcode + string.Empty).StartsWith("-"))
                    {
                        model.extend1 = "3";
                    }
                }

                model.OK = OK;
                model.Request = dataUploadQueueEntity;
                model.Response = returnCommon;

                if (model.IsSuccess)
                {
                    ToolsOpearation.RefreshLoaclTime(returnCommon.data.serverTime);
                }
                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽收接口调用异常, error = " + ex);
                return model;
            }
        }

        /// <summary>
        /// 揽发合一接口调用
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        /// <returns></returns>
        public static ExpWayBillCheckCallBackEntity CollectAndAbord(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            var model = new ExpWayBillCheckCallBackEntity();
            try
            {
                // The request must already be a BaseRequest<TakingTruckUploadRequest>; a JSON
                // string here fails the cast and returns an empty model.
                BaseRequest<TakingTruckUploadRequest> request = (BaseRequest<TakingTruckUploadRequest>)dataUploadQueueEntity.Request;
                // The typed response exposes respcode and data.serverTime directly, without any
                // JSON parsing.
                BaseResponse<TakingTruckUploadResponse> response = new HttpFacade().TakingTruckUpload(request);

                model.Code = response.respcode;

                if (response.respcode == "000")
                {
                    model.IsSuccess = true;
                    // Only this method and CrossBeltDataUpload set OK to the literal "OK". The
                    // other methods use the transport's returned text.
                    model.OK = "OK";
                }
                else
                {
                    model.IsSuccess = false;
                    if (response.respcode == "101")
                    {
                        model.extend1 = "2";
                    }

                    else if ((response.respcode + string.Empty).StartsWith("-"))
                    {
                        model.extend1 = "3";
                    }
                }

                model.Request = dataUploadQueueEntity;
                model.Response = response;

                if (model.IsSuccess)
                {
                    // serverTime is numeric here and converted to text for the refresh.
                    ToolsOpearation.RefreshLoaclTime(response.data.serverTime.ToString());
                }
                return model;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("揽发合一接口调用异常, error = " + ex.Message);
                return model;
            }
        }

        /// <summary>
        /// 跨带上传 -- 使用云上传
        /// </summary>
        /// <param name="dataUploadQueueEntity"></param>
        /// <returns></returns>
        public static ExpWayBillCheckCallBackEntity CrossBeltDataUpload(ExpWayBillCheckQueueEntity dataUploadQueueEntity)
        {
            var result = new ExpWayBillCheckCallBackEntity();
            try
            {
                // Cross-belt loading and unloading go through the same CloudPress endpoint as
                // press records.
                JObject request = (JObject) dataUploadQueueEntity.Request;
                // Sends the request through the same endpoint as the CloudPress case in
                // DataUpload, but here the response is also converted into a Return_Common.
                BaseResponseNew<JObject> response = new HttpFacade().CloudPress(request);

                // The response's code field plays the role of respcode in the other methods.
                result.Code = response?.code;

                if (response?.code == "000")
                {
                    result.IsSuccess = true;
                    result.OK = "OK";
                }
                else
                {
                    result.IsSuccess = false;
                    if (response.code == "101")
                    {
                        result.extend1 = "2";
                    }
                    else if ((response.code + string.Empty).StartsWith("-"))
                    {
                        result.extend1 = "3";
                    }
                }

                result.Request = dataUploadQueueEntity;
                // A missing response data field becomes "", which JavaScriptSerializer turns into
                // a null data object.
                var jsonStr = response?.data?.ToString() ?? "";
                Return_Common responseData = new Return_Common();
                responseData.respcode = response?.code;
                // Stored as a Return_Common, the same shape as the other upload methods produce,
                // so callers can read Response the same way.
                responseData.respMessage = response.msg;
                responseData.data = new Return_Common_Data();
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                responseData.data = serializer.Deserialize<Return_Common_Data>(jsonStr);
                result.Response = responseData;

                if (result.IsSuccess)
                {
                    JObject dataJson = response?.data;
                    // The local clock is refreshed only when the response JSON actually carries a
                    // serverTime property.
                    if (dataJson != null && dataJson.Property("serverTime") != null)
                        ToolsOpearation.RefreshLoaclTime(dataJson.Value<string>("serverTime"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("CrossBeltDataUpload error:" + ex.ToString());
            }
            // After an exception, the partly filled result is still returned, so the caller may
            // get a model with a Code but no Response.
            return result;
        }

        #endregion  
    }
}
