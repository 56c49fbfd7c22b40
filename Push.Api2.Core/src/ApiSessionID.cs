/*
 * Moves a session identifier between client and server, mainly as the X-PushApi-SessionID cookie.
 * Client code writes it into a request cookie and reads it back from a response cookie. Server
 * code reads it from the request and writes it to the response with an expiry ExpireDays from now.
 * Reading a request checks the cookie first, then a header with the same name, then a sessionId
 * query parameter.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// SessionID
    /// </summary>
    [Serializable]
    public class ApiSessionID : IApiRequestData, IApiResponseData
    {
        /// <summary>
        /// 构建实例
        /// </summary>
        public ApiSessionID()
        {
            // Default cookie lifetime of 30 days, used by both Write methods.
            this.ExpireDays = 30;
        }

        /// <summary>
        /// SessionID标识
        /// </summary>
        public string SessionID { get; set; }

        /// <summary>
        /// Cookie过期天数
        /// </summary>
        public int ExpireDays { get; set; }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            System.Net.Cookie cookie = new System.Net.Cookie();
            cookie.Name = "X-PushApi-SessionID";
            cookie.Value = this.SessionID;
            cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
            cookie.HttpOnly = true;
            request.Cookies.Add(cookie);
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            // The cookie takes precedence even when its value is empty; in that case the header
            // and query string are not consulted.
            System.Net.Cookie cookie = request.Cookies["X-PushApi-SessionID"];

            if (cookie != null)
            {
                this.SessionID = cookie.Value;
            }
            else if (request.Headers.Get("X-PushApi-SessionID").IsNotEmpty())
            {
                // This branch is reached only when there is no cookie and the header has a
                // non-empty value.
                this.SessionID = request.Headers["X-PushApi-SessionID"];
            }
            else
            {
                // Last resort: if the query also lacks sessionId, SessionID takes whatever the
                // query returns for a missing key.
                this.SessionID = request.Route.Query["sessionId"];
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiSessionID CreateBy(IApiRequest request)
        {
            ApiSessionID instance = new ApiSessionID();

            instance.Read(request);

            return instance;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("SessionID: {");
            sb.AppendLine("    SessionID: " + this.SessionID);
            sb.AppendLine($"    ExpireDays: {this.ExpireDays}");
            sb.AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// 写入响应
        /// </summary>
        /// <param name="response">响应</param>
        public void Write(IApiResponse response)
        {
            System.Net.Cookie cookie = new System.Net.Cookie();
            cookie.Name = "X-PushApi-SessionID";
            cookie.Value = this.SessionID;
            // Expiry uses local time; e.g. with the default, a write at noon gives a cookie that
            // expires at noon 30 days later.
            cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
            cookie.HttpOnly = true;
            response.Cookies.Add(cookie);
        }

        /// <summary>
        /// 读取响应
        /// </summary>
        /// <param name="response">响应</param>
        public void Read(IApiWebResponse response)
        {
            // Without the cookie, SessionID is left unchanged, so an instance built by
            // CreateBy(response) keeps null.
            System.Net.Cookie cookie = response.Cookies["X-PushApi-SessionID"];

            if (cookie != null)
            {
                this.SessionID = cookie.Value;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="response">响应</param>
        /// <returns></returns>
        public static ApiSessionID CreateBy(IApiWebResponse response)
        {
            ApiSessionID instance = new ApiSessionID();

            instance.Read(response);

            return instance;
        }
    }
}
