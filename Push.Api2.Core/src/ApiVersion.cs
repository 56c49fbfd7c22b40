/*
 * Carries an API version string in the X-PushApi-Version header. The value is URL-encoded with the
 * request's encoding on write and decoded the same way on read.
 */
using System;
using System.Text;
using System.Web;

namespace Push.Api2.Core
{
    /// <summary>
    /// 接口版本
    /// </summary>
    [Serializable]
    public class ApiVersion : IApiRequestData
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            // URL encoding escapes spaces and other special characters; e.g. "1.0 beta" goes out
            // as "1.0+beta", and Read decodes it back to "1.0 beta".
            string version = HttpUtility.UrlEncode(this.Version, request.Encoding);
            request.Headers.Add("X-PushApi-Version", version);
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            string version = request.Headers.Get("X-PushApi-Version");
            if (!version.IsEmpty())
            {
                this.Version = HttpUtility.UrlDecode(version, request.Encoding);
            }
            else
            {
                // A missing header yields an empty string instead of null, so Version can be
                // compared without a null check.
                this.Version = string.Empty;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiVersion CreateBy(IApiRequest request)
        {
            ApiVersion item = new ApiVersion();

            item.Read(request);

            return item;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Version: {");
            sb.AppendLine("    Version: " + this.Version);
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
