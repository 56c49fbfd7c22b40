using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 用户
    /// </summary>
    [Serializable]
    public class ApiUser : IApiRequestData
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID { get; set; }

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
            this.UserID = request.Headers.Get("X-PushApi-User");
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiUser CreateBy(IApiRequest request)
        {
            ApiUser user = new ApiUser();

            user.Read(request);

            return user;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("User: " + this.UserID);

            return sb.ToString();
        }
    }
}
