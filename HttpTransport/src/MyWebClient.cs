/*
 * WebClient whose requests can take a timeout in milliseconds.
 */
using System;
using System.Net;

namespace HttpTransport
{
    public class MyWebClient : WebClient
    {
        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // Zero, the default, leaves the request's own timeouts in place; any other value sets
            // both the response timeout and the stream read/write timeout.
            if (Timeout != 0)
            {
                var webRequest = base.GetWebRequest(address);
                if (webRequest is HttpWebRequest httpWebRequest)
                {
                    httpWebRequest.Timeout = this.Timeout;
                    httpWebRequest.ReadWriteTimeout = this.Timeout;
                    return httpWebRequest;
                }
                // Non-HTTP requests are returned without a timeout applied.
                return webRequest;
            }

            return base.GetWebRequest(address);
        }
    }
}
