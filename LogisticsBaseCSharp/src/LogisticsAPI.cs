/*
 * Declares P/Invoke entry points into the native LogisticsBase64.dll library and kernel32's
 * RtlMoveMemory, plus the stdcall delegate types the native side calls back through.
 * vslbCreateBaseApp returns an IntPtr, and most other entry points take an IntPtr as their first
 * argument, so one native instance is passed through the init, run, camera parameter,
 * attach/detach and teardown calls. Callbacks are registered by passing delegate instances to the
 * Attach functions. The runtime gives native code a function pointer that stays valid only while
 * the delegate is reachable from managed code, so callers must keep a reference to each attached
 * delegate until it is detached.
 */
using System;
using System.Runtime.InteropServices;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// LogosticsBaseApp API 接口 
    /// </summary>
    public static class LogisticsAPI
    {
        /// <summary>
        /// RtlMoveMemory copies len bytes from pSrc to pDst, so len is a byte count, not an element
        /// count. Both pointers must address at least len bytes. The CharSet setting has no effect
        /// here because no string is passed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Ansi)]
        public static extern void CopyMemory(IntPtr pDst, IntPtr pSrc, int len);
        #region 外部动态库函数声明
        /// <summary>
        /// The only result is the returned IntPtr; no status code comes back and SetLastError is
        /// not requested.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbCreateBaseApp", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr vslbCreateBaseApp();

        /// <summary>
        /// cfgPath is marshaled as an ANSI char* because the DllImport CharSet defaults to Ansi, so
        /// characters outside the current code page do not reach native code intact. The Boolean is
        /// marshaled as a 4-byte Win32 BOOL. The false default applies only to C# callers; native
        /// code always receives a value.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbInitBaseApp", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbInitBaseApp(IntPtr handle, String cfgPath, Boolean handInMode = false);

        /// <summary>
        /// procRunCB is turned into a native function pointer for this call. The delegate must stay
        /// referenced for as long as native code may invoke it, not just for the duration of
        /// vslbRun.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbRun", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbRun(IntPtr handle, VslbRunResultCB procRunCB);

        /// <summary>
        /// Attach and Detach take the same delegate type. Passing the same delegate instance to
        /// Detach yields the same function pointer. A new instance, even one wrapping the same
        /// method, marshals to a different pointer.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachCameraDisconnectCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachCameraDisconnectCB(IntPtr handle, VslbCameraDisconnectCB procCameraDisconnectCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachCameraDisconnectCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachCameraDisconnectCB(IntPtr handle, VslbCameraDisconnectCB procCameraDisconnectCB);

        /// <summary>
        /// barcode is marshaled as ANSI, and mode is passed through as a plain int.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetStopSignal", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetStopSignal(IntPtr handle, String barcode, int mode);

        /// <summary>
        /// Unlike vslbStop and vslbFiniBaseApp, this returns void, so teardown reports no status.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDestroyBaseApp", CallingConvention = CallingConvention.StdCall)]
        public static extern void vslbDestroyBaseApp(IntPtr handle);

        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbStop", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbStop(IntPtr handle);

        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbFiniBaseApp", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbFiniBaseApp(IntPtr handle);

        /// <summary>
        /// Registers a VslbRealErrorInfoCB; the same reference-lifetime rule as the other Attach
        /// calls applies.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachRealErrorInfoCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachRealErrorInfoCB(IntPtr handle, VslbRealErrorInfoCB procRealErrorInfoCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachRealErrorInfoCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachRealErrorInfoCB(IntPtr handle, VslbRealErrorInfoCB procRealErrorInfoCB);

        /// <summary>
        /// The result is a raw IntPtr, so the marshaler neither converts nor frees it; the caller
        /// must read it explicitly. The ref struct is passed as a pointer, and its contents are
        /// copied back after the call, so native writes to vslbCameraTagsArray are visible to the
        /// caller.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetWorkCameraKey", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr vslbGetWorkCameraKey(IntPtr handle, int indexCam, ref LogisticsAPIStruct.VslbCameraTagsArray vslbCameraTagsArray);

        /// <summary>
        /// vslbCameraInfosArray is a caller-supplied unmanaged buffer that must be large enough for
        /// what native code writes. The Boolean return is read from a 4-byte BOOL, so any nonzero
        /// value becomes true.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetWorkCameraInfo", CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean vslbGetWorkCameraInfo(IntPtr handle, IntPtr vslbCameraInfosArray);

        /// <summary>
        /// Each camera setter and getter pair addresses a camera by indexCam. The setters take the
        /// new value as an int, and the getters return the value as an int.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetExposureTime", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetExposureTime(IntPtr handle, int indexCam, int exposureTimeN);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetExposureTime", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetExposureTime(IntPtr handle, int indexCam);

        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetGain", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetGain(IntPtr handle, int indexCam, int gainN);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetGain", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetGain(IntPtr handle, int indexCam);

        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetContrast", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetContrast(IntPtr handle, int indexCam, int contrastN);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetContrast", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetContrast(IntPtr handle, int indexCam);

        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetFrameRate", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetFrameRate(IntPtr handle, int indexCam, int frameRateN);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetFrameRate", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetFrameRate(IntPtr handle, int indexCam);

        /// <summary>
        /// Returns the camera count as an int.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbGetWorkCameraCount", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetWorkCameraCount(IntPtr handle);

        /// <summary>
        /// command is passed through unchanged as an int.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetSerialPortCommand", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetSerialPortCommand(IntPtr handle, int command);

        /// <summary>
        /// filePath and barcodeInfo are both marshaled as ANSI strings; sendMode is a plain int.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbWndSendMsg", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbWndSendMsg(IntPtr handle, String filePath, String barcodeInfo, int sendMode);

        /// <summary>
        /// Takes only an int command besides the handle.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetCameraIoOutput", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetCameraIoOutput(IntPtr handle, int command);

        /// <summary>
        /// The image callback receives ANSI strings and a ref struct; the delegate must stay
        /// referenced while attached.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachRealImageCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachRealImageCB(IntPtr handle, VslbRealImageCB realImageCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachRealImageCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachRealImageCB(IntPtr handle, VslbRealImageCB realImageCB);

        /// <summary>
        /// The delegate type returns an int, which goes back to native code from each callback
        /// invocation.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachAllCameraCodeinfoCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachAllCameraCodeinfoCB(IntPtr handle, VslbAllCameraCodeInfoCB allCameraCodeInfoCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachAllCameraCodeinfoCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachAllCameraCodeinfoCB(IntPtr handle, VslbAllCameraCodeInfoCB allCameraCodeInfoCB);

        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachIpcCombineInfoCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachIpcCombineInfoCB(IntPtr handle, VslbIpcCombineInfoCB ipcCombineInfoCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachIpcCombineInfoCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachIpcCombineInfoCB(IntPtr handle, VslbIpcCombineInfoCB ipcCombineInfoCB);

        /// <summary>
        /// Takes no arguments beyond the handle.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSoftTrigger", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSoftTrigger(IntPtr handle);

        /// <summary>
        /// The first argument is a window handle, not the app handle. The explicit LPStr marshaling
        /// for indicatorStr matches the Ansi default.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDrawImage", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDrawImage(IntPtr hwnd, IntPtr imageBits, [MarshalAs(UnmanagedType.LPStr)] String indicatorStr);

        /// <summary>
        /// drawAreaPtr is a raw pointer whose layout the caller must build; width and height are
        /// plain ints.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDrawRect", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDrawRect(IntPtr hwnd, IntPtr drawAreaPtr, int width, int height);

        /// <summary>
        /// Identical to vslbDrawRect except for the extra int color argument.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDrawRectEx", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDrawRectEx(IntPtr hwnd, IntPtr drawAreaPtr, int width, int height, int color);

        /// <summary>
        /// speedInfo is a raw pointer to caller-prepared memory.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbUpdateSpeed", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbUpdateSpeed(IntPtr handle, IntPtr speedInfo);

        /// <summary>
        /// Per-camera code callbacks; keep the delegate alive between Attach and Detach.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachRealCodeCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachRealCodeCB(IntPtr handle, VslbRealCodeCB procCodeInfoCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachRealCodeCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachRealCodeCB(IntPtr handle, VslbRealCodeCB procCodeInfoCB);

        /// <summary>
        /// Volume callback registration, with the same pairing and lifetime rules as the other
        /// Attach/Detach calls.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachRealVolumeCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachRealVolumeCB(IntPtr handle, VslbRealVolumeCB procVolumeInfoCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachRealVolumeCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachRealVolumeCB(IntPtr handle, VslbRealVolumeCB procVolumeInfoCB);

        /// <summary>
        /// Weight callback registration, with the same pairing and lifetime rules as the other
        /// Attach/Detach calls.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbAttachRealWeightCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachRealWeightCB(IntPtr handle, VslbRealWeightCB procRealWeightCB);
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbDetachRealWeightCB", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachRealWeightCB(IntPtr handle, VslbRealWeightCB procRealWeightCB);


        /// <summary>
        /// Takes no app handle. Its first argument is a raw pointer and its second is an ANSI
        /// config path, so it can be called independently of any instance.
        /// </summary>
        [DllImport("LogisticsBase64.dll", EntryPoint = "vslbSetWorkCameraInfo", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetWorkCameraInfo(IntPtr workCameraInfo, String cfgPath);
        #endregion

        #region 回调方法类型定义
        /// <summary>
        /// StdCall must match the native caller, or the stack is corrupted on return. With
        /// CharSet.Ansi, picKey is built from a native char* on each call. The ref parameter means
        /// native code passes a pointer to its struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRunResultCB(string picKey, ref LogisticsAPIStruct.VslbRunResult resultPtr);//IpcCode及缓存结果BarCode回调对外接口

        /// <summary>
        /// The int returned by the handler is passed back to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate int VslbAllCameraCodeInfoCB(ref LogisticsAPIStruct.AllCameraCodeInfo allCameraInfo);//所有相机条码信息回调

        /// <summary>
        /// Receives the combine info through a pointer, marshaled into the managed struct for the
        /// duration of the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate int VslbIpcCombineInfoCB(ref LogisticsAPIStruct.VslbIpcCombineInfo ipcCombineInfo);//合包回调（公用）

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRealCodeCB(ref LogisticsAPIStruct.VslbReadCodeInfo codeInfo);//独立相机结果回调

        /// <summary>
        /// Unlike the other callbacks, the struct arrives by value, so native code pushes a copy
        /// rather than a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbCameraDisconnectCB(LogisticsAPIStruct.VslbCameraTags cameraTag);//断开连接回调

        /// <summary>
        /// timeStamp is a 64-bit integer; both strings are converted from ANSI char* on each
        /// invocation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRealErrorInfoCB(Int64 timeStamp, String errorType, String errorContent);//调试日志回调

        /// <summary>
        /// cameraKey and cameraIp arrive as ANSI strings, and the image struct arrives through a
        /// pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRealImageCB(String cameraKey, String cameraIp, ref LogisticsAPIStruct.VslbImage image);//图片回调

        /// <summary>
        /// Receives the volume info through a pointer to the native struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRealVolumeCB(ref LogisticsAPIStruct.VslbVolumeInfo vloumeInfo);//体积回调

        /// <summary>
        /// The only argument is a 32-bit int weight passed by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRealWeightCB(int weight);//重量回调
        #endregion
    }
}
