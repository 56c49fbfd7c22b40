using System;
using System.Runtime.InteropServices;

namespace FENBEVIA
{
    public static class ToolsOpearation
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// 用服务器时间（毫秒时间戳）刷新本地时间
        /// </summary>
        public static bool RefreshLoaclTime(long time)
        {
            // SetLocalTime takes local wall-clock time, so the UTC instant is converted first.
            var local = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(time).ToLocalTime();
            var st = new SYSTEMTIME
            {
                wYear = (ushort)local.Year, wMonth = (ushort)local.Month, wDayOfWeek = (ushort)local.DayOfWeek,
                wDay = (ushort)local.Day, wHour = (ushort)local.Hour, wMinute = (ushort)local.Minute,
                wSecond = (ushort)local.Second, wMilliseconds = (ushort)local.Millisecond
            };
            // Returns false when Windows refuses the change, for instance without the system-time
            // privilege; the cause is in the last Win32 error.
            return SetLocalTime(ref st);
        }
    }
}
