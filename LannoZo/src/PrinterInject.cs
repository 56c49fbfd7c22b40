/*
 * Extension methods that bind a PrinterCore to the page as obj_Printer_Core. One creates and
 * returns a new instance; the other binds one the caller supplies.
 */
namespace LannoZo
{
    public static class PrinterInject
    {
        public static PrinterCore BindPrinterCore(this NorrarelWebView webView)
        {
            PrinterCore core = new PrinterCore();
            webView.BindObj("obj_Printer_Core", core);
            return core;
        }

        public static void BindPrinterCore(this NorrarelWebView webView, PrinterCore core)
        {
            webView.BindObj("obj_Printer_Core", core);
        }
    }
}
