// Stand-in for CefSharp's browser interfaces (IWebBrowser, IBrowser, IBrowserHost, IFrame) over a blank control.
using CefSharp.WinForms;
using Newtonsoft.Json;

namespace CefSharp
{
    public interface IWebBrowser
    {
        ILoadHandler LoadHandler { get; set; }
        IRequestHandler RequestHandler { get; set; }
        void Load(string url);
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        IBrowserHost GetHost();
        void Reload(bool ignoreCache = false);
        void ShowDevTools();
    }

    public interface IBrowserHost
    {
        /// <summary>True once ShowDevTools was called; the stand-in has no developer tools window.</summary>
        bool HasDevTools { get; }
        void ShowDevTools();
        void SendMouseClickEvent(int x, int y, MouseButtonType mouseButtonType, bool mouseUp, int clickCount, CefEventFlags modifiers);
    }

    public interface IFrame
    {
        string Url { get; }

        /// <summary>Recorded in the browser's PageCalls as name "script" with the code as a one-item JSON array.</summary>
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    internal class Browser : IBrowser, IBrowserHost, IFrame
    {
        private readonly ChromiumWebBrowser control;

        public Browser(ChromiumWebBrowser control)
        {
            this.control = control;
        }

        public IFrame MainFrame => this;
        public string Url { get; internal set; }
        public bool HasDevTools { get; private set; }

        public IBrowserHost GetHost() => this;

        public void Reload(bool ignoreCache = false) => control.Load(control.Address);

        public void ShowDevTools() => HasDevTools = true;

        // A blank page has nothing to click.
        public void SendMouseClickEvent(int x, int y, MouseButtonType mouseButtonType, bool mouseUp, int clickCount, CefEventFlags modifiers)
        {
        }

        public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
        {
            control.Push("script", JsonConvert.SerializeObject(new[] { code }));
        }
    }
}
