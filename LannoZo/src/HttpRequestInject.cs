/*
 * Extension methods that expose an HttpRequestCore to the page as obj_HttpRequest_Core. One
 * creates and returns a new instance; the other binds an instance the caller already holds.
 */
namespace LannoZo
{
    public static class HttpRequestInject
    {
        public static HttpRequestCore BindHttpRequestCore(this NorrarelWebView webView)
        {
            HttpRequestCore core = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", core);
            return core;
        }

        public static void BindHttpRequestCore(this NorrarelWebView webView, HttpRequestCore core)
        {
            webView.BindObj("obj_HttpRequest_Core", core);
        }
    }
}
