/*
 * Signs a request by hashing a shared token together with a timestamp. It carries the app ID, the
 * hash and the timestamp in the X-PushApi-Sign header. The client calls Build with the token and a
 * time, then calls Write. The server calls CreateBy or Read, then calls Check with the token it
 * holds for the app. Only the SHA-256 hex digest of the token and time goes into the header, not
 * the token itself.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 签名
    /// </summary>
    [Serializable]
    public class ApiSign : IApiRequestData
    {
        /// <summary>
        /// 应用系统ID
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// 签名结果
        /// </summary>
        public string Sign { get; private set; }

        /// <summary>
        /// 签名时间戳
        /// </summary>
        public long Time { get; private set; }

        /// <summary>
        /// 建立签名
        /// </summary>
        /// <param name="token">令牌</param>
        /// <param name="time">时间</param>
        /// <returns></returns>
        public void Build(string token, DateTime time)
        {
            // The timestamp is stored as DateTime ticks (100-nanosecond units since year 1), and
            // the same number is both hashed and sent.
            this.Time = time.Ticks;
            // The hash input is the token followed directly by the decimal ticks; e.g. token "abc"
            // with 638000000000000000 ticks hashes the string "abc638000000000000000".
            this.Sign = Utils.HashHex.SHA256($"{token}{this.Time}");
        }

        /// <summary>
        /// 校验签名
        /// </summary>
        /// <param name="token">令牌</param>
        /// <returns></returns>
        public bool Check(string token)
        {
            // Recomputes the hash with the Time read from the header, so a match requires the same
            // token and the same Time the sender used.
            string newSign = Utils.HashHex.SHA256($"{token}{this.Time}");
            return newSign == this.Sign;
        }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            ApiValueCollection values = new ApiValueCollection();
            values.Add("AppID", this.AppID);
            values.Add("Sign", this.Sign);
            values.Add("Time", this.Time.ToString());

            string sign = ApiUtils.HeaderEncode(values, request.Encoding);

            request.Headers.Add("X-PushApi-Sign", sign);
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            string sign = request.Headers.Get("X-PushApi-Sign");
            if (!sign.IsEmpty())
            {
                ApiValueCollection values = ApiUtils.HeaderDecode(sign, request.Encoding);

                this.AppID = values.Get("AppID");
                this.Sign = values.Get("Sign");
                // long.Parse throws when the header lacks Time or Time holds non-digits.
                this.Time = long.Parse(values.Get("Time"));
            }
            else
            {
                // Clears all three fields so a reused instance keeps nothing from an earlier
                // request.
                this.AppID = null;
                this.Sign = null;
                this.Time = 0;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiSign CreateBy(IApiRequest request)
        {
            ApiSign sign = new ApiSign();

            sign.Read(request);

            return sign;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Sign: {");
            sb.AppendLine("    AppID: " + this.AppID);
            sb.AppendLine("    Sign: " + this.Sign);
            sb.AppendLine($"    Time: {this.Time}");
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
