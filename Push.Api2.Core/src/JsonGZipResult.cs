using System.Collections.Specialized;
using System.Text;
using Newtonsoft.Json;

namespace Push.Api2.Core
{
    /// <summary>
    /// JSON解压结果
    /// </summary>
    public class JsonGZipResult : IApiCustResult
    {
        /// <summary>
        /// 构建实例
        /// </summary>
        /// <param name="bytes">字节</param>
        public JsonGZipResult(byte[] bytes)
        {
            Status = new ApiStatus();

            Encoding = Encoding.UTF8;
            Bytes = bytes;
            ContentType = "application/json; charset=utf-8";
            Headers = new NameValueCollection();
            Headers.Add("content-encoding", "gzip");
        }

        /// <summary>
        /// 状态
        /// </summary>
        public ApiStatus Status { get; }

        /// <summary>
        /// 响应编码
        /// </summary>
        public Encoding Encoding { get; }

        /// <summary>
        /// 返回类型
        /// </summary>
        public string ContentType { get; }

        /// <summary>
        /// 响应头，非缓存的
        /// </summary>
        public NameValueCollection Headers { get; }

        /// <summary>
        /// 返回字节
        /// </summary>
        [JsonIgnore]
        public byte[] Bytes { get; }

        /// <summary>
        /// 输出响应
        /// </summary>
        /// <param name="response"></param>
        public void Output(IApiCustResponse response)
        {
            response.Write(Bytes);
            response.Flush();
        }
    }
}
