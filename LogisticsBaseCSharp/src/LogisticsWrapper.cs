/*
 * Wraps a native logistics recognition library behind one shared instance. Initialization creates
 * and configures a native app handle, Start hands a result callback to the native run loop, and
 * StopApp stops, finalizes and destroys that handle. Nearly every other call forwards m_handle to
 * a LogisticsAPI function, so those calls need Initialization to have succeeded first. Native
 * callbacks arrive in private methods that wrap the native structs in event-argument objects and
 * raise the matching public events. Each Attach method stores its delegate in a field before
 * handing it to native code, and the matching Detach passes that same field back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// Sealed with a private constructor, so m_instance is the only instance. Every caller
    /// therefore shares one native handle and one set of event subscribers.
    /// </summary>
    public sealed class LogisticsWrapper
    {
        /// <summary>
        /// Native app handle. IntPtr.Zero means no app exists; IsRuning reports this, and StopApp
        /// restores it after destroying the app.
        /// </summary>
        private IntPtr m_handle;
        //实例
        private static readonly LogisticsWrapper m_instance = new LogisticsWrapper();

        //回调接口装入
        LogisticsAPI.VslbRunResultCB runResultCB;
        /// <summary>
        /// These fields keep each delegate handed to native code referenced by this long-lived
        /// object. Without them the garbage collector could reclaim a delegate while the library
        /// can still call through its function pointer.
        /// </summary>
        LogisticsAPI.VslbCameraDisconnectCB cameraDisconnectCB;
        LogisticsAPI.VslbRealImageCB realImageCB;
        LogisticsAPI.VslbAllCameraCodeInfoCB allCameraCodeInfoCB;
        LogisticsAPI.VslbIpcCombineInfoCB ipcCombineInfoCB;
        LogisticsAPI.VslbRealErrorInfoCB realErrorInfoCB;
        LogisticsAPI.VslbRealCodeCB realCodeInfoCB;
        LogisticsAPI.VslbRealVolumeCB realVolumeInfoCB;
        LogisticsAPI.VslbRealWeightCB realWeightInfoCB;
        //事件
        public event EventHandler<LogisticsCodeEventArgs> CodeHandle;
        /// <summary>
        /// Every event here is raised from inside a native callback, so handlers run on whatever
        /// thread the library calls from.
        /// </summary>
        public event EventHandler<CameraStatusArgs> CameraDisconnectEventHandler;
        public event EventHandler<RealImageArgs> RealImageEventHandler;
        public event EventHandler<AllCameraCodeInfoArgs> AllCameraCodeInfoEventHandler;
        public event EventHandler<IpcCombineInfoArgs> IpcCombineInfoEventHandler;
        public event EventHandler<RealErrorInfo> RealErrorInfoEventHandler;
        public event EventHandler<RealCodeInfoArgs> RealCodeInfoEventHandler;
        public event EventHandler<RealVolumeInfoArgs> RealVolumeInfoEventHandler;
        public event EventHandler<RealWeightInfoArgs> RealWeightInfoEventHandler;
        private int lastError = 0;  //上次错误ID

        /// <summary>
        /// 构造函数
        /// </summary>
        private LogisticsWrapper()
        {

        }


        /// <summary>
        /// 实例化
        /// </summary>
        /// 创建时间 2015-4-11 0:30:23
        /// <returns>静态实例</returns>
        public static LogisticsWrapper Instance
        {
            // Returns the instance created eagerly by the static field initializer.
            get
            {
                return m_instance;
            }
        }


        /// <summary>
        /// app指针属性
        /// </summary>
        /// 创建时间 2015-4-11 0:30:23
        /// <returns>应用指针句柄是否已创建</returns>
        public bool IsRuning { get { return m_handle != IntPtr.Zero; } }

        /// <summary>
        /// 上次错误号
        /// </summary>
        /// 创建时间 2015-4-11 0:30:23
        /// <returns>错误号</returns>
        /// <returns type="整数">自定义</returns>
        public int LastError { get { return lastError; } }


        /// <summary>
        /// 初始化识别系统
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <paramname="cfgPath">配置文件所在 目录，默认为"./Cfg/LogisticsBase.cfg"</param>
        /// <returns type="整数">VSL_APP_OK成功,其它为tVSLbApi-Errors错误码</returns>
        public int Initialization(string cfgPath)
        {
            //创建应用
            m_handle = LogisticsAPI.vslbCreateBaseApp();

            // A zero handle means the native app was not created. In that case -1 is returned
            // without calling vslbInitBaseApp, and IsRuning stays false.
            if (m_handle == IntPtr.Zero)
            {
                return -1;
            }

            //初始化
            return LogisticsAPI.vslbInitBaseApp(m_handle, cfgPath, false);
        }
    /// <summary>
    /// 开始识别
    /// </summary>
    /// 创建时间 2015-4-11 0:32:46
    /// <returns type="整数">VSL_APP_OK成功,其它为tVSLbApi-Errors错误码</returns>
    public int Start()
        {
            // The delegate is kept in runResultCB before vslbRun receives it, so it stays
            // reachable for as long as the native side can invoke BarcodeInfoCallBack. That
            // callback raises CodeHandle.
            runResultCB = new LogisticsAPI.VslbRunResultCB(BarcodeInfoCallBack);
            //识别开始
            return LogisticsAPI.vslbRun(m_handle, runResultCB);
        }

        /// <summary>
        /// 相机断开连接回调函数
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool AttachCameraDisconnectCB()
        {
            // Stored in the field so that DetachCameraDisconnectCB can pass the same delegate
            // back, and so the delegate stays alive while attached.
            cameraDisconnectCB = new LogisticsAPI.VslbCameraDisconnectCB(CameraDisconnectCallBack);
            // Only -1 counts as failure. Any other return value, including other negative values,
            // is reported as success.
            if (LogisticsAPI.vslbAttachCameraDisconnectCB(m_handle, cameraDisconnectCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 卸除相机断开回调
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachCameraDisconnectCB()
        { 
            // Passes back the delegate stored by AttachCameraDisconnectCB, so that method must
            // have run first.
            if (LogisticsAPI.vslbDetachCameraDisconnectCB(m_handle, cameraDisconnectCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 主动停止信号
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <param name="barcode">条码信息控制字符串,choice:可以指定停止某个相机,为相机key，不设置则表示停止所有相机</param>
        /// <param name="mode">指示何种情况可以停止设置0：表示任何条码都可以停止，1：表示条码合法的时候才可以停止</param>
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool SetStopSignal(string barcode,int mode)
        {
            // Any negative native result maps to false; zero and positive results map to true.
            if (LogisticsAPI.vslbSetStopSignal(m_handle, barcode, mode) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 停止识别系统
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <returns type="整数">总是返回true</returns>
        public bool StopApp()
        {
            // Teardown runs in the order stop, finalize, destroy. The handle is reset afterwards,
            // so IsRuning turns false and a second StopApp does nothing but return true.
            if (m_handle != IntPtr.Zero)
            {
                LogisticsAPI.vslbStop(m_handle);
                LogisticsAPI.vslbFiniBaseApp(m_handle);
                LogisticsAPI.vslbDestroyBaseApp(m_handle);
                m_handle = IntPtr.Zero;
            }
            return true;
        }


        /// <summary>
        /// 获取相机状态
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <returns type="整数">数量为0则表示没有相机,或者没有相机链接</returns>
        public IEnumerable<CameraTags> GetCamerasStatus()
        {
            // Because this is an iterator, the handle check and the native query run only when the
            // caller starts enumerating, not when the method is called. Each new enumeration
            // queries the cameras again.
            if (m_handle == IntPtr.Zero)
            {
                yield break;
            }
            
            LogisticsAPIStruct.VslbCameraTagsArray cameraTagsArray = new LogisticsAPIStruct.VslbCameraTagsArray();
            

            // The native call fills the struct in place through the ref argument. Its return value
            // is ignored; validity is judged only by tagsNum below.
            LogisticsAPI.vslbGetWorkCameraKey(m_handle, 0, ref cameraTagsArray);

            // Rejects a count outside 0..capacity so the loop cannot index past cameraTags. For
            // example, tagsNum 5 with a 4-element array yields nothing at all.
            if (cameraTagsArray.tagsNum < 0 || cameraTagsArray.tagsNum > cameraTagsArray.cameraTags.Length)
            {
                yield break;
            }
            for (int i = 0; i < cameraTagsArray.tagsNum; i++)
            {
                var cameraTags = cameraTagsArray.cameraTags[i];
                // Byte buffers are decoded as UTF-8 with trailing NUL padding trimmed. isOnline is
                // true only when the native value is exactly 1.
                CameraTags camTags = new CameraTags()
                {
                    deviceUserID = Encoding.UTF8.GetString(cameraTags.deviceUserID).TrimEnd('\0'),
                    key = Encoding.UTF8.GetString(cameraTags.key).TrimEnd('\0'),
                    isOnline = cameraTags.isOnline == 1 ? true : false
                };

                yield return camTags;
            }

        }

        /// <summary>
        /// 获取相机指定状态
        /// </summary>
        /// 创建时间 2015-4-11 0:32:46
        /// <returns>工作相机信息，没有相机或数据无效时为空</returns>
        public IEnumerable<CameraInfo> GetWorkCameraInfo()
        {

            if (m_handle == IntPtr.Zero)
            {
                yield break;
            }
            // Allocates an unmanaged block sized for the whole array struct. The native call
            // writes into it, PtrToStructure copies it into a managed value, and the block is
            // freed before any item is yielded, so iteration reads only the managed copy.
            IntPtr points = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbCameraInfosArray)));

            LogisticsAPI.vslbGetWorkCameraInfo(m_handle, points);
            LogisticsAPIStruct.VslbCameraInfosArray cameraInfosArray = (LogisticsAPIStruct.VslbCameraInfosArray)Marshal.PtrToStructure(points, typeof(LogisticsAPIStruct.VslbCameraInfosArray));
            //清除
            Marshal.FreeHGlobal(points);
            //条件验证
            if (cameraInfosArray.cameraNum > cameraInfosArray.cameraInfos.Length)
            {
                // A count larger than the array capacity yields nothing. A negative count also
                // yields nothing, because the loop condition below fails at once.
                yield break;
            }
            for (int i = 0; i < cameraInfosArray.cameraNum; i++)
            {
                // Each field is decoded from its fixed byte buffer as UTF-8 with trailing NULs
                // trimmed, and one new CameraInfo is yielded per camera.
                CameraInfo cameraInfo = new CameraInfo();
                cameraInfo.camDevID = Encoding.UTF8.GetString(cameraInfosArray.cameraInfos[i].camDevID).TrimEnd('\0');
                cameraInfo.camDevModelName = Encoding.UTF8.GetString(cameraInfosArray.cameraInfos[i].camDevModelName).TrimEnd('\0');
                cameraInfo.camDevSerialNumber = Encoding.UTF8.GetString(cameraInfosArray.cameraInfos[i].camDevSerialNumber).TrimEnd('\0');
                cameraInfo.camDevVendor = Encoding.UTF8.GetString(cameraInfosArray.cameraInfos[i].camDevVendor).TrimEnd('\0');
                cameraInfo.camDevFirewareVersion = Encoding.UTF8.GetString(cameraInfosArray.cameraInfos[i].camDevFirewareVersion).TrimEnd('\0');
                cameraInfo.camDevExtraInfo = Encoding.UTF8.GetString(cameraInfosArray.cameraInfos[i].camDevExtraInfo).TrimEnd('\0');
                yield return cameraInfo;
            }

        }

        /// <summary>
        /// 手动设置相机曝光时间
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机,-1则表示设置所有相机</param >
        /// <param name="exposureTimeN">曝光时间，单位：us</param> 
        /// <returns type="整数">成功返回true,失败返回false</returns>
        public bool SetExposureTime(int indexCam,int exposureTimeN)
        {
            // A negative native result becomes false and anything else becomes true. SetGain,
            // SetContrast and SetFrameRate use the same mapping.
            return LogisticsAPI.vslbSetExposureTime(m_handle, indexCam, exposureTimeN) < 0 ? false : true;
        }

        /// <summary>
        /// 获得相机曝光时间
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机</param >
        /// <returns type="整数">成功返回大于0,失败返回负数</returns>
        public int GetExposureTime(int indexCam)
        {
            // Returns the native value unchanged, so callers must check for a negative error code
            // themselves.
            return LogisticsAPI.vslbGetExposureTime(m_handle, indexCam);
        }

        /// <summary>
        /// 手动设置相机增益
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机,-1则表示设置所有相机</param >
        /// <param name="gainN">相机增益值</param> 
        /// <returns type="整数">成功返回true,失败返回false</returns>
        public bool SetGain(int indexCam, int gainN)
        {
            // Same negative-to-false mapping as SetExposureTime.
            return LogisticsAPI.vslbSetGain(m_handle, indexCam, gainN) < 0 ? false : true;
        }

        /// <summary>
        /// 获得相机增益值
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机</param >
        /// <returns type="整数">成功返回大于0,失败返回负数</returns>
        public int GetGain(int indexCam)
        {
            // Same raw pass-through as GetExposureTime.
            return LogisticsAPI.vslbGetGain(m_handle, indexCam);
        }

        /// <summary>
        /// 手动设置相机对比度
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机,-1则表示设置所有相机</param >
        /// <param name="contrastN">相机对比度值</param> 
        /// <returns type="整数">成功返回true,失败返回false</returns>
        public bool SetContrast(int indexCam, int contrastN)
        {
            // Same negative-to-false mapping as SetExposureTime.
            return LogisticsAPI.vslbSetContrast(m_handle, indexCam, contrastN) < 0 ? false : true;
        }

        /// <summary>
        /// 获得相机对比度时间
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机</param >
        /// <returns type="整数">成功返回大于0,失败返回负数</returns>
        public int GetContrast(int indexCam)
        {
            // Same raw pass-through as GetExposureTime.
            return LogisticsAPI.vslbGetContrast(m_handle, indexCam);
        }

        ///<summary>
        /// 设置相机帧率识别频率,主要是影响硬触发时相机取图间隔
        ///可靠性评价 A级
        ///注    意：在识别过程状态可调用，如果chioce选的是DEVCARD则要保证开启TCP的传输模式
        ///</summary>
        ///创建时间 2017-8-8 21:41
        ///<returns>true 成功； false 表示失败</returns>
        ///<param name= "indexCam" > 指定的相机,不能为-1表示设置所有相机必须存在的相机数目</param>
        ///<param name= "frameRateN" > 表示帧率,最大可设置2000fps</param>
        public bool SetFrameRate(int indexCam, int frameRateN)
        {
            // Same negative-to-false mapping as SetExposureTime.
            return LogisticsAPI.vslbSetFrameRate(m_handle, indexCam, frameRateN) < 0 ? false : true;
        }

        /// <summary>
        /// 获得相机配置帧率值
        /// </summary>
        /// 创建时间 2015-4-26 23:14:04
        /// 更新时间 2015-4-26 23:14:04
        /// <summary>
        /// <param name="indexCam">指定的相机</param >
        /// <returns type="整数">成功返回大于0,失败返回负数</returns>
        public int GetFrameRate(int indexCam)
        {
            // Same raw pass-through as GetExposureTime.
            return LogisticsAPI.vslbGetFrameRate(m_handle, indexCam);
        }


        /// <summary>
        /// 获取识别系统中相机数量，
        /// </summary>
        /// 创建时间 2015-4-25 23:16:00
        /// 更新时间 2015-4-25 23:16:00
        /// <returns type="整数">小于0为错误,IAPP_OK成功,其它为tIAppResult</returns>
        public int GetWorkCameraCount()
        {
            // Returns the native count, or a negative error code, unchanged.
            return LogisticsAPI.vslbGetWorkCameraCount(m_handle);
        }

        #region----------------回调函数----------------
        /// <summary> 
        /// 相机实时数据回调函数 
        /// 可靠性评价C，根据需要调用
        /// </summary>
        /// 创建时间 2015-4-12 01:57:20
        /// 更新时间 2015-4-12 01:57:20
        /// <param name="codeInfo">相机条码信息相关结构</summary>
        private void RealCodeInfoCallBack(ref LogisticsAPIStruct.VslbReadCodeInfo codeInfo)
        {
            // Builds RealCodeInfoArgs only when someone has subscribed, so an unsubscribed
            // callback does no decoding work.
            if (RealCodeInfoEventHandler != null)
            {
                RealCodeInfoEventHandler(this, new RealCodeInfoArgs(codeInfo));
            }
        }

        /// <summary> 
        /// 相机实时数据回调函数 
        /// 可靠性评价C，根据需要调用
        /// </summary>
        /// 创建时间 2015-4-12 01:57:20
        /// 更新时间 2015-4-12 01:57:20
        /// <param name="volumeInfo">相机尺寸信息相关结构</summary>
        private void RealVolumeInfoCallBack(ref LogisticsAPIStruct.VslbVolumeInfo volumeInfo)
        {
            // Same subscriber check as RealCodeInfoCallBack; the volume struct is decoded only
            // when a handler exists.
            if (RealVolumeInfoEventHandler != null)
            {
                RealVolumeInfoEventHandler(this, new RealVolumeInfoArgs(volumeInfo));
            }
        }

        /// <summary> 
        /// 相机实时数据回调函数 
        /// 可靠性评价C，根据需要调用
        /// </summary>
        /// 创建时间 2015-4-12 01:57:20
        /// 更新时间 2015-4-12 01:57:20
        /// <param name="weight">传感器发送的重量信息</summary>
        private void RealWeightInfoCallBack(int weight)
        {
            // Passes the raw integer weight straight into the args object.
            if (RealWeightInfoEventHandler != null)
            {
                RealWeightInfoEventHandler(this, new RealWeightInfoArgs(weight));
            }
        }

    /// <summary> 
    /// 条码回调函数 
    /// 可靠性评价C，根据需要调用
    /// </summary>
    /// 创建时间 2015-4-12 01:57:20
    /// 更新时间 2015-4-12 01:57:20
    /// <param name="picKey">相机key</summary>
    /// <param name="resultPtr">从相机中识别得到条码信息</summary>
    private void BarcodeInfoCallBack(string picKey, ref LogisticsAPIStruct.VslbRunResult resultPtr)
    {
        // Converting a run result can decode images and walk the barcode array, so it is done only
        // when CodeHandle has subscribers. All of this happens synchronously, before control
        // returns to the native library.
        if (CodeHandle != null)
        {
            CodeHandle(this, new LogisticsCodeEventArgs(picKey, resultPtr));
        }
    }

        /// <summary> 
        /// 相机断开连接回调函数 
        /// 可靠性评价C，根据需要调用
        /// </summary>
        /// 创建时间 2015-4-12 01:57:20
        /// 更新时间 2015-4-12 01:57:20
        /// <param name="cameraKey">相机key</summary>
        private void CameraDisconnectCallBack(LogisticsAPIStruct.VslbCameraTags cameraKey)
        {
            if (CameraDisconnectEventHandler != null)
            {
                // The fixed key buffer is decoded to a string inside CameraStatusArgs.
                CameraDisconnectEventHandler(this, new CameraStatusArgs(cameraKey));
            }
        }

        /// <summary> 
        /// 实时数据据回调函数 
        /// 可靠性评价C，根据需要调用
        /// </summary>
        /// 创建时间 2015-4-12 01:57:20
        /// 更新时间 2015-4-12 01:57:20
        /// <param name="cameraKey">相机key</param>
        /// <param name="cameraIp">相机ip</param>
        /// <param name="image">相机图片和时间戳</summary>
        private void RealImageCBCallBack(string cameraKey, string cameraIp, ref LogisticsAPIStruct.VslbImage image)
        {
            if (RealImageEventHandler != null)
            {
                // A failed image conversion does not throw here; RealImageArgs then carries a null
                // image.
                RealImageEventHandler(this, new RealImageArgs(cameraKey, cameraIp, image));
            }
        }

        /// <summary>
        ///  组合条码回调
        /// </summary>
        /// 创建时间 2017-8-8 21:41
        /// <param name="allCameraInfo">结构为组合条码的相关数据</summary>
        private int AllCameraCodeInfoCBCallBack(ref LogisticsAPIStruct.AllCameraCodeInfo allCameraInfo)
        {
            if (AllCameraCodeInfoEventHandler != null)
            {
                AllCameraCodeInfoEventHandler(this, new AllCameraCodeInfoArgs(allCameraInfo));
            }
            // Always returns 0 to the native caller, whether or not anyone subscribed.
            return 0;
        }

        /// <summary>
        ///  相机与PLC条码抓拍出图信息回调函数
        /// </summary>
        /// 创建时间 2017-8-8 21:41
        /// <param name="ipcCombineInfo">结构为相机与PLC条码抓拍出图信息的结构体</summary>
        private int IpcCombineInfoCBCallBack(ref LogisticsAPIStruct.VslbIpcCombineInfo ipcCombineInfo)
        {
            if (IpcCombineInfoEventHandler != null)
            {
                IpcCombineInfoEventHandler(this, new IpcCombineInfoArgs(ipcCombineInfo));
            }
            // Always returns 0 to the native caller, as AllCameraCodeInfoCBCallBack does.
            return 0;
        }

        /// <summary> 
        /// 实时故障信息回调
        /// </summary>
        /// 创建时间 2021-3-6 11:27
        /// <summary>
        /// <param name="timeStamp">故障时间戳</param >
        /// <param name="errorType">故障类型</param>
        /// <param name="errorContent">故障内容</param> 
        private void VslbRealErrorInfoCallback(long timeStamp, string errorType, string errorContent)
        {
            // Builds RealErrorInfo directly from the marshalled strings; no byte decoding is
            // involved.
            if (RealErrorInfoEventHandler != null)
            {
                RealErrorInfoEventHandler(this, new RealErrorInfo
                {
                    timeStamp = timeStamp,
                    errorType = errorType,
                    errorContent =errorContent
                });
            }
        }

        #endregion

        /// <summary>
        /// 控制串口控制继电器状态
        /// </summary>
        /// 创建时间 2017-12-12 15:16:00
        /// 更新时间 2017-12-12 15:16:00
        /// 指向VSLB_APP_JZ_STATUS_INI_GOPEN表示触发继电器动作1；
        /// 指向VSLB_APP_JZ_STATUS_INI_GCLOSE表示触发继电器不动作0；
        /// 指向VSLB_APP_JZ_STATUS_INI_G1OPEN表示强制触发触发继电器动作1；
        /// 指向VSLB_APP_JZ_STATUS_INI_G1CLOSE表示强制不触发继电器不动作0；
        /// <returns type="整数">大于0表示成功，小于零表示失败，其他见tVSLbApi_Errors</returns>
        public int SetSerialportCommand(int command)
        {
            // Passes the command code through and returns the native result unchanged.
            return LogisticsAPI.vslbSetSerialPortCommand(m_handle, command);
        }

        /// <summary>
        /// 窗口下向控制端发送图像和条码数据,默认将原始图像通过TCP传输模式传出
        /// </summary>
        /// 创建时间 2020-3-18 08:24:08
        /// 更新时间 2020-3-18 08:22:22
        /// //条码为空表示控制端跳过对条码的检查
        /// <paramname="filePath">原始图像路径为空表示控制端跳过对图像是检查</param>
        /// <paramname="barcodeInfo">对应的条码信息为空表示控制端跳过对条的检查,主动通过TCP和控制端通信，因此需要先调用DevCardSetTCPMode设置为模式MODE_SOCKET</param>
        /// <paramname="sendMode">0:表示通过兼容模式传输（传输原始数据）,1:表示通过JSON格式包括regions结构，要求自研客户</param>
        /// <returns type="整数">大于0表示成功，小于0失败，其他失败见tVSLbApi_Errors</returns>
        public int WndSendMsg(string filePath, string barcodeInfo , int sendMode)
        {
            // Arguments and the native result pass through unchanged.
            return LogisticsAPI.vslbWndSendMsg(m_handle, filePath, barcodeInfo, sendMode);
        }
        /// <summary>
        /// 控制相机异步IO信号
        /// </summary>
        /// 创建时间 2021-3-6 09:35:00
        /// <summary>
        /// <param name="command">0 关闭输出, 1 打开输出;</param >
        public int SetCameraIoOutput(int command)
        {
            // Raw pass-through, like SetSerialportCommand.
            return LogisticsAPI.vslbSetCameraIoOutput(m_handle, command);
        }
        #region ----绑定或解除绑定事件----

        //表示识别图像结构的回调
        //回调错误返回 0,表示正常接口的回调函数,再次接受数据；
        //表示VSLB_APP_RETRY_CAMERA表示，相机需要重新GetFrame
        //表示VSLB_APP_CAMERA_ERROR表示，读取依次条码反馈了错误信息，需要重启程序
        public bool AttachRealImageCB()
        {
            // Stores the delegate so DetachRealImageCB can pass the same instance back and so it
            // stays reachable while attached.
            realImageCB = new LogisticsAPI.VslbRealImageCB(RealImageCBCallBack);
            // Uses the same -1-only failure check as the other attach calls.
            if (LogisticsAPI.vslbAttachRealImageCB(m_handle, realImageCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary> 
        /// 卸载
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 卸去 VSLB_APP_CALLBACK_REALIMAGE_INFO 回调; 
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachRealImageCB()
        {
            // Uses the delegate kept by AttachRealImageCB.
            if (LogisticsAPI.vslbDetachRealImageCB(m_handle, realImageCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定条码识别的回调
        /// </summary>
        /// 创建时间 2017-8-8 21:41
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool AttachAllCameraCodeinfoCB()
        {
            // The delegate is stored for the matching detach call; only -1 is treated as failure.
            allCameraCodeInfoCB = new LogisticsAPI.VslbAllCameraCodeInfoCB(AllCameraCodeInfoCBCallBack);
            if (LogisticsAPI.vslbAttachAllCameraCodeinfoCB(m_handle, allCameraCodeInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 解除绑定条码识别的回调
        /// </summary>
        /// 创建时间 2017-8-8 21:41
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachAllCameraCodeinfoCB()
        {
            // Uses the delegate kept by AttachAllCameraCodeinfoCB.
            if (LogisticsAPI.vslbDetachAllCameraCodeinfoCB(m_handle, allCameraCodeInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定相机与PLC条码抓拍出图信息回调函数
        /// </summary>
        /// 创建时间 2017-8-8 21:41
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool AttachIpcCombineInfoCB()
        {
            // The delegate is stored for the matching detach call; only -1 is treated as failure.
            ipcCombineInfoCB = new LogisticsAPI.VslbIpcCombineInfoCB(IpcCombineInfoCBCallBack);
            if (LogisticsAPI.vslbAttachIpcCombineInfoCB(m_handle, ipcCombineInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 解除绑定相机与PLC条码抓拍出图信息回调函数
        /// </summary>
        /// 创建时间 2017-8-8 21:41
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachIpcCombineInfoCB()
        {
            // Uses the delegate kept by AttachIpcCombineInfoCB.
            if (LogisticsAPI.vslbDetachIpcCombineInfoCB(m_handle, ipcCombineInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定实时故障信息回调信息
        /// </summary>
        /// 创建时间 2021-3-6 11:27
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool vslbAttachRealErrorInfoCB()
        {
            // The delegate is stored for the matching detach call; only -1 is treated as failure.
            realErrorInfoCB = new LogisticsAPI.VslbRealErrorInfoCB(VslbRealErrorInfoCallback);
            if (LogisticsAPI.vslbAttachRealErrorInfoCB(m_handle, realErrorInfoCB) == -1)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 解除绑定实时故障信息回调信息
        /// </summary>
        /// 创建时间 2021-3-6 11:27
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool vslbDetachRealErrorInfoCB()
        {
            // Uses the delegate kept by vslbAttachRealErrorInfoCB.
            if (LogisticsAPI.vslbDetachRealErrorInfoCB(m_handle, realErrorInfoCB) == -1)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 相机软触发
        /// </summary>
        /// 创建时间 2017-12-12 15:16:00
        /// 更新时间 2017-12-12 15:16:00
        /// <returns type="整数">大于0表示成功，小于零表示失败，其他见tVSLbApi_Errors</returns>
        public int CameraSoftTrigger()
        {
            // The native result is returned as it is.
            return LogisticsAPI.vslbSoftTrigger(m_handle);
        }


        #region ---------------绘制区域----------------

        /// <summary>
        /// 详细描述:绘制图像
        /// 创建时间:2016-5-5 19:18
        /// </summary>
        /// <returns type="IAPP_OK = 0,成功">IAPP_OK成功,其它失败</returns>
        /// <param name="hwnd">绘制的目标窗口</param>
        /// <param name="width">源图像宽度</param>
        /// <param name="height">源图像高度</param>
        /// <param name="dataSize">图像数据大小</param>
        /// <param name="type">图像类型，参见VSLBImageType </param>
        /// <param name="imageBits">源图像数据，和HBITMAP数据类型相同，支持包括8U，8UC1,8UC3,32F</param>
        /// <param name="indicatorStr">绘制在图像上的指示字符串</param>
        public int DrawImage(IntPtr hwnd, int width, int height, int dataSize, int type, IntPtr imageBits, string indicatorStr="")
        {
            

            // Getinstance supplies the starting struct. Only size, type and the data pointer are
            // overwritten, so every other field keeps the value Getinstance set.
            LogisticsAPIStruct.VslbImage vslbImage = LogisticsAPIStruct.VslbImage.Getinstance();
            vslbImage.width = width;
            vslbImage.height = height;
            vslbImage.dataSize = dataSize;
            vslbImage.type = type;
            // Only the pointer is stored. The pixel buffer itself is not copied, so it must stay
            // valid until vslbDrawImage returns.
            vslbImage.ImageData = imageBits;
            // A temporary unmanaged copy of the struct is made and freed right after the draw
            // call.
            IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbImage)));
            Marshal.StructureToPtr(vslbImage, data, true);
            int nRet = LogisticsAPI.vslbDrawImage(hwnd, data, indicatorStr);
            Marshal.FreeHGlobal(data);
            return nRet;
        }


        /// <summary>
        /// 绘制矩形区域
        /// </summary>
        /// 创建时间:2016-5-5 19:60
        /// <returns type="IAPP_OK = 0,成功">IAPP_OK成功,其它失败</returns>
        /// <param name="hwnd">绘制的窗口地址</param>
        /// <param name="drawAreaPtr">需要绘制的矩形区域顺时针排序如 A B C D点</param>
        /// <param name="width">拍摄图像时对应的宽度</param>
        /// <param name="height">拍摄图像时对应的高度</param>
        [Obsolete("please use DrawRectEx instead")]
        public int DrawRect(IntPtr hwnd, List<Point> drawAreaPtr, int width, int height)
        {
            // Forwards to DrawRectEx with Color.Green, which packs to 0x008000.
            return DrawRectEx(hwnd, drawAreaPtr, width, height, System.Drawing.Color.Green);
        }

        /// <summary>
        /// 绘制矩形区域
        /// </summary>
        /// 创建时间:2016-5-5 19:60
        /// <returns type="IAPP_OK = 0,成功">IAPP_OK成功,其它失败</returns>
        /// <param name="hwnd">绘制的窗口地址</param>
        /// <param name="drawAreaPtr">需要绘制的矩形区域顺时针排序如 A B C D点</param>
        /// <param name="width">拍摄图像时对应的宽度</param>
        /// <param name="height">拍摄图像时对应的高度</param>
        /// <param name="color">绘制使用的颜色</param>
        public int DrawRectEx(IntPtr hwnd, List<Point> drawAreaPtr, int width, int height, Color color)
        {
            // Only the first four points are used; for example, six points become points 0 to 3.
            if(drawAreaPtr.Count>4)
            {
                drawAreaPtr = drawAreaPtr.Take(4).ToList();
            }
            IntPtr drawAreaNtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbRectAreaArray)));
            LogisticsAPIStruct.VslbRectAreaArray areaArray = new LogisticsAPIStruct.VslbRectAreaArray();
            // Exactly one area is sent. szArea is given 100 entries even though only the first is
            // filled, because areaNum is 1.
            areaArray.areaNum = 1;
            areaArray.szArea = new LogisticsAPIStruct.VslbRectArea[100];
            areaArray.szArea[0].szPoint = new LogisticsAPIStruct.VslbPoint2D[4];
            // pointNum is always 4. With fewer than four input points, the unset entries keep zero
            // coordinates.
            areaArray.szArea[0].pointNum = 4;
            for (int i=0;i< drawAreaPtr.Count;i++)
            {
                LogisticsAPIStruct.VslbPoint2D point = new LogisticsAPIStruct.VslbPoint2D();
                point.x = drawAreaPtr[i].X;
                point.y = drawAreaPtr[i].Y;
                areaArray.szArea[0].szPoint[i] = point;
            }
            
            Marshal.StructureToPtr(areaArray, drawAreaNtr, true);           
            // Packs the colour with red in the low byte. For example, Color.Green (0,128,0) gives
            // 128<<8 = 32768, which is 0x008000.
            int rgb = color.R | color.G << 8 | color.B << 16;

            int ret = LogisticsAPI.vslbDrawRectEx(hwnd, drawAreaNtr, width, height, rgb);
            // The unmanaged block is freed right after the native draw, and the native return code
            // is passed back.
            Marshal.FreeHGlobal(drawAreaNtr);
            return ret;
        }
            #endregion
            /// 在数据库初始化之前调用
            /// <summary>
            /// 设置基础库服务速度
            /// </summary>
            /// 创建时间 2019-02-27 14:39:15
            /// 更新时间 2019-02-27 14:39:15
            /// <summary>
            /// <param name="Vx">皮带速度米/秒</param >
            /// <param name="Vy">设备速度米/秒</param> 
            public int updateSpeed(double Vx, double Vy)
        {
            // The speeds are copied into a temporary unmanaged struct for the call and freed
            // afterwards. The native return code is passed back unchanged.
            IntPtr speedPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbSpeedInfo)));
            LogisticsAPIStruct.VslbSpeedInfo speedInfo = new LogisticsAPIStruct.VslbSpeedInfo() { Vx = Vx, Vy = Vy };
            Marshal.StructureToPtr(speedInfo, speedPtr, true);
            int ret = LogisticsAPI.vslbUpdateSpeed(m_handle, speedPtr);
            Marshal.FreeHGlobal(speedPtr);
            return ret;
        }

        /// <summary>
        /// 绑定相机实时条码数据回调
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 绑定VSLB_APP_CALLBACK_BARCODE_INFO回调; 
        /// 参数callbackCB 回调函数，NULL时无效
        /// 区别 ： 与BindCallForResult相对，BindCallForResult：阻塞后的数据，不完整，中间值
        /// BindCallForReal：实时数据返回
        /// 可靠性评价C，根据需要调用
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool AttachRealCodeInfoCB()
        {
            // Writes a trace line to the console on every attach.
            Console.WriteLine("[AttachRealCodeInfoCB] attach.");
            
            
            
            // The delegate is stored in realCodeInfoCB, which keeps it reachable and lets
            // DetachRealCodeInfoCB pass the same instance back.
            realCodeInfoCB = new LogisticsAPI.VslbRealCodeCB(RealCodeInfoCallBack);
            if (LogisticsAPI.vslbAttachRealCodeCB(m_handle, realCodeInfoCB) == -1)
            {
                
                return false;
            }
            return true;
        }

        /// <summary>
        /// 卸去实时条码数据回调
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 参数callbackCB 回调函数，NULL时无效
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachRealCodeInfoCB()
        {
            // Uses the delegate kept by AttachRealCodeInfoCB.
            if (LogisticsAPI.vslbDetachRealCodeCB(m_handle, realCodeInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定实时长宽高重量数据回调
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 绑定VSLB_APP_CALLBACK_REAL_VOLUME回调; 
        /// 参数callbackCB 回调函数，NULL时无效
        /// 可靠性评价C，根据需要调用
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool AttachRealVolumeInfoCB()
        {
            // The delegate is stored for DetachRealVolumeInfoCB; only -1 is treated as failure.
            realVolumeInfoCB = new LogisticsAPI.VslbRealVolumeCB(RealVolumeInfoCallBack);
            if (LogisticsAPI.vslbAttachRealVolumeCB(m_handle, realVolumeInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 卸去实时长宽高重量数据回调
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 参数callbackCB 回调函数，NULL时无效
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachRealVolumeInfoCB()
        {
            // Uses the delegate kept by AttachRealVolumeInfoCB.
            if (LogisticsAPI.vslbDetachRealVolumeCB(m_handle, realVolumeInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定实时接受重量数据回调
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 参数callbackCB 回调函数，NULL时无效
        /// 可靠性评价C，根据需要调用
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool AttachRealWeightInfoCB()
        {
            // The delegate is stored for DetachRealWeightInfoCB; only -1 is treated as failure.
            realWeightInfoCB = new LogisticsAPI.VslbRealWeightCB(RealWeightInfoCallBack);
            if (LogisticsAPI.vslbAttachRealWeightCB(m_handle, realWeightInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 卸去实时接受重量数据回调
        /// </summary>
        /// 创建时间 2015-4-12 01:58:55
        /// 更新时间 2015-4-12 01:58:55
        /// 参数callbackCB 回调函数，NULL时无效
        /// <returns type="整数">succeed为true,fail为false</returns>
        public bool DetachRealWeightInfoCB()
        {
            // Uses the delegate kept by AttachRealWeightInfoCB.
            if (LogisticsAPI.vslbDetachRealWeightCB(m_handle, realWeightInfoCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置工作相机信息,必须在初始化时调用
        /// </summary>
        /// 创建时间 2015-4-26 23:14:26
        /// 更新时间 2015-4-26 23:14:26
        /// /// 参数cameraInfoList 工作相机信息列表
        /// <returns>成功返回true,失败返回false</returns>
        public bool setWorkCam(IEnumerable<workCameraInfo> cameraInfoList, string cfgPath = "./Cfg/LogisticsBase.cfg")
        {
            // The input is enumerated once by Count() and again by each ElementAt call below, so
            // it should yield the same items every time.
            int CameraCount = cameraInfoList.Count();
            LogisticsAPIStruct.VslbWorkCameraInfo pInfo = new LogisticsAPIStruct.VslbWorkCameraInfo();
            // Caps the list at 32 cameras. For example, 40 inputs give cameraNum 32 and only the
            // first 32 are copied; unused slots in the 32-entry array stay at their defaults.
            pInfo.cameraNum = (uint)(CameraCount > 32 ? 32 : CameraCount);
            pInfo.cameraInfos = new LogisticsAPIStruct.VslbCamInfo[32];

            for (int i = 0; i < pInfo.cameraNum; i++)
            {
                workCameraInfo pCamInfo = cameraInfoList.ElementAt(i);
                pInfo.cameraInfos[i] = new LogisticsAPIStruct.VslbCamInfo()
                {
                    type = pCamInfo.type,
                    camInfo = pCamInfo.cameraInfo
                };
            }
            // This call takes no m_handle, only the marshalled struct and cfgPath. It returns true
            // only when the native result is exactly 0.
            IntPtr points = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbWorkCameraInfo)));
            Marshal.StructureToPtr(pInfo, points, true);
            return LogisticsAPI.vslbSetWorkCameraInfo(points, cfgPath) == 0 ? true : false ;
        }
    }
}
