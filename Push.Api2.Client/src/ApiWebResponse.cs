using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Client
{
    /// <summary>
    /// WEB请求API响应对象，客户端接收到的响应
    /// </summary>
    public class ApiWebResponse : IApiWebResponse
    {
        public ApiWebResponse(HttpWebResponse webResponse, Type resultType)
        {
            this.Status = new ApiStatus() { HttpCode = webResponse.StatusCode, HttpDescription = webResponse.StatusDescription };
            this.Headers = webResponse.Headers;
            this.Cookies = webResponse.Cookies;
            this.ContentType = webResponse.ContentType;
            // Decodes with the charset the server declared, otherwise with UTF-8.
            this.Encoding = webResponse.CharacterSet.IsNotEmpty() ? Encoding.GetEncoding(webResponse.CharacterSet) : Encoding.UTF8;

            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                // The whole body is buffered in memory before the response is closed.
                webResponse.GetResponseStream().CopyTo(stream);
                bytes = stream.ToArray();
            }

            string disposition = webResponse.Headers["Content-Disposition"];
            // Treated as a file only when the header is present and the requested result type is
            // an IApiFile. Otherwise the body is parsed as text.
            if (disposition.IsNotEmpty() && typeof(IApiFile).IsAssignableFrom(resultType))
            {
                //文件结果：原始字节
                string fileName = disposition.Substring(disposition.IndexOf("filename=", StringComparison.OrdinalIgnoreCase) + 9);
                this.Result = new ApiResult();
                // fileName is everything after "filename=" (9 characters). E.g. "attachment;
                // filename=a%20b.txt" gives "a%20b.txt", decoded here to "a b.txt".
                this.Result.Data = new ApiFile() { FileName = HttpUtility.UrlDecode(fileName, this.Encoding), ContentType = this.ContentType, FileBytes = bytes };
            }
            else
            {
                this.Result = ApiResult.CreateBy(this.Encoding.GetString(bytes), resultType);
            }
        }

        public Encoding Encoding { get; }

        public ApiResult Result { get; }

        public ApiStatus Status { get; }

        public string ContentType { get; }

        public NameValueCollection Headers { get; }

        public CookieCollection Cookies { get; }

        public string Debug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Response: {");
            sb.AppendLine(string.Format("    HttpCode: {0}", (int)this.Status.HttpCode));
            sb.AppendLine("    HttpDescription: " + this.Status.HttpDescription);
            sb.AppendLine("    ContentType: " + this.ContentType);
            sb.AppendLine("    Headers: {");
            foreach (string key in this.Headers.AllKeys)
            {
                sb.AppendLine("        " + key + ": " + this.Headers[key]);
            }
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
