using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 代理认证：X-PushApi-Agent 请求须带会话（Cookie/头部/Url 的 X-PushApi-SessionID）
    /// </summary>
    public class ApiAgentAuthorize : IApiAuthorize
    {
        public string AuthID => "Agent";

        public string AuthName => "Agent";

        public void CheckAuth(ApiLinkInConfig config, IApiRequest request)
        {
            // Only the presence of a session ID is checked here. A request whose session ID is
            // empty from every source is rejected as unauthorized.
            if (ApiSessionID.CreateBy(request).SessionID.IsEmpty())
                throw ApiException.Unauthorized(1130010, R.G(113008001, ""));
        }

        public void Release(ApiLinkInConfig config, IApiRequest request)
        {
        }
    }
}
