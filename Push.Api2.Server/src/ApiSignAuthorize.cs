using Push.Api2.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 签名认证：X-PushApi-Sign 由令牌（或应用密钥）签名
    /// </summary>
    public class ApiSignAuthorize : IApiAuthorize
    {
        public string AuthID => "Sign";

        public string AuthName => "Sign";

        public void CheckAuth(ApiLinkInConfig config, IApiRequest request)
        {
            // Token validation and failure reporting are left entirely to ApiTokenManager, and
            // Release has nothing to undo.
            ApiTokenManager.CheckToken(ApiSign.CreateBy(request));
        }

        public void Release(ApiLinkInConfig config, IApiRequest request)
        {
        }
    }
}
