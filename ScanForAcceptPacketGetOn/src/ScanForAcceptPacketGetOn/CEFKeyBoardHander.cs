/*
 * Handles browser key events so that releasing F12 opens developer tools and releasing F5 reloads
 * the page.
 */
using CefSharp;
using System;
using System.Windows.Forms;

namespace ScanForAcceptPacketGetOn {
    public class CEFKeyBoardHander : IKeyboardHandler {

        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey) {
            // Only key-up events act, and codes with no Keys member are skipped. The cache is
            // bypassed only when Control is the sole modifier, because the flags are compared for
            // equality.
            if (type == KeyType.KeyUp && Enum.IsDefined(typeof(Keys), windowsKeyCode)) {
                var key = (Keys)windowsKeyCode;
                if (key == Keys.F12) {
                    browser.ShowDevTools();
                } else if (key == Keys.F5) {
                    // Ctrl+F5 重新加载并忽略缓存
                    browser.Reload(modifiers == CefEventFlags.ControlDown);
                }
            }
            return false;
        }

        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut) {
            return false;
        }
    }
}
