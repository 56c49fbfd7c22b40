/*
 * Extension methods that expose an ElectronicScreenCore to the page as obj_ElectronicScreen_Core.
 * One creates a new instance and returns it so the host can push states; the other binds an
 * instance the caller already holds.
 */
namespace LannoZo
{
    public static class ElectronicScreenInject
    {
        public static ElectronicScreenCore BindElectronicScreenCore(this NorrarelWebView webView)
        {
            ElectronicScreenCore core = new ElectronicScreenCore();
            webView.BindObj("obj_ElectronicScreen_Core", core);
            return core;
        }

        public static void BindElectronicScreenCore(this NorrarelWebView webView, ElectronicScreenCore core)
        {
            webView.BindObj("obj_ElectronicScreen_Core", core);
        }
    }
}
