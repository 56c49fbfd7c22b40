using System;
using System.Runtime.InteropServices;

namespace RenreTro
{
    /// <summary>
    /// 海康网络摄像机 SDK（HCNetSDK）：OSD 叠加字符用到的接口和结构
    /// </summary>
    public class CHCNetSDK
    {
        private const string HCNetSDKDll = "HCNetSDK.dll";

        public const int MAX_STRINGNUM_V30 = 8;
        public const uint NET_DVR_GET_SHOWSTRING_V30 = 1030;
        public const uint NET_DVR_SET_SHOWSTRING_V30 = 1031;

        /// <summary>
        /// Field order and sizes must match the native struct exactly. These structs are passed by
        /// pointer, so one reordered field shifts everything after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NET_DVR_SHOWSTRINGINFO
        {
            public ushort wShowString;
            public ushort wStringSize;
            public ushort wShowStringTopLeftX;
            public ushort wShowStringTopLeftY;
            /// <summary>
            /// ByValTStr with SizeConst 44 reserves 44 bytes inline. With the terminator, at most
            /// 43 ANSI characters fit, and longer text is cut.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 44)]
            public string sString;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_SHOWSTRING_V30
        {
            public uint dwSize;
            /// <summary>
            /// The array must hold exactly MAX_STRINGNUM_V30 (8) entries when marshaled, or
            /// StructureToPtr throws.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_STRINGNUM_V30, ArraySubType = UnmanagedType.Struct)]
            public NET_DVR_SHOWSTRINGINFO[] struStringInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_XML_CONFIG_INPUT
        {
            public uint dwSize;
            public IntPtr lpRequestUrl;
            public uint dwRequestUrlLen;
            public IntPtr lpInBuffer;
            public uint dwInBufferSize;
            public uint dwRecvTimeOut;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_XML_CONFIG_OUTPUT
        {
            public uint dwSize;
            public IntPtr lpOutBuffer;
            public uint dwOutBufferSize;
            public uint dwReturnedXMLSize;
            public IntPtr lpStatusBuffer;
            public uint dwStatusSize;
        }

        /// <summary>
        /// A bool return marshals as a 4-byte Win32 BOOL, which is the default for bool.
        /// </summary>
        [DllImport(HCNetSDKDll)]
        public static extern uint NET_DVR_GetLastError();

        /// <summary>
        /// lpBytesReturned receives the number of bytes the call wrote into lpOutBuffer.
        /// </summary>
        [DllImport(HCNetSDKDll)]
        public static extern bool NET_DVR_GetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpOutBuffer, uint dwOutBufferSize, ref uint lpBytesReturned);

        [DllImport(HCNetSDKDll)]
        public static extern bool NET_DVR_SetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpInBuffer, uint dwInBufferSize);

        [DllImport(HCNetSDKDll)]
        public static extern bool NET_DVR_STDXMLConfig(int lUserID, ref NET_DVR_XML_CONFIG_INPUT lpInputParam, ref NET_DVR_XML_CONFIG_OUTPUT lpOutputParam);
    }
}
