/*
 * Carries the sender app ID, the app version, the original receiver app ID and an authorization ID
 * in one X-PushApi-SaasServer header. Write encodes all four into a value collection with the
 * request's encoding, and Read decodes them back. When the header is missing, Read sets all four
 * to null.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// SaaS服务器请求
    /// </summary>
    [Serializable]
    public class ApiSaasServer : IApiRequestData
    {
        /// <summary>
        /// 应用版本
        /// </summary>
        public string AppVersion { get; set; } = "v240617";

        /// <summary>
        /// 发送方应用系统ID
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// 原接收方应用系统ID
        /// </summary>
        public string RequestAppID { get; set; }

        /// <summary>
        /// 授权标识
        /// </summary>
        public string AuthID { get; set; }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            // Read replaces every field, including the initial AppVersion value, so a header
            // without AppVersion yields null instead of the default.
            string server = request.Headers.Get("X-PushApi-SaasServer");
            if (!server.IsEmpty())
            {
                ApiValueCollection values = ApiUtils.HeaderDecode(server, request.Encoding);

                this.AppID = values.Get("AppID");
                this.AppVersion = values.Get("AppVersion");
                this.RequestAppID = values.Get("RequestAppID");

                this.AuthID = values.Get("AuthID");
            }
            else
            {
                // Nulling every field keeps a reused instance from holding values from an earlier
                // read.
                this.AppID = null;
                this.AppVersion = null;
                this.RequestAppID = null;
                this.AuthID = null;
            }
        }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            // All four fields are added whether they are set or not; how null values are encoded
            // is up to ApiUtils.HeaderEncode.
            ApiValueCollection values = new ApiValueCollection();
            values.Add("AppID", this.AppID);
            values.Add("AppVersion", this.AppVersion);
            values.Add("RequestAppID", this.RequestAppID);
            values.Add("AuthID", this.AuthID);

            string server = ApiUtils.HeaderEncode(values, request.Encoding);

            request.Headers.Add("X-PushApi-SaasServer", server);
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Token: {");
            sb.AppendLine("    AppID: " + this.AppID);
            sb.AppendLine("    AppVersion: " + this.AppVersion);
            sb.AppendLine("    RequestAppID: " + this.RequestAppID);
            sb.AppendLine("    AuthID: " + this.AuthID);
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
