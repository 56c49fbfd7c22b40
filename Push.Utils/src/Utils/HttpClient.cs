/*
 * Thin HTTP helpers built on HttpWebRequest. DoGet, DoPostJson, DoPostXml, DoPostForms, DoPut and
 * DoDelete each build a request with a fixed timeout, an Accept header, a method and optional
 * extra headers, and write the body before any response is read. They all finish in DoRequest,
 * which sends the request and reads the reply as text. The text is re-encoded into an HttpResult.
 * A reply carrying an HTTP error status is returned like any other result, and only a failure with
 * no response at all becomes a WarnException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using Push.Core;

namespace Push.Utils
{
    /// <summary>http客户端</summary>
    public class HttpClient
    {
        /// <summary>
        /// Timeout in milliseconds for every request built here, so 100000 gives 100 seconds.
        /// </summary>
        private static readonly int DefaultTimeout = 100000;
        /// <summary>
        /// UTF-8 is used to encode every request body and to name the charset in Content-Type. It
        /// is also the fallback for decoding replies that declare no charset.
        /// </summary>
        private static readonly Encoding DefaultEncoding = Encoding.UTF8;

        /// <summary>创建Http请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <returns>返回HttpWebRequest</returns>
        public static HttpWebRequest Create(string url)
        {
            // For a URL whose scheme maps to another WebRequest type, such as ftp, the "as" cast
            // yields null. The "!" only silences the nullability warning, so callers would receive
            // null.
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            return webRequest!;
        }

        /// <summary>执行Http请求</summary>
        /// <param name="webRequest">HttpWebRequest</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoRequest(HttpWebRequest webRequest)
        {
            HttpWebResponse? webResponse;

            try
            {
                // ServerCertificateValidationCallback is a static, process-wide setting, so once
                // any https call passes here it applies to every later request in the process. The
                // callback accepts a certificate only when it has no SSL policy errors, and https
                // requests are sent as HTTP/1.0.
                if (webRequest.RequestUri.Scheme.IsEqual("https"))
                {
                    ServicePointManager.ServerCertificateValidationCallback 
                        = new RemoteCertificateValidationCallback(CheckValidationResult);

                    webRequest.ProtocolVersion = HttpVersion.Version10;
                }

                // GetResponse throws WebException for error statuses as well as for connection
                // failures, so both kinds of failure reach the catch below.
                webResponse = (HttpWebResponse) webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                // A missing Response means nothing came back from the server, for example because
                // the host was unreachable or the request timed out.
                if (ex.Response == null)
                {
                    Exception exCause = ex;

                    // Walks down InnerException while the exception is only a wrapper type, so the
                    // message shown comes from the innermost real cause.
                    while (exCause is ShellException || exCause is TargetInvocationException)
                    {
                        //最内部异常
                        exCause = exCause.InnerException!;
                    }
                                                               //调用返回(IIS未启动，请求Url未能连接)
                    throw new WarnException(1170002, R.G(117009001) + exCause.Message, ex);
                }

                // Statuses such as 404 or 500 still carry a response, so they are returned as a
                // normal HttpResult. Callers must check Response.StatusCode themselves.
                webResponse = (HttpWebResponse) ex.Response;
            }

            Encoding contentEnc = DefaultEncoding;

            // The decoding charset is chosen in this order: the response CharacterSet, then
            // ContentEncoding, then UTF-8.
            if (webResponse.CharacterSet.IsNotEmpty())
                contentEnc = Encoding.GetEncoding(webResponse.CharacterSet);
            else if (webResponse.ContentEncoding.IsNotEmpty())
                contentEnc = Encoding.GetEncoding(webResponse.ContentEncoding);

            string text = string.Empty;

            // The whole body is read into one string, so large replies are held fully in memory.
            using (var reader = new StreamReader(webResponse.GetResponseStream(), contentEnc))
            {
                text = reader.ReadToEnd();
            }

            var result = new HttpResult(webResponse);

            result.Headers = webResponse.Headers;
            result.Cookies = webResponse.Cookies;

            result.ContentType = webResponse.ContentType;
            result.ContentEncoding = contentEnc;
            // ContentBytes are produced by re-encoding the decoded text, not copied from the wire.
            // ContentLength is therefore that byte count, not the Content-Length header: "héllo"
            // in UTF-8 gives 6.
            result.ContentBytes = contentEnc.GetBytes(text);
            result.ContentLength = result.ContentBytes.Length;

            return result;
        }

        private static bool CheckValidationResult(object sender, X509Certificate? certificate
            , X509Chain? chain, SslPolicyErrors errors)
        {
            // Returns true only when the certificate has no name, chain or availability errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>执行Http的Get请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <param name="headers">http头参数集合</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoGet(string url, HttpParameters? headers)
        {
            var webRequest = Create(url);

            // GET sends no body; only the timeout, Accept, method and caller headers are set.
            webRequest.Timeout = DefaultTimeout;
            webRequest.Accept = "application/json";
            webRequest.Method = HttpMethod.Get.ToString();

            if (headers is not null)
            {
                // Restricted headers such as Accept or Content-Type must be set through
                // properties; WebHeaderCollection.Add on an HttpWebRequest rejects them.
                foreach (var param in headers)
                    webRequest.Headers.Add(param.Name, param.Value);
            }

            return DoRequest(webRequest);
        }

        /// <summary>执行Http的PostJson请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <param name="headers">http头参数集合</param>
        /// <param name="jsonStr">Json字符串</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoPostJson(string url, HttpParameters? headers, string jsonStr)
        {
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            webRequest!.Timeout = DefaultTimeout;
            webRequest.Accept = "application/json";

            // With UTF-8 this produces "application/json; charset=utf-8".
            webRequest.ContentType = $"application/json; charset={DefaultEncoding.HeaderName}";
            webRequest.Method = HttpMethod.Post.ToString();

            // Headers must be added before GetRequestStream, because HttpWebRequest refuses header
            // changes once the request stream has been obtained.
            if (headers is not null)
            {
                foreach (var param in headers)
                    webRequest.Headers.Add(param.Name, param.Value);
            }

            //写请求内容
            using (var sw = webRequest.GetRequestStream())
            {
                // The JSON string is sent as UTF-8 bytes, matching the charset declared in
                // Content-Type.
                var data = DefaultEncoding.GetBytes(jsonStr);
                sw.Write(data, 0, data.Length);
            }

            return DoRequest(webRequest);
        }

        /// <summary>执行Http的PostXml请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <param name="headers">http头参数集合</param>
        /// <param name="xml">Xml字符串</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoPostXml(string url, HttpParameters? headers, string xml)
        {
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            webRequest!.Timeout = DefaultTimeout;
            webRequest.Accept = "text/xml";

            // The XML text is sent as UTF-8 whatever encoding its own XML declaration names.
            webRequest.ContentType = $"text/xml; charset={DefaultEncoding.HeaderName}";
            webRequest.Method = HttpMethod.Post.ToString();

            if (headers is not null)
            {
                foreach (var param in headers)
                    webRequest.Headers.Add(param.Name, param.Value);
            }

            //写请求内容
            using (var sw = webRequest.GetRequestStream())
            {
                var data = DefaultEncoding.GetBytes(xml);
                sw.Write(data, 0, data.Length);
            }

            return DoRequest(webRequest);
        }

        /// <summary>执行Http的PostForm请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <param name="headers">http头参数集合</param>
        /// <param name="forms">form-data 包含列序键值对</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoPostForms(string url, HttpParameters? headers, HttpParameters? forms)
        {
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            webRequest!.Timeout = DefaultTimeout;
            webRequest.Accept = "application/json";

            webRequest.ContentType = $"application/x-www-form-urlencoded; charset={DefaultEncoding.HeaderName}";
            webRequest.Method = HttpMethod.Post.ToString();

            if (headers is not null)
            {
                foreach (var param in headers)
                    webRequest.Headers.Add(param.Name, param.Value);
            }

            //写请求内容
            using (var sw = webRequest.GetRequestStream())
            {
                // index only decides whether "&" goes before a pair, so the first pair has no
                // separator.
                int index = 0;
                var builder = new StringBuilder();

                if (forms is not null)
                {
                    foreach (var param in forms)
                    {
                        if (index++ != 0) builder.Append("&");

                        var enName = HttpUtility.UrlEncode(param.Name, DefaultEncoding);
                        // UrlEncode turns a space into "+" and "&" into "%26", so the name "a b"
                        // with the value "x&y" becomes "a+b=x%26y". A null Value encodes to null
                        // and is written as "name=".
                        var enValue = HttpUtility.UrlEncode(param.Value, DefaultEncoding);

                        builder.Append(string.Format("{0}={1}", enName, enValue));
                    }
                }

                // ASCII is enough here because UrlEncode output contains only ASCII characters.
                // When forms is null or empty, an empty body is still written.
                var data = Encoding.ASCII.GetBytes(builder.ToString());
                sw.Write(data, 0, data.Length);
            }

            return DoRequest(webRequest);
        }

        /// <summary>执行Http的Put请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <param name="headers">Http头参数集合</param>
        /// <param name="jsonStr">Json字符串</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoPut(string url, HttpParameters? headers, string jsonStr)
        {
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            webRequest!.Timeout = DefaultTimeout;
            webRequest.Accept = "application/json";

            webRequest.ContentType = $"application/json; charset={DefaultEncoding.HeaderName}";
            webRequest.Method = HttpMethod.Put.ToString();

            if (headers is not null)
            {
                foreach (var param in headers)
                    webRequest.Headers.Add(param.Name, param.Value);
            }

            //写请求内容
            using (var sw = webRequest.GetRequestStream())
            {
                var data = DefaultEncoding.GetBytes(jsonStr);
                sw.Write(data, 0, data.Length);
            }

            return DoRequest(webRequest);
        }

        /// <summary>执行Http的Delete请求</summary>
        /// <param name="url">http://web-service/api/v1</param>
        /// <param name="headers">Http头参数集合</param>
        /// <param name="jsonStr">Json字符串</param>
        /// <returns>返回HttpResult</returns>
        public static HttpResult DoDelete(string url, HttpParameters? headers, string jsonStr)
        {
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            webRequest!.Timeout = DefaultTimeout;
            webRequest.Accept = "application/json";

            webRequest.ContentType = $"application/json; charset={DefaultEncoding.HeaderName}";
            webRequest.Method = HttpMethod.Delete.ToString();

            if (headers is not null)
            {
                foreach (var param in headers)
                    webRequest.Headers.Add(param.Name, param.Value);
            }

            // A body is written only when jsonStr has text, so a DELETE with null or "" goes out
            // without one.
            if (!string.IsNullOrEmpty(jsonStr))
            {
                //写请求内容
                using (var sw = webRequest.GetRequestStream())
                {
                    var data = DefaultEncoding.GetBytes(jsonStr);
                    sw.Write(data, 0, data.Length);
                }
            }

            return DoRequest(webRequest);
        }
    }
}
