/*
 * Holds the outcome of one HTTP call. HttpClient.DoRequest fills the headers, cookies, content
 * type, chosen encoding and body bytes. AsText turns the bytes back into a string with that same
 * encoding.
 */
using System.Net;
using System.Text;

namespace Push.Utils
{
    /// <summary>Http结果</summary>
    public class HttpResult
    {
        /// <summary>构造函数</summary>
        /// <param name="response">Http响应</param>
        public HttpResult(HttpWebResponse response)
        {
            // Keeps the raw response, so callers can read the status code and other details not
            // copied into the other properties.
            Response = response;
        }

        /// <summary>Http响应</summary>
        public HttpWebResponse Response { get; }

        /// <summary>Http响应内容</summary>
        public string? ContentType { get; set; }

        /// <summary>字符编码</summary>
        public Encoding? ContentEncoding { get; set; }

        /// <summary>Http响应长度</summary>
        public long ContentLength { get; set; }

        /// <summary>Http响应字节流</summary>
        public byte[]? ContentBytes { get; set; }

        /// <summary>获取文本字符串</summary>
        /// <returns>返回文本字符串</returns>
        public string? AsText()
        {
            // Depends on ContentEncoding and ContentBytes having been set, as DoRequest does. It
            // decodes with the same encoding that produced the bytes.
            return ContentEncoding!.GetString(ContentBytes!);
        }

        /// <summary>返回Http Cookie</summary>
        public CookieCollection? Cookies { get; set; }

        /// <summary>返回Http 头信息</summary>
        public WebHeaderCollection? Headers { get; set; }
    }
}
