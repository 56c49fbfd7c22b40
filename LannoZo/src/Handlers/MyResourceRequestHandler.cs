using CefSharp;
using CefSharp.Handler;
using System.Collections.Generic;

namespace LannoZo.Handlers
{
    /// <summary>
    /// Records the status code of each response by its URL in the dictionary MyRequestHandler shares with
    /// MyLoadHandler.
    /// </summary>
    public class MyResourceRequestHandler : ResourceRequestHandler
    {
        private readonly Dictionary<string, int> _responses;

        public MyResourceRequestHandler(Dictionary<string, int> responses)
        {
            _responses = responses;
        }

        protected override bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            lock (_responses)
            {
                _responses[request.Url] = response.StatusCode;
            }
            return false;
        }
    }
}
