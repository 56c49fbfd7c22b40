/*
 * Carries an issued token with its version signature, its lifetime in minutes and its issue time.
 * On the server, Write places this object itself as the response data. On the client, CreateBy
 * makes a fresh instance and Read copies the four fields out of the response data. Debug renders
 * the fields as indented text.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 授权令牌
    /// </summary>
    [Serializable]
    public class ApiGrantResult : IApiResponseData
    {
        /// <summary>
        /// 授权令牌
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 版本签名
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 过期分钟数
        /// </summary>
        public int ExpireMinutes { get; set; }

        /// <summary>
        /// 发出时间
        /// </summary>
        public DateTime BuildDate { get; set; }

        /// <summary>
        /// 写入响应
        /// </summary>
        /// <param name="response">响应</param>
        public void Write(IApiResponse response)
        {
            response.Result.Data = this;
        }

        /// <summary>
        /// 读取响应
        /// </summary>
        /// <param name="response">响应</param>
        public void Read(IApiWebResponse response)
        {
            // Data that is missing or of another type yields null, and the instance then keeps its
            // defaults: null strings, zero minutes and DateTime.MinValue.
            ApiGrantResult value = response.Result.Data as ApiGrantResult;

            if (value != null)
            {
                // Copies the fields one by one, so this instance stays a separate object from the
                // response data.
                this.Token = value.Token;
                this.Version = value.Version;
                this.ExpireMinutes = value.ExpireMinutes;
                this.BuildDate = value.BuildDate;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="response">响应</param>
        /// <returns></returns>
        public static ApiGrantResult CreateBy(IApiWebResponse response)
        {
            ApiGrantResult result = new ApiGrantResult();

            result.Read(response);

            return result;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("GrantResult: {");
            sb.AppendLine("    Token: " + this.Token);
            sb.AppendLine("    Version: " + this.Version);
            sb.AppendLine($"    ExpireMinutes: {this.ExpireMinutes}");
            // Uses a 24-hour clock and leaves out the time zone and fractional seconds.
            sb.AppendLine("    BuildDate: " + this.BuildDate.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
