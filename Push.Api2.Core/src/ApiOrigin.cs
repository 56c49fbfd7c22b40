/*
 * Identifies the calling client by its ID, its app-unique ID and its version. On the server, Read
 * takes each value from the query string and falls back to a cookie with the matching X-PushApi-
 * name. Write sets all three as HttpOnly cookies that expire ExpireDays from now, so later
 * requests can leave out the query parameters. The client-side Write and Read throw
 * NotSupportedException, so this type only reads requests and writes responses.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 来源
    /// </summary>
    [Serializable]
    public class ApiOrigin : IApiRequestData, IApiResponseData
    {
        /// <summary>
        /// 构建实例
        /// </summary>
        public ApiOrigin()
        {
            // Cookies written by Write expire 30 days after the write, unless this value is
            // changed first.
            this.ExpireDays = 30;
        }

        /// <summary>
        /// 客户端ID(AppID)
        /// </summary>
        public string ClientID { get; set; }

        /// <summary>
        /// 客户端唯一ID
        /// </summary>
        public string ClientAppID { get; set; }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public string ClientVersion { get; set; }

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
            throw new NotSupportedException();
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            // The query string wins over the cookie, and the cookie is consulted only when the
            // query value is empty. Each of the three values is resolved on its own, so one may
            // come from the query and another from a cookie.
            this.ClientID = request.Route.Query["ClientID"];
            if (this.ClientID.IsEmpty())
            {
                // If neither source has a value, the property keeps the empty value the query
                // returned.
                System.Net.Cookie cookie = request.Cookies["X-PushApi-ClientID"];
                if (cookie != null)
                {
                    this.ClientID = cookie.Value;
                }
            }

            this.ClientAppID = request.Route.Query["ClientAppID"];
            if (this.ClientAppID.IsEmpty())
            {
                System.Net.Cookie cookie = request.Cookies["X-PushApi-ClientAppID"];
                if (cookie != null)
                {
                    this.ClientAppID = cookie.Value;
                }
            }

            this.ClientVersion = request.Route.Query["ClientVersion"];
            if (this.ClientVersion.IsEmpty())
            {
                System.Net.Cookie cookie = request.Cookies["X-PushApi-ClientVersion"];
                if (cookie != null)
                {
                    this.ClientVersion = cookie.Value;
                }
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiOrigin CreateBy(IApiRequest request)
        {
            ApiOrigin origin = new ApiOrigin();

            origin.Read(request);

            return origin;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Origin: {");
            sb.AppendLine("    ClientID: " + this.ClientID);
            sb.AppendLine("    ClientAppID: " + this.ClientAppID);
            sb.AppendLine("    ClientVersion: " + this.ClientVersion);
            sb.AppendLine($"    ExpireDays: {this.ExpireDays}");
            sb.AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// 读取响应
        /// </summary>
        /// <param name="response">响应</param>
        public void Read(IApiWebResponse response)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 写入响应
        /// </summary>
        /// <param name="response">响应</param>
        public void Write(IApiResponse response)
        {
            // A null value is still written as a cookie; System.Net.Cookie stores it as an empty
            // string.
            System.Net.Cookie cookie = null;

            cookie = new System.Net.Cookie();
            cookie.Name = "X-PushApi-ClientID";
            cookie.Value = this.ClientID;
            // Expiry is computed from local DateTime.Now; e.g. with ExpireDays 30, the cookie
            // expires 30 days after the moment of the write. HttpOnly keeps browser scripts from
            // reading the cookie.
            cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
            cookie.HttpOnly = true;
            response.Cookies.Add(cookie);

            cookie = new System.Net.Cookie();
            cookie.Name = "X-PushApi-ClientAppID";
            cookie.Value = this.ClientAppID;
            cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
            cookie.HttpOnly = true;
            response.Cookies.Add(cookie);

            cookie = new System.Net.Cookie();
            cookie.Name = "X-PushApi-ClientVersion";
            cookie.Value = this.ClientVersion;
            cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
            cookie.HttpOnly = true;
            response.Cookies.Add(cookie);
        }
    }
}
