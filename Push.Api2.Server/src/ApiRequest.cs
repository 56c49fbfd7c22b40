/*
 * Read-only view of one incoming request, filled from an ApiRequestCopy and given a new request
 * ID. GetData builds typed extra request data on first use and caches it per type for the rest of
 * the request. Debug renders method, content details, headers, form values, cookies and the route
 * as indented text, which ApiContext attaches in debug mode.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Push.Api2.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 输入接口
    /// </summary>
    public class ApiRequest : IApiRequest
    {
        #region Variable

        /// <summary>
        /// Keyed by the requested data Type; holds the single instance of each type that GetData
        /// produced.
        /// </summary>
        private Hashtable hashData;

        #endregion

        #region Construction

        public ApiRequest(ApiRequestCopy requestCopy)
        {
            // Properties take the copy's values as they are; the collections and the byte array
            // are references shared with the copy, not duplicated.
            this.Url = requestCopy.Url;
            this.Route = requestCopy.Route;
            this.Method = requestCopy.Method;
            this.ContentType = requestCopy.ContentType;
            this.ContentLength = requestCopy.ContentLength;
            this.Encoding = requestCopy.Encoding;
            this.AcceptTypes = requestCopy.AcceptTypes;
            this.UserAgent = requestCopy.UserAgent;
            this.UserHostName = requestCopy.UserHostName;
            this.UserHostAddress = requestCopy.UserHostAddress;
            // A new GUID in the N format, 32 hex digits without hyphens, so each ApiRequest gets
            // its own ID even when two are built from the same copy.
            this.RequestID = Guid.NewGuid().ToString("N");

            this.Data = requestCopy.Data;
            this.Form = requestCopy.Form;
            this.Headers = requestCopy.Headers;
            this.Cookies = requestCopy.Cookies;
            this.Files = requestCopy.Files;

            this.hashData = new Hashtable();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 提交路由的引用
        /// </summary>
        public Uri Url { get; }

        /// <summary>
        /// 提交路由
        /// </summary>
        public ApiRoute Route { get; }

        /// <summary>
        /// 请求方法
        /// </summary>
        public ApiMethod Method { get; }

        /// <summary>
        /// 即提交的数据类型，常见application/json， charset=utf-8， text/html
        /// </summary>
        public string ContentType { get; }

        /// <summary>
        /// 请求数据的长度
        /// </summary>
        public int ContentLength { get; }

        /// <summary>
        /// 请求数据的原始数据
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// 客户端的编码数据Encoding
        /// </summary>
        public Encoding Encoding { get; }

        /// <summary>
        /// 客户端所能接受的ContentType
        /// </summary>
        public string[] AcceptTypes { get; }

        /// <summary>
        /// 客户端标识，即客户端的浏览器类型
        /// </summary>
        public string UserAgent { get; }

        /// <summary>
        /// 客户端的主机名
        /// </summary>
        public string UserHostName { get; }

        /// <summary>
        /// 客户端的IP
        /// </summary>
        public string UserHostAddress { get; }

        /// <summary>
        /// 当前请求的唯一标识
        /// </summary>
        public string RequestID { get; }

        /// <summary>
        /// 客户端提交的Cookie值
        /// </summary>
        public CookieCollection Cookies { get; }

        /// <summary>
        /// 客户端提交的Headers值     
        /// </summary>
        public NameValueCollection Headers { get; }

        /// <summary>
        /// 客户端提交的FORM值
        /// </summary>
        public NameValueCollection Form { get; }

        /// <summary>
        /// 客户端提交的Files值
        /// </summary>
        public ApiFileCollection Files { get; }

        #endregion

        #region Method

        /// <summary>
        /// 获取附加数据
        /// </summary>
        /// <typeparam name="T">附加数据类型</typeparam>
        /// <returns>附加数据实例</returns>
        public T GetData<T>() where T : IApiRequestData, new()
        {
            Type dataType = typeof(T);
            // The first call for a type creates it and lets it read from this request; later calls
            // return the same cached instance without reading again. If Read throws, nothing is
            // cached and the next call tries again.
            if(!this.hashData.ContainsKey(dataType))
            {
                T data = new T();
                data.Read(this);
                this.hashData.Add(dataType, data);
            }

            return (T)this.hashData[dataType];
        }

        /// <summary>
        /// 生成Debug字符串
        /// </summary>
        /// <returns>Debug字符串</returns>
        public string Debug()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine("Request: {");
            strBuilder.AppendLine(string.Format("    Method: {0}", this.Method));
            strBuilder.AppendLine("    ContentType: " + this.ContentType);
            strBuilder.AppendLine(string.Format("    ContentLength: {0}", this.ContentLength));
            // Encoding, Headers, Form, Cookies and Route are dereferenced without null checks, so
            // all of them must be set before Debug is called.
            strBuilder.AppendLine("    Encoding: " + this.Encoding.EncodingName);
            // AcceptTypes are comma-joined when IsNotEmpty reports values; otherwise the line ends
            // after the label.
            strBuilder.AppendLine("    AcceptTypes: " + (this.AcceptTypes.IsNotEmpty() ? string.Join(",", this.AcceptTypes) : ""));
            strBuilder.AppendLine("    Headers: {");
            foreach (string key in this.Headers.Keys)
            {
                // Values are written in full, without the truncation that the log helpers in
                // ApiContext apply; the raw body and files are not included.
                strBuilder.AppendLine("        " + key + ": " + this.Headers[key]);
            }
            strBuilder.AppendLine("    }");

            strBuilder.AppendLine("    Form: {");
            foreach (string key in this.Form.Keys)
            {
                strBuilder.AppendLine("        " + key + ": " + this.Form[key]);
            }
            strBuilder.AppendLine("    }");

            strBuilder.AppendLine("    Cookies: {");
            foreach (Cookie cookie in this.Cookies)
            {
                strBuilder.AppendLine("        " + cookie.Name + ": " + cookie.Value);
            }
            strBuilder.AppendLine("    }");

            strBuilder.AppendLine("}");

            // The route's own debug text follows after the closing brace of the request block.
            strBuilder.AppendLine(this.Route.Debug());

            return strBuilder.ToString();
        }

        #endregion
    }
}
