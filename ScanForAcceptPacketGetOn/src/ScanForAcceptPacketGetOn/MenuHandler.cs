/*
 * Suppresses the right-click menu in CefSharp. Every item is cleared before the menu is shown, and
 * the other callbacks return false, so CEF keeps its default handling.
 */
using CefSharp;
using PostSharp.Aspects;
using System.Windows.Forms;

namespace ScanForAcceptPacketGetOn {
    internal class MenuHandler : IContextMenuHandler {


        void IContextMenuHandler.OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model) {
            // With an empty model, CEF shows no menu.
            model.Clear();
        }

        bool IContextMenuHandler.OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags) {
            return false;
        }

        void IContextMenuHandler.OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame) {
        }

        bool IContextMenuHandler.RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback) {
            return false;
        }
    }
}
