using System.Collections;

namespace Push.Api2.Client
{
    /// <summary>
    /// 客户端令牌管理器：按外接应用ID保存令牌
    /// </summary>
    public class ApiClientTokenManager
    {
        /// <summary>
        /// Keys are upper-cased app IDs, so lookups ignore letter case. A null ID makes ToUpper
        /// throw.
        /// </summary>
        static readonly Hashtable hashTokens = Hashtable.Synchronized(new Hashtable());

        public static void UpdateToken(ApiClientTokenInfo token)
        {
            hashTokens[token.OutAppID.ToUpper()] = token;
        }

        public static ApiClientTokenInfo GetToken(string appId)
        {
            return hashTokens[appId.ToUpper()] as ApiClientTokenInfo;
        }
    }
}
