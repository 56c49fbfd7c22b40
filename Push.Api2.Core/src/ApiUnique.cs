/*
 * Carries a unique ID and a number of seconds in one X-PushApi-Unique header. Write encodes both
 * with the request's encoding, and Read decodes them back. When the header is missing, Read sets
 * null and 0.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 单例
    /// </summary>
    [Serializable]
    public class ApiUnique : IApiRequestData
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        public string UniqueID { get; set; }

        /// <summary>
        /// 秒数
        /// </summary>
        public int Seconds { get; set; }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            ApiValueCollection values = new ApiValueCollection();
            values.Add("UniqueID", this.UniqueID);
            // Seconds goes out as decimal text; e.g. 30 becomes "30", and Read parses it back.
            values.Add("Seconds", this.Seconds.ToString());

            string value = ApiUtils.HeaderEncode(values, request.Encoding);

            request.Headers.Add("X-PushApi-Unique", value);
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            string value = request.Headers.Get("X-PushApi-Unique");
            if (!value.IsEmpty())
            {
                ApiValueCollection values = ApiUtils.HeaderDecode(value, request.Encoding);

                this.UniqueID = values.Get("UniqueID");
                // int.Parse throws when Seconds is missing, not numeric or outside the int range,
                // so a bad header fails the read.
                this.Seconds = int.Parse(values.Get("Seconds"));
            }
            else
            {
                // 0 stands for an absent header.
                this.UniqueID = null;
                this.Seconds = 0;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiUnique CreateBy(IApiRequest request)
        {
            ApiUnique unique = new ApiUnique();

            unique.Read(request);

            return unique;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Unique: {");
            sb.AppendLine("    UniqueID: " + this.UniqueID);
            sb.AppendLine($"    Seconds: {this.Seconds}");
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
