using System;
using System.Runtime.InteropServices;

namespace Camera
{
    /// <summary>
    /// 相机设备信息（CameraState.CameraPtr 指向它，CodeReader.GetTheCamera 读取）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CameraDeviceInfo
    {
        /// <summary>
        /// Field order and the ANSI fixed sizes set the native layout CodeReader writes with
        /// StructureToPtr; reordering changes what readers of CameraPtr see.
        /// </summary>
        public uint nMacAddrHigh;
        public uint nMacAddrLow;
        /// <summary>
        /// Each name is an inline 64-byte field; longer strings are cut to fit with a terminating
        /// zero.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;
        /// <summary>
        /// Must hold 4 elements when marshalled; GetCameraStatus supplies new uint[4].
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }

    /// <summary>
    /// 相机列表：个数及每台相机的设备信息
    /// </summary>
    public struct CameraList
    {
        public uint nDeviceNum;
        /// <summary>
        /// Pointers to the per-camera blocks from CodeReader; nDeviceNum equals their count.
        /// </summary>
        public IntPtr[] pstCamInfo;
    }
}
