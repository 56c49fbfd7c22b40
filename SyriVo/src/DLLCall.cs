using System;
using System.Runtime.InteropServices;

namespace SyriVo
{
    /// <summary>
    /// 读码相机库BarcodeSdk的导出函数
    /// </summary>
    internal static class DLLCall
    {
        /// <summary>
        /// Resolved by file name on the first call. BarcodeSdk.dll must be on the process DLL
        /// search path, such as the executable folder.
        /// </summary>
        private const string Dll = "BarcodeSdk.dll";

        /// <summary>
        /// No CallingConvention is given, so the platform default applies. On x86 the native
        /// exports must use stdcall.
        /// </summary>
        [DllImport(Dll)] internal static extern int BarcodeSdk_StartReadCodeSystem();
        [DllImport(Dll)] internal static extern int BarcodeSdk_StartReadCodeSystemForQuickScan();
        [DllImport(Dll)] internal static extern void BarcodeSdk_StopReadCodeSystem();

        /// <summary>
        /// The caller must keep every delegate passed to a Register call referenced (for example in
        /// a field) while the SDK may call back. The marshalled function pointer does not stop the
        /// garbage collector from collecting the delegate.
        /// </summary>
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterDataLosingCallback(DataLosingCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterQuickScanEventPackageResultCallback(ReadCodeCallBack callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterPackageResultCallback(ReadCodeCallBack callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterCameraStateCallback(StateCallBack callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterCameraReadRateDetailCallback(PackageRecognizeCallBack callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterPanoramaStateCallback(SingleStateCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterPanoramaImageCallback(PanoramaImageHandler callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterTriggerEventCallback(TriggerEventHandler callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterReadCodeSystemStateCallback(ReadCodeSystemStateDelegate callback, IntPtr userData);
        /// <summary>
        /// The entry point is matched by this exact method name, Reigster included, so renaming it
        /// breaks the lookup.
        /// </summary>
        [DllImport(Dll)] internal static extern void BarcodeSdk_ReigsterAllCameraInfoCallback(AllCameraInfoHandler callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterVolumeCameraStateCallback(SingleStateCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterWeightDeviceStateCallback(SingleStateCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterFtpStateCallback(SingleStateCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterTriggerEventWithTriggerTimeCallback(TriggerWithTriggerTimeEventHandler callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterReadCoderDelayImageCallback(GetReadCodeSystemDelayImageCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterPackageResultWithAllImagesCallback(ReadCodeCallBackWithAllImages callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterQuickScanEventPackageResultNewMethodCallback(ReadCodeCallBackWithAllImages callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterForPackUnitPackageResultCallback(PackUnitResultCallback callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterSomeCameraNotFoundCallback(NotFoundCameraEventHandler callback, IntPtr userData);
        [DllImport(Dll)] internal static extern void BarcodeSdk_RegisterSaveImageFullPathCallback(SaveImageFullPathEventHandler callback, IntPtr userData);

        /// <summary>
        /// velocity is an unsigned 16-bit value, so it is limited to 0–65535.
        /// </summary>
        [DllImport(Dll)] internal static extern void BarcodeSdk_UpdateDNSpeed(ushort velocity, int reserved);
        [DllImport(Dll)] internal static extern void BarcodeSdk_ResolveSdkVersion(ref BarcodeSdk_Version version);
        [DllImport(Dll)] internal static extern void BarcodeSdk_SetTriggerId(uint id);
        /// <summary>
        /// These two use the Barcode_ prefix, not BarcodeSdk_. The name must match the export
        /// exactly.
        /// </summary>
        [DllImport(Dll)] internal static extern void Barcode_SetBarcodeRules(ref BarcodeSdkCodeRulesCpp rules);
        [DllImport(Dll)] internal static extern void Barcode_SetBarcodeConfig(ref BarcodeSdkConfigCpp config);
        /// <summary>
        /// Both arguments are passed by ref so the native side fills the names and the count in
        /// place.
        /// </summary>
        [DllImport(Dll)] internal static extern void BarcodeSdk_GetAllCameraNames(ref SearchedCameraNames names, ref int count);
        [DllImport(Dll)] internal static extern void BarcodeSdk_ResolveAllTaskCountToProcess();
        /// <summary>
        /// The caller passes a pointer to memory it keeps valid for the call, together with its
        /// length.
        /// </summary>
        [DllImport(Dll)] internal static extern void BarcodeSdk_SendNoreadTimespan(IntPtr timespan, int len);
    }
}
