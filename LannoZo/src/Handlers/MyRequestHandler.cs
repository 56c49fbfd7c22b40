/*
 * Returns one shared MyResourceRequestHandler for every request and owns the status dictionary and
 * IsLocal flag that MyLoadHandler reads and resets.
 */
using CefSharp;
using CefSharp.Handler;
using System.Collections.Generic;

namespace LannoZo.Handlers
{
    public class MyRequestHandler : RequestHandler
    {
        public readonly Dictionary<string, int> _responses = new Dictionary<string, int>();
        private readonly MyResourceRequestHandler resourceRequestHandler;

        public MyRequestHandler()
        {
            // The same dictionary instance is handed over, so whatever the resource handler
            // records is what MyLoadHandler sees.
            resourceRequestHandler = new MyResourceRequestHandler(_responses);
        }

        public bool IsLocal = false;

        protected override IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return resourceRequestHandler;
        }
    }
}
