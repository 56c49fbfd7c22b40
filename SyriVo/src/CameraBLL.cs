/*
 * Wraps a native barcode-reading SDK behind one shared CameraBLL object. The private constructor
 * runs once, for the static Instance. It creates the configuration objects, wraps each private
 * handler in a delegate field and registers every one of those delegates with the native library,
 * so no caller can start the system before registration is done. Callers then start or stop the
 * read-code system, push barcode rules, configuration, belt speed or car number, and query camera
 * names or the SDK version through direct DLLCall methods. Results arrive asynchronously: the
 * native side calls a registered handler with a pointer, and the handler copies the native struct
 * and buffers into managed models and raises the matching public event. Every handler catches its
 * own exceptions, and several reuse shared ImageModel objects from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using SyriVo.Configs;

namespace SyriVo
{
    /// <summary>
    /// 相机读码接口类
    /// </summary>
    public class CameraBLL
    {
        /// <summary>
        /// 已经注册过相机库的单例对象
        /// 如果不确定是否注册过，就直接使用此静态对象，可以避免重复注册
        /// </summary>
        public static readonly CameraBLL Instance = new CameraBLL();

        /// <summary>
        /// 所有相机识别结果回调
        /// </summary>
        /// <param name="dataList"></param>
        public delegate void AllCameraRecognizeDataCallBackHandler(List<RecognitionRateData> dataList);
        /// <summary>
        /// 所有相机识别结果回调
        /// </summary>
        public event AllCameraRecognizeDataCallBackHandler AllCameraRecognizeDataCallBack;


        /// <summary>
        /// 初始化相机
        /// </summary>
        /// <param name="for_crazy_scan">true:六面扫描,此参数只能传入false,或者不传使用默认参数false  false:crazy六面扫描,应该传入true</param>
        /// <returns></returns>
        public bool InitCamera(bool for_crazy_scan = false)
        {
            // The flag only chooses which native start routine runs. Both branches treat a
            // positive native return as success, so zero or a negative value gives false.
            if (for_crazy_scan)
            {
                // true starts the quick-scan read system, whose package results reach
                // GetPackageInfo and GetPackageInfoWithAllImages through the quick-scan
                // registrations made in the constructor.
                return DLLCall.BarcodeSdk_StartReadCodeSystemForQuickScan() > 0;
            }
            else
            {
                // false, the default, starts the normal read system.
                return DLLCall.BarcodeSdk_StartReadCodeSystem() > 0;
            }
        }
        /// <summary>
        /// 关闭相机,关闭读码系统
        /// </summary>
        public void CloseCamera()
        {
            // Only the native stop routine is called. The callbacks registered in the constructor
            // stay registered, so a later InitCamera on the same Instance needs no
            // re-registration.
            DLLCall.BarcodeSdk_StopReadCodeSystem();
        }


        #region 遗弃的属性、方法、事件
        /// <summary>
        /// 读码系统状态
        /// </summary>
        /// <param name="state">状态</param>
        public delegate void GetAllCameraStateEventHandler(bool state);
        /// <summary>
        /// 兼容之前的相机库,读码系统状态回调请使用ReadCodeSystemStateEvent事件
        /// </summary>
        [Obsolete("兼容之前的相机库,当前库中并未使用,读码系统状态回调请使用ReadCodeSystemStateEvent事件")]
        public event GetAllCameraStateEventHandler GetAllCameraStateEvent;
        /// <summary>
        /// 更新单相机状态
        /// </summary>
        /// <param name="cameraName">相机名称</param>
        /// <param name="state">状态</param>
        public delegate void UpdateCameraStateHandler(string cameraName, bool state);
        /// <summary>
        /// 更新单相机状态
        /// </summary>
        public event UpdateCameraStateHandler UpdateCamera;

        /// <summary>
        /// 更新单相机状态(不推荐使用) 
        /// </summary>
        /// <param name="cameraName"></param>
        /// <param name="state"></param>
        public delegate void LimitUpdateCameraStateHandler(string cameraName, bool state);
        /// <summary>
        /// 更新单相机状态(不推荐使用) 
        /// </summary>
        [Obsolete("兼容之前的相机库,当前库中并未使用")]
        public event LimitUpdateCameraStateHandler LimitUpdateCamera;

        /// <summary>
        /// 兼容之前的相机库,当前库中并未使用
        /// </summary>
        [Obsolete("兼容之前的相机库,当前库中并未使用")]
        public event Action<string, bool, string> CameraStateMsgEvent;

        /// <summary>
        /// 全景图回调 
        /// </summary>
        /// <param name="FulleViewImage"></param>
        /// <param name="ts"></param>
        public delegate void GetFullViewImgHandler(ImageModel FulleViewImage, DateTime ts);
        /// <summary>
        /// 全景图回调 
        /// </summary>
        [Obsolete("后续全景图像会和包裹条码结果一起提供,不再单独提供,注册此事件并不会接收到全景图像")]
        public event GetFullViewImgHandler GetFullViewImg;
        /// <summary>
        /// 兼容之前版本相机库保留事件
        /// </summary>
        [Description("兼容之前版本相机库保留事件")]
        public event Action<int, double> GetLineCamVelHandler;

        /// <summary>
        /// 兼容之前的相机库,当前库中并未使用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="img"></param>
        /// <param name="time"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public delegate void GetAllBarCodeEventHandler(string value
                                                        , byte[] img
                                                        , DateTime time
                                                        , int width
                                                        , int height);
        /// <summary>
        /// 兼容之前的相机库,当前库中并未使用,接收相机读码结果请注册GetReadCoderResult事件
        /// </summary>
        [Obsolete("兼容之前的相机库,当前库中并未使用,接收相机读码结果请注册GetReadCoderResult事件")]
        public event GetAllBarCodeEventHandler GetAllBarCodeEvent;



        /// <summary>
        /// 兼容之前版本相机库保留接口
        /// </summary>
        /// <param name="type"></param>
        /// <param name="val"></param>
        [Description("兼容之前版本相机库保留接口")]
        public void LineCam_SetData(int type, double val)
        {
        }
        /// <summary>
        /// 兼容之前版本相机库保留接口,请使用InitCamera(bool for_crazy_scan = false),六面扫码请传入false
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        [Description("兼容之前版本相机库保留接口,请使用InitCamera(bool for_crazy_scan = false),六面扫码请传入false")]
        public bool InitCamera(ImageCallBackConfig config)
        {
            // The config argument is not read. This overload always starts the normal read system
            // and reports success when the native return is positive.
            return DLLCall.BarcodeSdk_StartReadCodeSystem() > 0;
        }
        /// <summary>
        /// 兼容之前的相机库,当前库中并未使用,初始化读码系统请使用InitCamera(bool for_crazy_scan = false),并传入参数,正常六面扫码请传入false
        /// </summary>
        [Obsolete("当前相机库不使用,初始化读码系统请使用InitCamera(bool for_crazy_scan = false),并传入参数,正常六面扫码请传入false")]
        public void InitCamera()
        {
            // Same native start as the normal path of InitCamera(bool), but the native return
            // value is discarded, so the caller gets no success indication.
            DLLCall.BarcodeSdk_StartReadCodeSystem();
        }

        /// <summary>
        /// 仅仅为了兼容添加的空实现
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        [Obsolete("仅仅为了兼容添加的空实现")]
        public void StartGrabber() { }
        /// <summary>
        /// 仅仅为了兼容添加的空实现
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        [Obsolete("仅仅为了兼容添加的空实现")]
        public void StopGrabber() { }

        /// <summary>
        /// 仅仅为了兼容添加的空实现
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        [Obsolete("仅仅为了兼容添加的空实现")]
        public void InitFullView() { }

        /// <summary>
        /// 仅仅为了兼容添加的空实现
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        [Obsolete("仅仅为了兼容添加的空实现")]
        public void CloseFullView() { }
        /// <summary>
        /// 仅仅为了兼容添加的空实现
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        [Obsolete("仅仅为了兼容添加的空实现")]
        public void ReconnectCam() { }
        /// <summary>
        /// 兼容之前版本相机库保留事件
        /// </summary>
        /// <param name="cameraNum"></param>
        public delegate void FindCameraNumHandler(int cameraNum);
        /// <summary>
        /// 兼容之前版本相机库保留事件
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        public event FindCameraNumHandler FindCameraNum;
        /// <summary>
        /// 兼容之前版本相机库保留事件
        /// </summary>
        /// <param name="result"></param>
        public delegate void OneFrameResultHandler(List<string> result);
        /// <summary>
        /// 兼容之前版本相机库保留事件
        /// </summary>
        [Description("兼容之前版本相机库保留接口")]
        public event OneFrameResultHandler OneFrameResult;
        #endregion


        /// <summary>
        /// Private, so the only instance is the static Instance and the registration sequence below
        /// runs exactly once per process. Delegates are created first and stored in fields, then
        /// handed to the native library. Because each registration takes IntPtr.Zero as user data,
        /// the handlers never read their userdata argument.
        /// </summary>
        private CameraBLL()
        {
            // Each configuration object is created and not kept. Only whatever its constructor
            // does remains after this line.
            new QUALETRAConfig();
            new FtpConfig();
            new SDKConfig();
            new VolumeConfigFile();
            new SdkBarcodeConfig();
            new AlgorithmConfig();
            new SdkSaveImageConfig();

            // Wrapping each private method in a delegate stored in a field keeps that delegate
            // reachable for the instance's lifetime. A delegate passed only as a temporary could
            // be garbage-collected while native code still holds its function pointer.
            datalosingcallback = GetDataLosingEvent;
            codeCallBack = new ReadCodeCallBack(GetPackageInfo);
            stateCallBack = new StateCallBack(GetCameraState);
            detailCallBack = new PackageRecognizeCallBack(GetDetail);
            fullImagecallback = new PanoramaImageHandler(GetFullImage);
            fullstate = new SingleStateCallback(GetFullState);
            teh = new TriggerEventHandler(GetTriggerSig);
            systemstate = new ReadCodeSystemStateDelegate(GetReadCodeSystemState);
            allcinfoCallback = new AllCameraInfoHandler(GetAllCameraInfo);
            volumeStateCallback = new SingleStateCallback(GetVolumeState);
            weightDeviceStateCallback = new SingleStateCallback(GetWeightDeviceState);
            ftpStateCallback = new SingleStateCallback(GetFtpState);
            triggerWithTimeCallback = new TriggerWithTriggerTimeEventHandler(GetTriggerWithTriggerTime);
            // new methods
            codeWithAllImageCallBack = new ReadCodeCallBackWithAllImages(GetPackageInfoWithAllImages);
            delayImageCallback = new GetReadCodeSystemDelayImageCallback(GetDelayImage);

            // for package unit
            packunitcallback = new SyriVo.PackUnitResultCallback(GetPackageUnitInfo);

            notfoundcameracallback = ReceiveNotFoundCameraNames;

            saveimagefullpathcallback = ReceiveSaveImagePath;

            // Registration order follows this list. Each native register call receives the
            // delegate field and a zero user-data pointer.
            DLLCall.BarcodeSdk_RegisterDataLosingCallback(datalosingcallback, IntPtr.Zero);
            // The same codeCallBack is registered for both quick-scan and normal package results,
            // so GetPackageInfo handles packages from either start mode.
            DLLCall.BarcodeSdk_RegisterQuickScanEventPackageResultCallback(codeCallBack, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterPackageResultCallback(codeCallBack, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterCameraStateCallback(stateCallBack, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterCameraReadRateDetailCallback(detailCallBack, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterPanoramaStateCallback(fullstate, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterPanoramaImageCallback(fullImagecallback, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterTriggerEventCallback(teh, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterReadCodeSystemStateCallback(systemstate, IntPtr.Zero);
            DLLCall.BarcodeSdk_ReigsterAllCameraInfoCallback(allcinfoCallback, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterVolumeCameraStateCallback(volumeStateCallback, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterWeightDeviceStateCallback(weightDeviceStateCallback, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterFtpStateCallback(ftpStateCallback, IntPtr.Zero);
            DLLCall.BarcodeSdk_RegisterTriggerEventWithTriggerTimeCallback(triggerWithTimeCallback, IntPtr.Zero);
            // new methods
            DLLCall.BarcodeSdk_RegisterReadCoderDelayImageCallback(delayImageCallback, IntPtr.Zero);
            // codeWithAllImageCallBack is registered here for all-image results and again on the
            // next registration for quick-scan results, so GetPackageInfoWithAllImages serves both
            // modes.
            DLLCall.BarcodeSdk_RegisterPackageResultWithAllImagesCallback(codeWithAllImageCallBack, IntPtr.Zero);

            // 疯狂模式下使用的回调需要使用新的回调方法
            DLLCall.BarcodeSdk_RegisterQuickScanEventPackageResultNewMethodCallback(codeWithAllImageCallBack, IntPtr.Zero);

            // for package unit
            DLLCall.BarcodeSdk_RegisterForPackUnitPackageResultCallback(packunitcallback, IntPtr.Zero);

            // 注册有相机未找到的回调
            DLLCall.BarcodeSdk_RegisterSomeCameraNotFoundCallback(notfoundcameracallback, IntPtr.Zero);

            // Last registration: native save-image paths are routed to ReceiveSaveImagePath and
            // then out through ReceivePathToUploadEvent.
            DLLCall.BarcodeSdk_RegisterSaveImageFullPathCallback(saveimagefullpathcallback, IntPtr.Zero);
        }
        /// <summary>
        /// Delegate fields that keep the registered callbacks alive. Each one is assigned once in
        /// the constructor and never reassigned, so the native side always calls the same managed
        /// objects.
        /// </summary>
        PackUnitResultCallback packunitcallback;
        ReadCodeCallBack codeCallBack;

        StateCallBack stateCallBack;
        PackageRecognizeCallBack detailCallBack;

        SingleStateCallback fullstate;
        PanoramaImageHandler fullImagecallback;

        TriggerEventHandler teh;
        ReadCodeSystemStateDelegate systemstate;
        AllCameraInfoHandler allcinfoCallback;
        SingleStateCallback volumeStateCallback;
        SingleStateCallback weightDeviceStateCallback;
        SingleStateCallback ftpStateCallback;
        TriggerWithTriggerTimeEventHandler triggerWithTimeCallback;

        ReadCodeCallBackWithAllImages codeWithAllImageCallBack;
        GetReadCodeSystemDelayImageCallback delayImageCallback;

        DataLosingCallback datalosingcallback;

        NotFoundCameraEventHandler notfoundcameracallback;

        SaveImageFullPathEventHandler saveimagefullpathcallback;

        private BarcodeAnalizer barcodeAnalizer = new BarcodeAnalizer();

        /// <summary>
        /// 更新线扫相机皮带速度
        /// </summary>
        /// <param name="velocity">皮带速度</param>
        /// <returns></returns>
        [Description("更新线扫相机皮带速度")]
        public bool UpdateVelocity(ushort velocity)
        {
            // Returns false only when the native call throws. The native call returns nothing, so
            // a true result means only that it was made without an exception.
            try
            {
                // The velocity is passed straight through with a fixed second argument of 0.
                DLLCall.BarcodeSdk_UpdateDNSpeed(velocity, 0);
                return true;
            }
            catch { return false; }
        }



        #region 获取版本信息、设置小车id、设置条码规则
        /// <summary>
        /// 获取条码识别SDK的版本
        /// </summary>
        /// <returns>SDK的版本号</returns>
        public string ResolveBarcodeSdkVersion()
        {
            // Any exception, including one from a version buffer that holds no NUL byte, makes
            // this method return null.
            try
            {
                BarcodeSdk_Version version = new BarcodeSdk_Version();
                DLLCall.BarcodeSdk_ResolveSdkVersion(ref version);
                // The native call fills a fixed-size byte buffer. It is decoded as ASCII, and the
                // text is cut at the first NUL: a buffer starting with bytes for "1.2.3" followed
                // by zeros yields "1.2.3". With no NUL, IndexOf returns -1, Substring throws, and
                // the catch returns null.
                string sdkversion = Encoding.ASCII.GetString(version.version);
                return sdkversion.Substring(0, sdkversion.IndexOf('\0'));
            }
            catch { return null; }
        }



        /// <summary>
        /// 设置小车编号
        /// </summary>
        /// <param name="id"></param>
        public void SetCarNumber(uint id)
        {
            // Exceptions from the native call are swallowed, so the caller cannot tell whether the
            // id was applied.
            try { DLLCall.BarcodeSdk_SetTriggerId(id); }
            catch { }
        }


        /// <summary>
        /// 设置条码规则
        /// </summary>
        /// <param name="rules">条码规则</param>
        public void SetBarcodeRule(BarcodeSdkCodeRulesCSharp rules)
        {
            // A null object, a null list or an empty list returns before anything is sent, so the
            // native rule set stays as it was.
            if (rules == null || rules.Rules == null || rules.Rules.Count <= 0)
            {
                return;
            }
            BarcodeSdkCodeRulesCpp p = new BarcodeSdkCodeRulesCpp();

            p.RuleCount = 0;
            // Only the first 10 rules are kept. The caller's rules.Rules is replaced by the
            // truncated list, so the argument object itself is changed.
            if (rules.Rules.Count > 10)
            {
                rules.Rules = rules.Rules.Take(10).ToList();
            }
            // All 10 slots are created and each gets a 512-byte buffer, so the struct passed to
            // native code always has full-size arrays, including the slots that stay unused.
            p.Rules = new BarcodeSdkRegexModelCpp[10];
            for (int i = 0; i < p.Rules.Length; i++)
            {
                p.Rules[i].RegexExpression = new byte[512];
            }
            // RuleCount counts only accepted rules and fills slots from 0 without gaps. Example:
            // 12 incoming rules are first cut to 10; if rule 3 encodes to 600 bytes it is skipped,
            // so RuleCount ends at 9, slots 0..8 hold rules 1,2,4..10, and slot 9 keeps its empty
            // buffer.
            for (int i = 0; i < rules.Rules.Count; ++i)
            {
                byte[] array = Encoding.ASCII.GetBytes(rules.Rules[i].RegexString);
                // A pattern longer than the 512-byte buffer is dropped silently rather than
                // truncated.
                if (array.Length > 512)
                {
                    continue;
                }
                BarcodeSdkRegexModelCpp model = new BarcodeSdkRegexModelCpp();
                // The boolean is sent to native code as the integer 1 or 0.
                model.WhiteList = rules.Rules[i].IsWhiteList ? 1 : 0;
                model.CodeType = rules.Rules[i].CodeType;
                model.RegexExpression = new byte[512];
                Buffer.BlockCopy(array, 0, model.RegexExpression, 0, array.Length);
                p.Rules[(p.RuleCount)++] = model;
            }
            // The struct is passed by reference, and RuleCount tells the native side how many
            // leading slots are meaningful.
            DLLCall.Barcode_SetBarcodeRules(ref p);
        }

        /// <summary>
        /// 设置条码配置
        /// </summary>
        /// <param name="config">相机配置</param>
        public void SetBarcodeConfiguration(BarcodeSdkConfigCSharp config)
        {
            // No try block here, so a null config or a failing native call throws to the caller.
            BarcodeSdkConfigCpp p = new BarcodeSdkConfigCpp();
            // Fixed sizes of 256, 1024 and 1024 bytes. Each string field below is copied in only
            // when it fits, and anything else leaves its buffer zero-filled.
            p.FilterCameraList = new byte[256];
            p.LineCameraVelocityDelayTable = new byte[1024];
            p.AllCameraNames = new byte[1024];
            p.ICamWaitTime = config.ICamWaitTime;
            p.ICamMaxFrames = config.ICamMaxFrames;
            p.ICamFrameRate = config.ICamFrameRate;
            p.PanoramaTriggerMode = config.PanoramaTriggerMode;
            p.PanoramaReceiveTime = config.PanoramaReceiveTime;
            p.MisJudgeTime = config.MisJudgeTime;
            p.WaitBarcodeTime = config.WaitBarcodeTime;
            // Booleans in the managed config become 1 or 0 in the native struct.
            p.UseMRFileter = config.UseMrFileter ? 1 : 0;
            p.SDSMaxWaitBarcodeTime = config.SDSMaxWaitBarcodeTime;
            p.UseCarNumberBinding = config.UseCarNumberBinding ? 1 : 0;
            p.CarNumberTimeOffset = config.CarNumberTimeOffset;
            p.DefaultCarNumber = config.DefaultCarNumber;
            // The native CompareTime field takes its value from
            // CompareWithLastPackageTimeInterval.
            p.CompareTime = config.CompareWithLastPackageTimeInterval;

            // A blank or whitespace-only name list is not copied, and neither is one whose ASCII
            // bytes exceed 1024. In both cases native code receives a zero-filled buffer.
            if (!string.IsNullOrWhiteSpace(config.AllCameraNames))
            {
                byte[] array = Encoding.ASCII.GetBytes(config.AllCameraNames);
                if (array.Length <= 1024)
                {
                    Buffer.BlockCopy(array, 0, p.AllCameraNames, 0, array.Length);
                }
            }
            // Same rule as above with a 256-byte limit: a 300-byte filter list is ignored entirely
            // rather than cut.
            if (!string.IsNullOrWhiteSpace(config.FilterCameraList))
            {
                byte[] array = Encoding.ASCII.GetBytes(config.FilterCameraList);
                if (array.Length <= 256)
                {
                    Buffer.BlockCopy(array, 0, p.FilterCameraList, 0, array.Length);
                }
            }
            if (!string.IsNullOrWhiteSpace(config.LineCameraVelocityDelayTable))
            {
                byte[] array = Encoding.ASCII.GetBytes(config.LineCameraVelocityDelayTable);
                if (array.Length <= 1024)
                {
                    Buffer.BlockCopy(array, 0, p.LineCameraVelocityDelayTable, 0, array.Length);
                }
            }
            // Native code receives the filled struct by reference. Nothing is returned to the
            // caller.
            DLLCall.Barcode_SetBarcodeConfig(ref p);
        }

        #endregion

        #region 事件注册

        private void ReceiveSaveImagePath(IntPtr pathPtr, int len, IntPtr userdata)
        {
            // This copies exactly len bytes. A negative len throws here, and the exception is
            // swallowed so it does not go back into the native caller.
            try
            {
                byte[] buf = new byte[len];
                Marshal.Copy(pathPtr, buf, 0, len);

                // The whole len-byte buffer is decoded as ASCII with no NUL trimming, unlike
                // ReceiveNotFoundCameraNames, so any trailing NULs reach subscribers.
                if (ReceivePathToUploadEvent != null)
                {
                    ReceivePathToUploadEvent(Encoding.ASCII.GetString(buf));
                }
            }
            catch { }
        }

        /// <summary>
        /// timesince is milliseconds counted from 1970-01-01.
        /// </summary>
        private void GetTriggerWithTriggerTime(ulong timesince, IntPtr userdata)
        {
            try
            {
                // The conversion is skipped entirely when nobody subscribes.
                if (GetTriggerWithTriggerTimeEvent != null)
                {
                    // The time is built as an unspecified-kind DateTime and then shifted by the
                    // Hours component of the local UTC offset taken at the current moment, not at
                    // the trigger time. Example: timesince 3,600,000 gives 1970-01-01 01:00, and
                    // with a +8 hour offset subscribers receive 09:00.
                    DateTime startDate = new DateTime(1970, 1, 1);
                    startDate = startDate.AddMilliseconds(timesince);
                    GetTriggerWithTriggerTimeEvent(startDate.AddHours(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours));
                }
            }
            catch { }
        }

        #region 事件相关
        /// <summary>
        /// Raised by GetTriggerWithTriggerTime with the converted trigger time.
        /// </summary>
        public event Action<System.DateTime> GetTriggerWithTriggerTimeEvent;
        /// <summary>
        /// Raised by GetFtpState, GetWeightDeviceState and GetVolumeState respectively, each
        /// passing the native boolean state unchanged.
        /// </summary>
        public event Action<bool> GetFtpStateEvent;
        public event Action<bool> GetWeightDeviceStateEvent;
        public event Action<bool> GetVolumeCameraStateEvent;

        /// <summary>
        /// Raised by GetAllCameraInfo with a managed copy of the native camera-info struct.
        /// </summary>
        public event Action<AllCameraInfomation> GetAllCameraInfoEvent;

        /// <summary>
        /// Raised by GetFullState with the panorama state.
        /// </summary>
        public event Action<bool> GetFullStateEvent;

        /// <summary>
        /// Raised by GetTriggerSig. It carries no data, only the fact that a trigger occurred.
        /// </summary>
        public event Action GetTriggerEvent;

        /// <summary>
        /// Raised by GetReadCodeSystemState with the overall read-code system state.
        /// </summary>
        public event Action<bool> ReadCodeSystemStateEvent;

        #endregion

        private void GetFtpState(bool state, IntPtr userdata)
        {
            try
            {
                // A subscriber exception is caught here so it does not travel back into the native
                // caller.
                GetFtpStateEvent?.Invoke(state);
            }
            catch
            {
            }
        }

        private void GetWeightDeviceState(bool state, IntPtr userdata)
        {
            try
            {
                GetWeightDeviceStateEvent?.Invoke(state);
            }
            catch
            {
            }
        }

        private void GetVolumeState(bool state, IntPtr userdata)
        {
            try
            {
                GetVolumeCameraStateEvent?.Invoke(state);
            }
            catch
            {
            }
        }

        private void GetAllCameraInfo(IntPtr allcameraInfoPtr, IntPtr userdata)
        {
            try
            {
                // PtrToStructure copies the native data into a new managed struct before the event
                // is raised, so subscribers do not read native memory directly.
                AllCameraInfomation s = (AllCameraInfomation)Marshal.PtrToStructure(allcameraInfoPtr, typeof(AllCameraInfomation));

                GetAllCameraInfoEvent?.Invoke(s);
            }
            catch
            {
            }
        }

        private void GetFullImage(IntPtr imgPtr, long timesince, IntPtr userdata)
        {
            try
            {
                // The header is copied first. The pixel data is then copied from the pointer
                // inside it into a new array on every call, so each event gets its own buffer.
                GWLGS_IMAGE_INFO t = (GWLGS_IMAGE_INFO)Marshal.PtrToStructure(imgPtr, typeof(GWLGS_IMAGE_INFO));
                var img = new ImageModel();
                // The panorama image always carries the fixed camera name "FULL" rather than a
                // name read from native data.
                img.CameraName = "FULL";
                img.Width = t.width;
                img.Height = t.height;
                img.ImageData = new byte[t.DataLen];
                // DataLen is cast to int for Marshal.Copy. The same 1970-based conversion as
                // GetTriggerWithTriggerTime builds the timestamp below.
                Marshal.Copy(t.ImageData, img.ImageData, 0, (int)t.DataLen);
                img.Type = (ImageType)t.imageType;
                DateTime ts;
                DateTime startDate = new DateTime(1970, 1, 1);
                startDate = startDate.AddMilliseconds(timesince);
                ts = startDate.AddHours(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours);
                // The image is raised through the GetFullViewImg event declared in the
                // compatibility region.
                GetFullViewImg?.Invoke(img, ts);
            }
            catch
            {
            }
        }

        private void GetDetail(IntPtr data, IntPtr userdata)
        {
            try
            {
                // A new list is built on every call, one entry per camera up to CameraNum.
                PACKAGE_READ_DETAIL t = (PACKAGE_READ_DETAIL)Marshal.PtrToStructure(data, typeof(PACKAGE_READ_DETAIL));
                List<RecognitionRateData> rateDataList = new List<RecognitionRateData>();
                for (uint i = 0; i < t.CameraNum; i++)
                {
                    RecognitionRateData r = new RecognitionRateData();
                    // Only the first nameLen bytes of the fixed name buffer are decoded, so
                    // padding is excluded.
                    r.CameraName = Encoding.ASCII.GetString(t.allInfo[i].Camera_Name, 0, (int)t.allInfo[i].nameLen);
                    // Read_State 1 maps to GR and 0 to NR. Both -1 and any other value map to NB.
                    switch (t.allInfo[i].Read_State)
                    {
                        case 1:
                            r.Result = ReadCodeResult.GR;
                            break;
                        case 0:
                            r.Result = ReadCodeResult.NR;
                            break;
                        case -1://没有这个相机
                            r.Result = ReadCodeResult.NB;
                            break;
                        default:
                            r.Result = ReadCodeResult.NB;
                            break;
                    }
                    rateDataList.Add(r);
                }
                AllCameraRecognizeDataCallBack?.Invoke(rateDataList);
            }
            catch { }
        }

        /// <summary>
        /// Shared, reused result buffers. The same list and ImageModel objects are handed to
        /// subscribers on every call and refilled by the next callback, so a subscriber that keeps
        /// them past its handler sees them change. SelectedImageCallback is shared by
        /// GetPackageInfoWithAllImages and GetPackageUnitInfo.
        /// </summary>
        private List<ImageModel> BarcodeImageCallbackList = new List<ImageModel>();
        private ImageModel PanoromaImageCallback = new ImageModel();
        private ImageModel PanoromaImageCallbackForNew = new ImageModel();
        private ImageModel SelectedImageCallback = new ImageModel();
        private void GetPackageInfo(IntPtr data, IntPtr userdata)
        {
            try
            {
                // Builds a GW_ReadCodeModel from the native package struct and raises
                // GetReadCoderResult. The barcode arrays are new each call, while images go into
                // the shared buffers above.
                GWLGS_PACKAGE_INFO t = (GWLGS_PACKAGE_INFO)Marshal.PtrToStructure(data, typeof(GWLGS_PACKAGE_INFO));
                var gw_readcodeModel = new GW_ReadCodeModel();
                gw_readcodeModel.VolumeResult = t.VolumeResult;
                gw_readcodeModel.WeightPackageId = t.WeightPakcId;
                gw_readcodeModel.Weight = t.Weight;
                gw_readcodeModel.WeightDeviceState = t.WeightDeviceState;
                gw_readcodeModel.Barcode = new string[t.codeNum];
                gw_readcodeModel.BarcodeType = new int[t.codeNum];
                gw_readcodeModel.CameraNames = new string[t.codeNum];

                gw_readcodeModel.ImageList = new List<ImageModel>();
                // Each barcode and camera name is decoded using its own length field, so bytes
                // past nLen or nameLen are ignored.
                for (int i = 0; i < t.codeNum; i++)
                {

                    gw_readcodeModel.Barcode[i] = Encoding.ASCII.GetString(t.stdCodeInfo[i].strCode, 0, t.stdCodeInfo[i].nLen);
                    gw_readcodeModel.CameraNames[i] = Encoding.ASCII.GetString(t.stdCodeInfo[i].cameraName, 0, t.stdCodeInfo[i].nameLen);
                    gw_readcodeModel.BarcodeType[i] = t.stdCodeInfo[i].enBarType;
                }
                // The shared list is rebuilt only when the image count changes. Example: going
                // from 3 to 5 images clears it and adds 5 fresh models, while a repeat of 5 reuses
                // the same 5 objects.
                if (BarcodeImageCallbackList.Count != t.imageNum)
                {
                    BarcodeImageCallbackList.Clear();
                    for (int i = 0; i < t.imageNum; i++)
                    {
                        BarcodeImageCallbackList.Add(new ImageModel());
                    }
                }
                for (int i = 0; i < t.imageNum; i++)
                {
                    ImageModel ib = BarcodeImageCallbackList[i];
                    ib.CameraName = Encoding.ASCII.GetString(t.stdImageInfo[i].Name, 0, (int)t.stdImageInfo[i].NameLen);
                    // A pixel array is reallocated only when the size differs, so equal-sized
                    // images overwrite the previous bytes in place.
                    if (ib.ImageData == null || ib.ImageData.Length != t.stdImageInfo[i].DataLen)
                    {
                        ib.ImageData = new byte[t.stdImageInfo[i].DataLen];
                    }
                    Marshal.Copy(t.stdImageInfo[i].ImageData, ib.ImageData, 0, (int)t.stdImageInfo[i].DataLen);
                    ib.Type = (ImageType)t.stdImageInfo[i].imageType;
                    ib.Width = t.stdImageInfo[i].width;
                    ib.Height = t.stdImageInfo[i].height;
                    ib.HasCode = t.stdImageInfo[i].hasCode;
                }
                gw_readcodeModel.ImageList = BarcodeImageCallbackList;

                // A panorama is attached only when it has both a non-zero length and a non-null
                // pointer. Otherwise the model gets null, so subscribers must handle a missing
                // panorama.
                if (t.ParanomaImage.DataLen != 0 && t.ParanomaImage.ImageData != IntPtr.Zero)
                {
                    PanoromaImageCallback.CameraName = Encoding.ASCII.GetString(t.ParanomaImage.Name, 0, (int)t.ParanomaImage.NameLen);
                    if (PanoromaImageCallback.ImageData == null || PanoromaImageCallback.ImageData.Length != t.ParanomaImage.DataLen)
                    {
                        PanoromaImageCallback.ImageData = new byte[t.ParanomaImage.DataLen];
                    }
                    Marshal.Copy(t.ParanomaImage.ImageData, PanoromaImageCallback.ImageData, 0, (int)t.ParanomaImage.DataLen);
                    PanoromaImageCallback.Type = (ImageType)t.ParanomaImage.imageType;
                    PanoromaImageCallback.Width = t.ParanomaImage.width;
                    PanoromaImageCallback.Height = t.ParanomaImage.height;
                    gw_readcodeModel.PanoramaImageInfo = PanoromaImageCallback;
                }
                else
                {
                    gw_readcodeModel.PanoramaImageInfo = null;
                }

                gw_readcodeModel.PackId = (int)t.Pack_Id;
                gw_readcodeModel.ShelterPack = (int)t.shelterPackTime;
                // PackResult is a fixed buffer cut at the first NUL. A buffer with no NUL makes
                // Substring throw, and the catch then drops the whole result without raising the
                // event.
                string resultS = Encoding.ASCII.GetString(t.PackResult);
                gw_readcodeModel.PackResult = resultS.Substring(0, resultS.IndexOf('\0'));
                DateTime ts;
                // Same 1970-based millisecond conversion with the whole-hour local offset as
                // GetTriggerWithTriggerTime.
                DateTime startDate = new DateTime(1970, 1, 1);
                startDate = startDate.AddMilliseconds(t.timeSince);
                ts = startDate.AddHours(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours);
                gw_readcodeModel.TriggerTime = ts;
                GetReadCoderResult?.Invoke(gw_readcodeModel);
            }
            catch { }
        }


        private void GetCameraState(bool state, IntPtr name, int len, IntPtr userdata)
        {
            try
            {
                // Copies exactly len bytes of the camera name. A negative len or bad pointer
                // throws, and the catch drops the update.
                byte[] buf = new byte[len];
                Marshal.Copy(name, buf, 0, len);
                UpdateCamera?.Invoke(Encoding.ASCII.GetString(buf, 0, len), state);
            }
            catch { }
        }
        /// <summary>
        /// These three handlers swallow subscriber exceptions, so none propagates into the
        /// native callback thread.
        /// </summary>
        private void GetFullState(bool state, IntPtr userData)
        {
            try
            {
                GetFullStateEvent?.Invoke(state);
            }
            catch { }
        }

        private void GetTriggerSig(IntPtr userData)
        {
            try
            {
                GetTriggerEvent?.Invoke();
            }
            catch { }
        }

        private void GetReadCodeSystemState(bool state, IntPtr userData)
        {
            try
            {
                ReadCodeSystemStateEvent?.Invoke(state);
            }
            catch { }
        }

        /// <summary>
        /// Handles both all-image and quick-scan results. Unlike GetPackageInfo, it creates fresh
        /// ImageModel objects for the frame images on every call, but it still reuses the shared
        /// panorama and selected-image objects.
        /// </summary>
        private void GetPackageInfoWithAllImages(IntPtr data, IntPtr userdata)
        {
            try
            {
                GWLGS_PACKAGE_INFO_ALLIMAGES packageinfo = (GWLGS_PACKAGE_INFO_ALLIMAGES)Marshal.PtrToStructure(data, typeof(GWLGS_PACKAGE_INFO_ALLIMAGES));

                var readCodeResultModel = new GW_ReadCodeResultModel();

                readCodeResultModel.CarId = packageinfo.CarId;
                readCodeResultModel.Distance_Left = packageinfo.Distance_Left;
                readCodeResultModel.Distance_Right = packageinfo.Distance_Right;

                readCodeResultModel.VolumeResult = packageinfo.VolumeResult;
                readCodeResultModel.WeightPackageId = packageinfo.WeightPakcId;
                readCodeResultModel.Weight = packageinfo.Weight;
                readCodeResultModel.WeightDeviceState = packageinfo.WeightDeviceState;
                readCodeResultModel.Barcode = new string[packageinfo.codeNum];
                readCodeResultModel.BarcodeType = new int[packageinfo.codeNum];
                readCodeResultModel.CameraNames = new string[packageinfo.codeNum];

                readCodeResultModel.ImageList = new List<ImageModel>();
                // For each code, the flat barcode arrays and a detailed ReadCodeModel are filled
                // from the same native entry, so ReadCodeDetails lines up index by index with
                // Barcode.
                for (int i = 0; i < packageinfo.codeNum; i++)
                {

                    readCodeResultModel.Barcode[i] = Encoding.ASCII.GetString(packageinfo.stdCodeInfo[i].strCode, 0, packageinfo.stdCodeInfo[i].nLen);
                    readCodeResultModel.CameraNames[i] = Encoding.ASCII.GetString(packageinfo.stdCodeInfo[i].cameraName, 0, packageinfo.stdCodeInfo[i].nameLen);
                    readCodeResultModel.BarcodeType[i] = packageinfo.stdCodeInfo[i].enBarType;

                    ReadCodeModel readcodeModel = new ReadCodeModel();
                    readcodeModel.Code = Encoding.ASCII.GetString(packageinfo.stdCodeInfo[i].strCode, 0, packageinfo.stdCodeInfo[i].nLen);
                    readcodeModel.CodeType = packageinfo.stdCodeInfo[i].enBarType;
                    // stCornerPt holds four corners as consecutive x,y pairs. Indices 0,1 are
                    // point 1 and 6,7 are point 4, so point 3 comes from indices 4 and 5.
                    readcodeModel.Point1_x = packageinfo.stdCodeInfo[i].stCornerPt[0];
                    readcodeModel.Point1_y = packageinfo.stdCodeInfo[i].stCornerPt[1];
                    readcodeModel.Point2_x = packageinfo.stdCodeInfo[i].stCornerPt[2];
                    readcodeModel.Point2_y = packageinfo.stdCodeInfo[i].stCornerPt[3];
                    readcodeModel.Point3_x = packageinfo.stdCodeInfo[i].stCornerPt[4];
                    readcodeModel.Point3_y = packageinfo.stdCodeInfo[i].stCornerPt[5];
                    readcodeModel.Point4_x = packageinfo.stdCodeInfo[i].stCornerPt[6];
                    readcodeModel.Point4_y = packageinfo.stdCodeInfo[i].stCornerPt[7];

                    readCodeResultModel.ReadCodeDetails.Add(readcodeModel);

                }
                for (int i = 0; i < packageinfo.imageNum; i++)
                {
                    ImageModel imageModel = new ImageModel();
                    imageModel.CameraName = Encoding.ASCII.GetString(packageinfo.stdImageInfo[i].Name, 0, (int)packageinfo.stdImageInfo[i].NameLen);
                    // Each frame gets its own pixel array sized by DataLen, so images in this list
                    // are not overwritten by later callbacks.
                    imageModel.ImageData = new byte[packageinfo.stdImageInfo[i].DataLen];
                    Marshal.Copy(packageinfo.stdImageInfo[i].ImageData, imageModel.ImageData, 0, (int)packageinfo.stdImageInfo[i].DataLen);
                    imageModel.Type = (ImageType)packageinfo.stdImageInfo[i].imageType;
                    imageModel.Width = packageinfo.stdImageInfo[i].width;
                    imageModel.Height = packageinfo.stdImageInfo[i].height;

                    imageModel.PackId = packageinfo.stdImageInfo[i].PackId;
                    imageModel.FrameId = packageinfo.stdImageInfo[i].FrameId;
                    imageModel.HasCode = packageinfo.stdImageInfo[i].hasCode;
                    // The whole fixed originalName buffer is decoded and only trailing NULs are
                    // removed.
                    imageModel.ImageOriginalName = Encoding.ASCII.GetString(packageinfo.stdImageInfo[i].originalName).TrimEnd('\0');

                    readCodeResultModel.ImageList.Add(imageModel);
                }

                // Same rule as in GetPackageInfo, but using PanoromaImageCallbackForNew, so
                // panoramas from the two package paths do not share an object.
                if (packageinfo.ParanomaImage.DataLen != 0 && packageinfo.ParanomaImage.ImageData != IntPtr.Zero)
                {
                    PanoromaImageCallbackForNew.CameraName = Encoding.ASCII.GetString(packageinfo.ParanomaImage.Name, 0, (int)packageinfo.ParanomaImage.NameLen);
                    if (PanoromaImageCallbackForNew.ImageData == null || PanoromaImageCallbackForNew.ImageData.Length != packageinfo.ParanomaImage.DataLen)
                    {
                        PanoromaImageCallbackForNew.ImageData = new byte[packageinfo.ParanomaImage.DataLen];
                    }
                    Marshal.Copy(packageinfo.ParanomaImage.ImageData, PanoromaImageCallbackForNew.ImageData, 0, (int)packageinfo.ParanomaImage.DataLen);
                    PanoromaImageCallbackForNew.Type = (ImageType)packageinfo.ParanomaImage.imageType;
                    PanoromaImageCallbackForNew.Width = packageinfo.ParanomaImage.width;
                    PanoromaImageCallbackForNew.Height = packageinfo.ParanomaImage.height;
                    readCodeResultModel.PanoramaImageInfo = PanoromaImageCallbackForNew;
                }
                else
                {
                    readCodeResultModel.PanoramaImageInfo = null;
                }

                // The selected image needs both a length and a pointer. Its object is shared with
                // GetPackageUnitInfo, so a later pack-unit result can overwrite an image a
                // subscriber still holds.
                if (packageinfo.SelectedImage.DataLen != 0 && packageinfo.SelectedImage.ImageData != IntPtr.Zero)
                {
                    SelectedImageCallback.CameraName = Encoding.ASCII.GetString(packageinfo.SelectedImage.Name, 0, (int)packageinfo.SelectedImage.NameLen);
                    if (SelectedImageCallback.ImageData == null || SelectedImageCallback.ImageData.Length != packageinfo.SelectedImage.DataLen)
                    {
                        SelectedImageCallback.ImageData = new byte[packageinfo.SelectedImage.DataLen];
                    }
                    Marshal.Copy(packageinfo.SelectedImage.ImageData, SelectedImageCallback.ImageData, 0, (int)packageinfo.SelectedImage.DataLen);
                    SelectedImageCallback.Type = (ImageType)packageinfo.SelectedImage.imageType;
                    SelectedImageCallback.Width = packageinfo.SelectedImage.width;
                    SelectedImageCallback.Height = packageinfo.SelectedImage.height;
                    SelectedImageCallback.HasCode = packageinfo.SelectedImage.hasCode;
                    SelectedImageCallback.ImageOriginalName = Encoding.ASCII.GetString(packageinfo.SelectedImage.originalName).TrimEnd('\0');
                    readCodeResultModel.SelectedImage = SelectedImageCallback;
                }
                else
                {
                    readCodeResultModel.SelectedImage = null;
                }

                readCodeResultModel.PackId = (int)packageinfo.Pack_Id;
                readCodeResultModel.ShelterPack = (int)packageinfo.shelterPackTime;
                string resultS = Encoding.ASCII.GetString(packageinfo.PackResult);
                // Same NUL cut as in GetPackageInfo. A missing NUL throws and the event is not
                // raised.
                readCodeResultModel.PackResult = resultS.Substring(0, resultS.IndexOf('\0'));
                DateTime ts;
                DateTime startDate = new DateTime(1970, 1, 1);
                startDate = startDate.AddMilliseconds(packageinfo.timeSince);
                ts = startDate.AddHours(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours);
                readCodeResultModel.TriggerTime = ts;
                GetGwReadCodeResultModelEvent?.Invoke(readCodeResultModel);
            }
            catch { }
        }



        private void GetDelayImage(IntPtr data, IntPtr userdata)
        {
            try
            {
                // Unlike most handlers here, a failure is written to the console rather than
                // dropped silently.
                ReadCoderDelayImageInfo t = (ReadCoderDelayImageInfo)Marshal.PtrToStructure(data, typeof(ReadCoderDelayImageInfo));

                var delayImageModel = new GW_DelayImageModel();

                delayImageModel.PackId = t.packId;
                string timeSpanS = Encoding.ASCII.GetString(t.triggerTimespan);
                // The trigger timespan is a fixed buffer cut at the first NUL and kept as a
                // string, not converted to a DateTime.
                delayImageModel.TriggerTimespan = timeSpanS.Substring(0, timeSpanS.IndexOf('\0'));

                delayImageModel.DelayImage = new ImageModel();
                // The image is copied into a fresh array each time. When there is no data or no
                // pointer, the placeholder created above is replaced with null.
                if (t.delayImageInfo.DataLen != 0 && t.delayImageInfo.ImageData != IntPtr.Zero)
                {
                    delayImageModel.DelayImage.CameraName = Encoding.ASCII.GetString(t.delayImageInfo.Name, 0, (int)t.delayImageInfo.NameLen);
                    delayImageModel.DelayImage.ImageData = new byte[t.delayImageInfo.DataLen];
                    Marshal.Copy(t.delayImageInfo.ImageData, delayImageModel.DelayImage.ImageData, 0, (int)t.delayImageInfo.DataLen);
                    delayImageModel.DelayImage.Type = (ImageType)t.delayImageInfo.imageType;
                    delayImageModel.DelayImage.Width = t.delayImageInfo.width;
                    delayImageModel.DelayImage.Height = t.delayImageInfo.height;
                    delayImageModel.DelayImage.HasCode = t.delayImageInfo.hasCode;
                    delayImageModel.DelayImage.PackId = t.packId;
                    // The native numeric Id is stored as its string form.
                    delayImageModel.DelayImage.Id = t.delayImageInfo.Id.ToString();
                    delayImageModel.DelayImage.FrameId = t.delayImageInfo.FrameId;
                    // 图像原名称
                    delayImageModel.DelayImage.ImageOriginalName = Encoding.ASCII.GetString(t.delayImageInfo.originalName).TrimEnd('\0');
                }
                else
                {
                    delayImageModel.DelayImage = null;
                }

                GetGwReadCodeDelayImageModelEvent?.Invoke(delayImageModel);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"执行delay image 错误:{ex}");
            }
        }


        /// <summary>
        /// 获取所有的相机名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllCameraNames()
        {
            // No try block, so a native failure throws to the caller. A count of 0 or less returns
            // an empty list.
            List<string> carmeraNameList = new List<string>();
            var allCameraName = new SearchedCameraNames();
            int count = 0;
            DLLCall.BarcodeSdk_GetAllCameraNames(ref allCameraName, ref count);

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Each fixed name buffer is cut at its first NUL. A name without a NUL makes
                    // Substring throw here.
                    string result = Encoding.ASCII.GetString(allCameraName.names[i].name);
                    carmeraNameList.Add(result.Substring(0, result.IndexOf('\0')));
                }
            }

            return carmeraNameList;
        }

        /// <summary>
        /// 打印所有task 数量
        /// </summary>
        public void PrintAllTaskCount()
        {
            // No value is returned to the caller.
            DLLCall.BarcodeSdk_ResolveAllTaskCountToProcess();
        }

        public void AddNoreadTimespan(string timespan)
        {
            // The array is pinned while the native call runs, and Length is
            // the ASCII byte count with no terminating NUL. A null timespan throws from GetBytes.
            var timespanbytes = Encoding.ASCII.GetBytes(timespan);
            GCHandle handle = GCHandle.Alloc(timespanbytes, GCHandleType.Pinned);
            try
            {
                DLLCall.BarcodeSdk_SendNoreadTimespan(Marshal.UnsafeAddrOfPinnedArrayElement(timespanbytes, 0), timespanbytes.Length);
            }
            finally
            {
                // The finally block frees the pin even if the native call throws, and the
                // exception still reaches the caller.
                handle.Free();
            }
        }

        private void ReceiveNotFoundCameraNames(IntPtr nameptr, int len, IntPtr userdata)
        {
            try
            {
                // The names arrive as one string with trailing NULs trimmed. It is passed to
                // subscribers as received, without being split.
                byte[] buf = new byte[len];
                Marshal.Copy(nameptr, buf, 0, len);
                string notFoundCameraNames = Encoding.ASCII.GetString(buf).TrimEnd('\0');
                ReceiveNotFoundCameraNamesEvent?.Invoke(notFoundCameraNames);
            }
            catch { }
        }

        private void GetDataLosingEvent(int type, IntPtr ptr, int len, IntPtr userData)
        {
            try
            {
                // Copies exactly len bytes. A negative len or bad pointer is swallowed along with
                // subscriber exceptions.
                byte[] buf = new byte[len];
                Marshal.Copy(ptr, buf, 0, len);
                string losingMsg = Encoding.ASCII.GetString(buf).TrimEnd('\0');
                // Only type 1 becomes true. Every other value, including 0, becomes false.
                GetAnyCameraDataLosingEvent?.Invoke(type == 1, losingMsg);
            }
            catch { }
        }

        /// <summary>
        /// Builds one pack-unit result from the per-camera barcode arrays: a send string, a
        /// GR/NR/MR verdict, a display string and an optional image. Errors are written to the
        /// console.
        /// </summary>
        private void GetPackageUnitInfo(IntPtr data, IntPtr userData)
        {
            try
            {
                List<string> allBarcodes = new List<string>();
                PackUnitBarcodeResultModel packUnitResult = (PackUnitBarcodeResultModel)Marshal.PtrToStructure(data, typeof(PackUnitBarcodeResultModel));
                var packUnitModel = new Gw_PackUnitModel();
                packUnitModel.Id = packUnitResult.Id;
                // Only the first BarcodesCount camera entries are read. For each one, only its
                // first BarcodeNum barcodes are decoded, and cameras with no barcodes add nothing.
                for (int i = 0; i < packUnitResult.BarcodesCount; i++)
                {
                    string cameraName = Encoding.ASCII.GetString(packUnitResult.Barcodes[i].CameraName).TrimEnd('\0');
                    if (packUnitResult.Barcodes[i].BarcodeNum > 0)
                    {
                        // This is a deferred query. AddRange and Distinct each enumerate it, so
                        // the barcodes are decoded twice, with the same result both times.
                        var cameraBarcodes = packUnitResult.Barcodes[i].Barcodes
                                                           .Take(packUnitResult.Barcodes[i].BarcodeNum)
                                                           .Select(code => Encoding.ASCII.GetString(code.barcode).TrimEnd('\0'));
                        // allBarcodes keeps duplicates across cameras, while CodesInfo stores each
                        // camera's codes de-duplicated and comma-joined.
                        allBarcodes.AddRange(cameraBarcodes);
                        string joinedBarcodes = string.Join(",", cameraBarcodes.Distinct());
                        packUnitModel.CodesInfo.Add(new Tuple<string, string>(cameraName, joinedBarcodes));
                    }
                }
                // With no camera contributing codes, the string is the id between underscores
                // followed by #NOBAR. Otherwise each entry becomes codes_camera, joined by commas:
                // id chars "7" with cameras C1 {X,X} and C2 {Y} give "_7#X_C1,Y_C2".
                if (packUnitModel.CodesInfo.Count == 0)
                {
                    packUnitModel.SendBarcodeString = "_" + new string(packUnitResult.Id) + "_#NOBAR";
                }
                else
                {
                    packUnitModel.SendBarcodeString = "_" + new string(packUnitResult.Id) + "#" + string.Join(",", packUnitModel.CodesInfo.Select(info => info.Item2 + "_" + info.Item1));
                }

                // NOREAD is removed from the distinct set and put back only when nothing else
                // remains, so a single real code plus NOREAD still counts as GR.
                List<string> distinctBarcodes = allBarcodes.Distinct().ToList();
                distinctBarcodes.Remove("NOREAD");
                if (distinctBarcodes.Count == 0)
                {
                    distinctBarcodes.Add("NOREAD");
                }
                if (distinctBarcodes.Count == 1 && distinctBarcodes[0] != "NOREAD")
                {
                    packUnitModel.PackResult = "GR";
                }
                else if (distinctBarcodes.Count == 1 && distinctBarcodes[0] == "NOREAD")
                {
                    packUnitModel.PackResult = "NR";
                }
                else if (distinctBarcodes.Count == 2)
                {
                    // Two codes count as GR when one contains the other. Example: "123456" and
                    // "3456" give GR, while "AB" and "CD" give MR. Three or more distinct codes
                    // always give MR.
                    if (distinctBarcodes[0].Contains(distinctBarcodes[1]) || distinctBarcodes[1].Contains(distinctBarcodes[0]))
                    {
                        packUnitModel.PackResult = "GR";
                    }
                    else
                    {
                        packUnitModel.PackResult = "MR";
                    }
                }
                else
                {
                    packUnitModel.PackResult = "MR";
                }
                // The display string lists the final distinct set separated by CRLF, so it shows
                // NOREAD only when no real code was read.
                packUnitModel.ShowBarcode = string.Join("\r\n", distinctBarcodes);

                // The image is written into the shared SelectedImageCallback, so it can also
                // overwrite the image most recently passed out by GetPackageInfoWithAllImages.
                if (packUnitResult.imageCallback.DataLen != 0 && packUnitResult.imageCallback.ImageData != IntPtr.Zero)
                {
                    SelectedImageCallback.CameraName = Encoding.ASCII.GetString(packUnitResult.imageCallback.Name, 0, (int)packUnitResult.imageCallback.NameLen);
                    if (SelectedImageCallback.ImageData == null || SelectedImageCallback.ImageData.Length != packUnitResult.imageCallback.DataLen)
                    {
                        SelectedImageCallback.ImageData = new byte[packUnitResult.imageCallback.DataLen];
                    }
                    Marshal.Copy(packUnitResult.imageCallback.ImageData, SelectedImageCallback.ImageData, 0, (int)packUnitResult.imageCallback.DataLen);
                    SelectedImageCallback.Type = (ImageType)packUnitResult.imageCallback.imageType;
                    SelectedImageCallback.Width = packUnitResult.imageCallback.width;
                    SelectedImageCallback.Height = packUnitResult.imageCallback.height;
                    SelectedImageCallback.HasCode = packUnitResult.imageCallback.hasCode;
                    packUnitModel.Image = SelectedImageCallback;
                }
                else
                {
                    packUnitModel.Image = null;
                }

                GetPackUnitResultEvent?.Invoke(packUnitModel);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region 六面扫码使用的事件相关
        /// <summary>
        /// 获取所有相机采集时出现数据丢失的相关回调
        /// </summary>
        public event Action<bool, string> GetAnyCameraDataLosingEvent;

        /// <summary>
        /// 获取GW格式的读码结果V1
        /// </summary>
        public event Action<GW_ReadCodeModel_V1> GetReadCoderResultV1;
        /// <summary>
        /// 获取读码结果
        /// </summary>
        /// <param name="model"></param>
        public delegate void GetReadCoderReusltHandler(GW_ReadCodeModel model);
        /// <summary>
        /// 获取读码数据,需要保存图像得打开对应的配置文件进行设置
        /// </summary>
        [Obsolete("已遗弃,推荐使用最新的回调事件GetGwReadCodeResultModelEvent")]
        public event GetReadCoderReusltHandler GetReadCoderResult;
        /// <summary>
        /// 获取读码结果
        /// </summary>
        public event Action<GW_ReadCodeResultModel> GetGwReadCodeResultModelEvent;

        /// <summary>
        /// 获取读码延迟的图像
        /// </summary>
        public event Action<GW_DelayImageModel> GetGwReadCodeDelayImageModelEvent;
        #endregion

        #region  包裹打包相关
        /// <summary>
        /// 获取包裹打包结果
        /// </summary>
        public event Action<Gw_PackUnitModel> GetPackUnitResultEvent;
        #endregion
        #region 未找到相机的名称
        /// <summary>
        /// Raised by ReceiveNotFoundCameraNames with the NUL-trimmed names of cameras the native
        /// side did not find.
        /// </summary>
        public event Action<string> ReceiveNotFoundCameraNamesEvent;

        /// <summary>
        /// Raised by ReceiveSaveImagePath with the ASCII-decoded save path supplied by the native
        /// side.
        /// </summary>
        public event Action<string> ReceivePathToUploadEvent;


        #endregion

    }
}
