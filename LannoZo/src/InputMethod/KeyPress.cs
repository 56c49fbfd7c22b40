using System.Runtime.InteropServices;

namespace LannoZo.InputMethod
{
    /// <summary>
    /// Simulated key presses for switching the input method.
    /// </summary>
    public static class KeyPress
    {
        private const byte VK_SHIFT = 0x10;
        private const byte VK_MENU = 0x12;
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        /// <summary>
        /// 模拟按下Shift+Alt，切换到下一个输入法
        /// </summary>
        public static void button_ShiftAlt()
        {
            // Keys are released in the reverse order of pressing, so the system sees a Shift+Alt
            // chord and neither key stays held. What it switches to depends on the system's
            // input-switch hotkey.
            keybd_event(VK_SHIFT, 0, 0, 0);
            keybd_event(VK_MENU, 0, 0, 0);
            keybd_event(VK_MENU, 0, KEYEVENTF_KEYUP, 0);
            keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, 0);
        }
    }
}
