using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Client
{
    /// <summary>
    /// WEB请求API对象，客户端向服务器发起API请求
    /// </summary>
    public class ApiWebRequest : IApiWebRequest
    {
        private readonly List<IApiRequestData> listData = new List<IApiRequestData>();

        public ApiWebRequest()
        {
            this.Route = new ApiRoute();
            this.Method = ApiMethod.Get;
            this.Encoding = Encoding.UTF8;
            this.Accept = "application/json";
            // In milliseconds: 100000 is 100 seconds.
            this.Timeout = 100000;
            // MinValue means no If-Modified-Since header is sent (see GetResponse).
            this.IfModifiedSince = DateTime.MinValue;
            this.Headers = new NameValueCollection();
            this.Cookies = new CookieCollection();
        }

        public string Accept { get; set; }

        public ApiRoute Route { get; }

        public ApiMethod Method { get; set; }

        public DateTime IfModifiedSince { get; set; }

        public string ContentType { get; set; }

        public byte[] ContentBytes { get; set; }

        public Encoding Encoding { get; set; }

        public int Timeout { get; set; }

        public NameValueCollection Headers { get; }

        public CookieCollection Cookies { get; }

        /// <summary>
        /// 使用ETag（仅GET）
        /// </summary>
        public bool UseETag { get; set; }

        /// <summary>
        /// 添加附加数据
        /// </summary>
        public void AddData(IApiRequestData data)
        {
            this.listData.Add(data);
        }

        /// <summary>
        /// 将所有附加数据写入请求
        /// </summary>
        public void DataFlush()
        {
            // Each item writes itself into this request. Run this before GetResponse, and only
            // once, or the data is written twice.
            foreach (IApiRequestData data in this.listData)
            {
                data.Write(this);
            }
        }

        public IApiWebResponse GetResponse(Type resultType)
        {
            string url = this.Route.BuildUrl(this.Encoding);
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            // Enum name upper-cased as the HTTP verb, e.g. Post becomes POST.
            webRequest.Method = this.Method.ToString().ToUpper();
            webRequest.Timeout = this.Timeout;
            webRequest.Accept = this.Accept;
            if (this.IfModifiedSince != DateTime.MinValue) webRequest.IfModifiedSince = this.IfModifiedSince;
            foreach (string key in this.Headers.AllKeys)
            {
                webRequest.Headers.Add(key, this.Headers[key]);
            }
            // A new container per request. Only name and value are copied, so every cookie takes
            // the request URI as its domain and path.
            webRequest.CookieContainer = new CookieContainer();
            foreach (Cookie cookie in this.Cookies)
            {
                webRequest.CookieContainer.Add(webRequest.RequestUri, new Cookie(cookie.Name, cookie.Value));
            }

            HttpWebResponse webResponse;
            try
            {
                // A body is sent only when ContentBytes is set. ContentLength has to be set before
                // the request stream is opened.
                if (this.ContentBytes != null)
                {
                    webRequest.ContentType = this.ContentType;
                    webRequest.ContentLength = this.ContentBytes.Length;
                    using (Stream stream = webRequest.GetRequestStream())
                    {
                        stream.Write(this.ContentBytes, 0, this.ContentBytes.Length);
                    }
                }
                webResponse = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                // No response means the request never got an HTTP answer. Wrapper exceptions are
                // unwrapped so the message shows the underlying cause.
                if (ex.Response == null)
                {
                    Exception exCause = ex;
                    while (exCause is ShellException || exCause is TargetInvocationException)
                    {
                        exCause = exCause.InnerException;
                    }
                    throw new WarnException(ResID._1170002, R.G(ResID._117009001, "") + exCause.Message, ex);
                }
                // An HTTP error status still carries a response, which is parsed like a success so
                // the caller gets the server's result.
                webResponse = (HttpWebResponse)ex.Response;
            }

            // ApiWebResponse reads the whole body in its constructor, so the web response can be
            // disposed right after.
            using (webResponse)
            {
                return new ApiWebResponse(webResponse, resultType);
            }
        }

        /// <summary>
        /// Lists method, URL, content type and headers; cookies and body are left out.
        /// </summary>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Request: {");
            sb.AppendLine(string.Format("    Method: {0}", this.Method));
            sb.AppendLine("    Url: " + this.Route.BuildUrl(this.Encoding));
            sb.AppendLine("    ContentType: " + this.ContentType);
            sb.AppendLine("    Headers: {");
            foreach (string key in this.Headers.AllKeys)
            {
                sb.AppendLine("        " + key + ": " + this.Headers[key]);
            }
            sb.AppendLine("    }");
            sb.AppendLine("}");
            sb.AppendLine(this.Route.Debug());
            return sb.ToString();
        }
    }
}
