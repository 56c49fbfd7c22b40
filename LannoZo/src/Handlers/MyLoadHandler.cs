/*
 * Falls back to a local page when loading goes wrong. After each frame finishes loading, it reads
 * the status dictionary held by the browser's MyRequestHandler. If that dictionary is empty, or it
 * holds a code of 400 or above while the handler is not yet local, the handler switches to local
 * mode and this class loads the back URL.
 */
using CefSharp;
using System.Linq;

namespace LannoZo.Handlers
{
    public class MyLoadHandler : ILoadHandler
    {
        private readonly string _backUrl;
        public MyLoadHandler(string backUrl)
        {
            _backUrl = backUrl;
        }

        public void OnLoadingStateChange(IWebBrowser chromiumWebBrowser, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }

        public void OnFrameLoadStart(IWebBrowser chromiumWebBrowser, FrameLoadStartEventArgs frameLoadStartArgs)
        {
        }

        public void OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            if (chromiumWebBrowser.RequestHandler is MyRequestHandler handler)
            {
                var isError = handler._responses.Any(f => f.Value >= 400 && f.Value != 0);
                // An empty dictionary triggers the fallback even in local mode, but error codes
                // trigger it only while IsLocal is false. For example, {a:200, b:404} with IsLocal
                // false loads the back URL once.
                if (handler._responses.Count == 0 || (isError && handler.IsLocal == false))
                {
                    handler.IsLocal = true;
                    // Clearing makes the next page's check start from nothing recorded.
                    handler._responses.Clear();
                    chromiumWebBrowser.Load(_backUrl);
                }
            }
        }

        public void OnLoadError(IWebBrowser chromiumWebBrowser, LoadErrorEventArgs loadErrorArgs)
        {
        }
    }
}
