using System;
using System.Reflection;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.Core;

namespace Push.Api2.Client
{
    /// <summary>
    /// 令牌客户端代理：接口调用经签名请求发往外接应用
    /// </summary>
    public class ApiTokenClientProxy : IApiTokenClientProxy
    {
        public T Create<T>(string localAppId, string appId) where T : class
        {
            IApiClientContainer container = AppRoot.Get<IApiClientContainer>();
            // Registers on first use, so any interface can be proxied without setup. The memory
            // container's Register skips a type that is already present.
            if (!container.IsRegister(typeof(T)))
            {
                container.Register(typeof(T));
            }
            // Each proxy gets its own interceptor holding the two app IDs.
            ApiTokenClientInterceptor interceptor = new ApiTokenClientInterceptor(container, localAppId, appId);
            return AppRoot.Get<IProxyGenerator>().Create<T>(interceptor);
        }
    }

    /// <summary>
    /// 令牌客户端拦截器：无令牌或令牌过期时先授权，再调用
    /// </summary>
    public class ApiTokenClientInterceptor : IProxyInterceptor
    {
        public ApiTokenClientInterceptor(IApiClientContainer container, string localAppId, string appId)
        {
            this.Container = container;
            this.LocalAppID = localAppId;
            this.AppID = appId;
        }

        public IApiClientContainer Container { get; }

        public string LocalAppID { get; }

        public string AppID { get; }

        public object Intercept(MethodInfo method, object[] arguments)
        {
            // Resolves the method before any grant, so an unknown method fails without a network
            // call.
            ApiMethodInfo apiMethod = this.Container.GetMethod(method);
            ApiClientTokenInfo token = ApiClientTokenManager.GetToken(this.AppID);
            // A missing or expired token triggers a grant. The token is then read back from the
            // manager, so Grant must store it there or token stays null.
            if (token == null || token.IsExpire(DateTime.Now))
            {
                ApiTokenClient.Grant(this.LocalAppID, this.AppID);
                token = ApiClientTokenManager.GetToken(this.AppID);
            }

            // Inside a server request, the incoming request is passed on with the call. Otherwise
            // the overload without it is used.
            ApiContext context = ApiContext.Current;
            if (context != null)
            {
                return ApiTokenClient.ProxyInvoke(this.LocalAppID, context.Request, token, apiMethod, arguments);
            }
            return ApiTokenClient.ProxyInvoke(this.LocalAppID, token, apiMethod, arguments);
        }
    }
}
