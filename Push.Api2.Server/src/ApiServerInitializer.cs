/*
 * Installs the API server's pluggable parts from ApiServerSettings into AppRoot, logging a line
 * for each step. Container, token storage, trade storage and monitor are always registered, but
 * the logger only if none exists yet, so one registered earlier wins. The container is registered
 * before UseFilter first touches ApiServer, whose static constructor reads it. Filters run in
 * array order, and each authorizer is registered under the AuthID that Process later uses to pick
 * it.
 */
using Push.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// Api服务端初始化类
    /// </summary>
    public class ApiServerInitializer
    {
        /// <summary>
        /// 初始化Api框架
        /// </summary>
        public static void Initialize(IFlog iLog, ApiServerSettings settings)
        {
            string cap = R.Envir(113009001, "Api服务端初始化");
            iLog.Info(cap);

            iLog.Info($"{cap} - {R.Envir(113009002, "服务容器")}");
            AppRoot.Register<IApiContainer>(settings.Container);

            iLog.Info($"{cap} - {R.Envir(113009003, "Token持久化")}");
            AppRoot.Register<IApiTokenStorage>(settings.TokenStorage);

            iLog.Info($"{cap} - {R.Envir(113009004, "Trade持久化")}");
            AppRoot.Register<IApiTradeStorage>(settings.TradeStorage);

            if (!AppRoot.IsRegister<IApiLogger>())
            {
                iLog.Info($"{cap} - {R.Envir(113009005, "日志记录器")}");
                AppRoot.Register<IApiLogger>(settings.Logger);
            }

            iLog.Info($"{cap} - {R.G(113009006, "监视器")}");
            AppRoot.Register<IApiMonitor>(settings.Monitor);

            foreach (IApiFilter filter in settings.Filters)
            {
                iLog.Info($"{cap}: {filter.FilterName}");
                ApiServer.UseFilter(filter);
            }

            foreach (IApiAuthorize auth in settings.Authorizes)
            {
                iLog.Info($"{cap}: {auth.AuthName}");
                AppRoot.Register<IApiAuthorize>(auth.AuthID, auth);
            }
        }
    }
}
