// Stand-in for CefSharp.IJavascriptCallback: a page function handed to .NET; each call is recorded instead of run.
using System;
using System.Threading;
using System.Threading.Tasks;
using CefSharp.WinForms;
using Newtonsoft.Json;

namespace CefSharp
{
    public interface IJavascriptCallback : IDisposable
    {
        long Id { get; }
        bool CanExecute { get; }
        bool IsDisposed { get; }
        Task<JavascriptResponse> ExecuteAsync(params object[] parms);
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    /// <summary>
    /// One push from .NET to the page: the function's name and its arguments as a JSON array.
    /// </summary>
    public class PageCall
    {
        public PageCall(string name, string json)
        {
            Name = name;
            Json = json;
        }

        public string Name { get; }
        public string Json { get; }

        public override string ToString() => Name + Json;
    }

    /// <summary>
    /// The page function named <see cref="Name"/>; ExecuteAsync appends a PageCall to the browser's PageCalls.
    /// </summary>
    public class JavascriptCallback : IJavascriptCallback
    {
        private static long lastId;
        private readonly ChromiumWebBrowser browser;

        public JavascriptCallback(string name, ChromiumWebBrowser browser)
        {
            Name = name;
            this.browser = browser;
            Id = Interlocked.Increment(ref lastId);
        }

        public long Id { get; }
        public string Name { get; }
        public bool IsDisposed { get; private set; }
        public bool CanExecute => !IsDisposed;

        public Task<JavascriptResponse> ExecuteAsync(params object[] parms)
        {
            if (IsDisposed)
            {
                return Task.FromResult(new JavascriptResponse { Success = false, Message = "The callback has been disposed." });
            }
            browser.Push(Name, JsonConvert.SerializeObject(parms ?? new object[1]));
            return Task.FromResult(new JavascriptResponse { Success = true });
        }

        public void Dispose() => IsDisposed = true;
    }
}
