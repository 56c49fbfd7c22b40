// Stand-in for CefSharp.WinForms.ChromiumWebBrowser: a blank control in place of the embedded Chromium browser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    /// <summary>
    /// Shows nothing. As in CefSharp, the browser is initialised when the control's handle is created and then
    /// loads the address given to the constructor; Load afterwards loads at once. A load asks the address for its
    /// status (HTTP GET for http/https, the file's presence for a file address or path; the #route is the page's
    /// own) and tells the handlers as a loaded page would: OnLoadingStateChange, OnFrameLoadStart, the request
    /// handler's resource handler (OnResourceResponse with the status) or OnLoadError when nothing answered,
    /// OnFrameLoadEnd, OnLoadingStateChange. What .NET pushes to the page is kept in order in PageCalls.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly Browser browser;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            browser = new Browser(this);
            JavascriptObjectRepository = new JavascriptObjectRepository(this);
        }

        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; }
        public ILoadHandler LoadHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }

        /// <summary>
        /// Every IJavascriptCallback.ExecuteAsync and frame script of this browser, in order; lock it to read while
        /// pushes may still come.
        /// </summary>
        public List<PageCall> PageCalls { get; } = new List<PageCall>();

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;

        /// <summary>Raised when a frame has finished loading, after the load handler's OnFrameLoadEnd.</summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public IBrowser GetBrowser() => browser;

        public void Load(string url)
        {
            Address = url;
            if (IsBrowserInitialized)
            {
                Navigate(url);
            }
        }

        public void Reload(bool ignoreCache) => browser.Reload(ignoreCache);

        public void ShowDevTools() => browser.ShowDevTools();

        /// <summary>A console message from the page (console.log), raised as CefSharp does.</summary>
        public void OnConsoleMessage(ConsoleMessageEventArgs args) => ConsoleMessage?.Invoke(this, args);

        internal void Push(string name, string json)
        {
            lock (PageCalls)
            {
                PageCalls.Add(new PageCall(name, json));
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IsBrowserInitialized = true;
            if (!string.IsNullOrEmpty(Address))
            {
                Navigate(Address);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            KeyboardHandler?.OnKeyEvent(this, browser, KeyType.RawKeyDown, (int)e.KeyCode, 0, Flags(e), false);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            KeyboardHandler?.OnKeyEvent(this, browser, KeyType.KeyUp, (int)e.KeyCode, 0, Flags(e), false);
        }

        private static CefEventFlags Flags(KeyEventArgs e)
        {
            return (e.Shift ? CefEventFlags.ShiftDown : 0) | (e.Control ? CefEventFlags.ControlDown : 0) | (e.Alt ? CefEventFlags.AltDown : 0);
        }

        private void Navigate(string url)
        {
            browser.Url = url;
            LoadHandler?.OnLoadingStateChange(this, new LoadingStateChangedEventArgs(browser, true));
            LoadHandler?.OnFrameLoadStart(this, new FrameLoadStartEventArgs(browser, browser, url));
            var request = new Request { Url = url };
            bool disableDefaultHandling = false;
            var resourceHandler = RequestHandler?.GetResourceRequestHandler(this, browser, browser, request, true, false, url, ref disableDefaultHandling);
            int status = Status(url);
            if (status > 0)
            {
                resourceHandler?.OnResourceResponse(this, browser, browser, request, new Response { StatusCode = status });
            }
            else
            {
                LoadHandler?.OnLoadError(this, new LoadErrorEventArgs(browser, browser, "ERR_FAILED", url));
            }
            var loadEnd = new FrameLoadEndEventArgs(browser, browser, url, status);
            LoadHandler?.OnFrameLoadEnd(this, loadEnd);
            FrameLoadEnd?.Invoke(this, loadEnd);
            LoadHandler?.OnLoadingStateChange(this, new LoadingStateChangedEventArgs(browser, false));
        }

        /// <summary>The address's response status, 0 when nothing answered.</summary>
        private static int Status(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    using (var response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                    {
                        return (int)response.StatusCode;
                    }
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse response)
                {
                    using (response)
                    {
                        return (int)response.StatusCode;
                    }
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            var path = url.Split('#')[0];
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(path).LocalPath;
            }
            return path.Length > 0 && File.Exists(path) ? 200 : 0;
        }
    }
}
