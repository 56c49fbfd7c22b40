using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 摘要认证：X-PushApi-Digest 为 md5(请求参数 + 时间戳 + 应用密钥)；
    /// 请求参数为请求体原文，无请求体时为Url参数串
    /// </summary>
    public class ApiDigestAuthorize : IApiAuthorize
    {
        public string AuthID => "Digest";

        public string AuthName => "Digest";

        public void CheckAuth(ApiLinkInConfig config, IApiRequest request)
        {
            // The digest covers the raw body text when there is a body. Otherwise it covers the
            // query re-encoded with the request encoding, so the client must sign that same form.
            string paramString = request.Data.IsNotEmpty()
                ? request.Encoding.GetString(request.Data)
                : ApiUtils.UrlEncode(request.Route.Query, request.Encoding);
            if (!ApiDigest.CreateBy(request).Check(paramString, config.AppSecret))
                throw new WarnException(1130010, R.G(113008001, ""));
        }

        public void Release(ApiLinkInConfig config, IApiRequest request)
        {
        }
    }
}
