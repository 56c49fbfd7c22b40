using System.Runtime.InteropServices;

namespace RaltaTix.DataCollector {
    /// <summary>
    /// 屏幕保护设置（user32 SystemParametersInfo）
    /// </summary>
    public class ScreenSaver {
        private const int SPI_GETSCREENSAVETIMEOUT = 14;
        private const int SPI_GETSCREENSAVEACTIVE = 16;

        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(int uAction, int uParam, ref int lpvParam, int flags);

        /// <summary>
        /// 是否启用了屏幕保护
        /// </summary>
        public static bool GetScreenSaverActive() {
            int active = 0;
            SystemParametersInfo(SPI_GETSCREENSAVEACTIVE, 0, ref active, 0);
            return active != 0;
        }

        /// <summary>
        /// 屏幕保护等待时间（秒）
        /// </summary>
        public static int GetScreenSaverTimeout() {
            int timeout = 0;
            SystemParametersInfo(SPI_GETSCREENSAVETIMEOUT, 0, ref timeout, 0);
            return timeout;
        }
    }
}
