// Stand-in for CefSharp.CefSharpSettings: the global switches the code sets before creating a browser.
namespace CefSharp
{
    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }

        /// <summary>
        /// Synchronous binding (Register with isAsync false) needs this set first, as in CefSharp.
        /// </summary>
        public static bool WcfEnabled { get; set; }
    }
}
