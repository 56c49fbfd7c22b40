/*
 * Decides whether the OS is Windows 8 / Server 2012 or newer by comparing Environment.OSVersion
 * against version 6.2.9200. The struct mirrors the native OSVERSIONINFOEX for the GetVersionEx
 * call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace RaltaTix.DataCollector {
    public class OperatingSystemUtils {
        [DllImport("kernel32.dll")]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        public static bool IsWin8OrNewer() {
            // Win2012 Major6, Win8 Minor2
            var isWin8OrNewer = new Version(6, 2, 9200, 0);
            var osVer = Environment.OSVersion.Version;

            var osVersionInfo = new OSVERSIONINFOEX();
            // GetVersionEx requires the size field to be set to the struct's marshalled size
            // before the call.
            osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

            GetVersionEx(ref osVersionInfo);

            return (osVer >= isWin8OrNewer);
        }

        #region Struct/Const

        /// <summary>
        /// Field order and sizes must match the native structure, with szCSDVersion as a fixed
        /// 128-character buffer, or the call reads and writes the wrong offsets.
        /// </summary>
        public struct OSVERSIONINFOEX {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;

            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        #endregion
    }
}
