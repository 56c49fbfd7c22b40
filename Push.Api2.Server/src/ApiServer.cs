/*
 * Dispatches incoming API requests to registered service implementations. Registration and lookup
 * go through an IApiContainer fetched from AppRoot once, and filters collect in one shared list
 * that the three Filter methods walk in insertion order. Process answers grant requests with a
 * token. For other protocols it resolves service and method, checks authorization and client
 * version, binds arguments from JSON, form, query or files, creates the implementation by
 * reflection, invokes it with metrics, and maps results across versions. CallBack and
 * SaasServerProcess follow the same path with fewer checks, and all three report to IApiMonitor
 * and wrap failures in ShellException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

using Push.Utils;

using Push.Core;
using Push.Data;
using SyraZo;
using Push.Api2.Core;
using Push.Metrics;

using Newtonsoft.Json.Linq;

namespace Push.Api2.Server
{
    public static class ApiServer
    {
        /// <summary>
        /// Fetched from AppRoot only once, when the type is first used, so a later re-registration
        /// of IApiContainer is not seen by any method here.
        /// </summary>
        private static IApiContainer apiContainer;
        /// <summary>
        /// A plain List with no locking; every Filter method iterates it in the order UseFilter
        /// appended to it.
        /// </summary>
        private static List<IApiFilter> apiFilters;

        static ApiServer()
        {
            apiContainer = AppRoot.Get<IApiContainer>();
            apiFilters = new List<IApiFilter>();
        }

        /// <summary>
        /// 注册Api实现程序信息
        /// </summary>
        /// <param name="listImpls">Api实现程序列表</param>
        public static void RegisterImpls(params ApiImplInfo[] listImpls)
        {
            apiContainer.RegisterImpls(listImpls);
        }

        /// <summary>
        /// 获取Api实现程序信息
        /// </summary>
        /// <param name="implName">实现程序名称</param>
        /// <returns>类型实现实例</returns>
        public static ApiImplInfo GetImpl(string implName)
        {
            return apiContainer.GetImpl(implName);
        }

        /// <summary>
        /// 从指定程序集内注册Api服务函数
        /// </summary>
        /// <param name="listAssemblies">程序集</param>
        public static void RegisterServices(params Assembly[] listAssemblies)
        {
            apiContainer.RegisterServices(listAssemblies);
        }

        /// <summary>
        /// 获取Api服务信息
        /// </summary>
        /// <param name="srvName">服务名称</param>
        /// <returns>类型实现实例</returns>
        public static ApiImplServiceInfo GetService(string srvName)
        {
            return apiContainer.GetService(srvName);
        }

        /// <summary>
        /// 获取Api服务信息，不查多Ids
        /// </summary>
        public static ApiImplServiceInfo GetServiceNoIndIds(string srvName)
        {
            // Same as GetService but uses the container's GetServiceNoIndIds lookup; only
            // SaasServerProcess calls it here.
            return apiContainer.GetServiceNoIndIds(srvName);
        }

        /// <summary>
        /// Appends with no duplicate check, so a filter added twice runs twice for each request.
        /// </summary>
        public static void UseFilter(IApiFilter filter)
        {
            apiFilters.Add(filter);
        }

        /// <summary>
        /// Calls each filter's Request in turn; an exception from one filter ends the loop, so
        /// filters after it never see the request.
        /// </summary>
        public static void FilterRequest(ApiContext context, ApiLinkInConfig inConfig)
        {
            foreach (IApiFilter filter in apiFilters)
            {
                filter.Request(context, inConfig);
            }
        }

        /// <summary>
        /// Runs every filter's ResponseOK in insertion order; ApiTradeFilter and ApiUniqueFilter
        /// use this hook to record a completed request.
        /// </summary>
        public static void FilterResponseOK(ApiContext context, ApiLinkInConfig inConfig)
        {
            foreach (IApiFilter filter in apiFilters)
            {
                filter.ResponseOK(context, inConfig);
            }
        }

        /// <summary>
        /// Runs every filter's ResponseFail in insertion order; ApiTradeFilter uses it to drop its
        /// in-flight marker so the same trade can be sent again.
        /// </summary>
        public static void FilterResponseFail(ApiContext context, ApiLinkInConfig inConfig)
        {
            foreach (IApiFilter filter in apiFilters)
            {
                filter.ResponseFail(context, inConfig);
            }
        }

        /// <summary>
        /// 获取客户端标记
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns>客户端标记</returns>
        public static string GetClientID(ApiRequest request)
        {
            // Reads the identifier from protocol-specific data attached to the request: Grant,
            // Digest and Sign supply AppID, while Agent, Origin and CustOrigin supply ClientID.
            // Any other protocol yields an empty string, not an error.
            switch (request.Route.Protocol)
            {
                case ApiProtocol.Grant:
                    ApiGrant grant = request.GetData<ApiGrant>();
                    return grant.AppID;
                case ApiProtocol.Digest:
                    ApiDigest digestToken = request.GetData<ApiDigest>();
                    return digestToken.AppID;
                case ApiProtocol.Sign:
                    ApiSign lam = request.GetData<ApiSign>();
                    return lam.AppID;
                case ApiProtocol.Agent:
                    ApiAgent agent = request.GetData<ApiAgent>();
                    return agent.ClientID;
                case ApiProtocol.Origin:
                    ApiOrigin origin = request.GetData<ApiOrigin>();
                    return origin.ClientID;
                case ApiProtocol.CustOrigin:
                    ApiCustOrigin custOrigin = request.GetData<ApiCustOrigin>();
                    return custOrigin.ClientID;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取客户端应用标记
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns>客户端应用标记</returns>
        public static string GetClientAppID(ApiRequest request)
        {
            // Same dispatch as GetClientID, except that Agent, Origin and CustOrigin return
            // ClientAppID instead of ClientID; for Grant, Digest and Sign both methods return the
            // same AppID.
            switch (request.Route.Protocol)
            {
                case ApiProtocol.Grant:
                    ApiGrant grant = request.GetData<ApiGrant>();
                    return grant.AppID;
                case ApiProtocol.Digest:
                    ApiDigest digestToken = request.GetData<ApiDigest>();
                    return digestToken.AppID;
                case ApiProtocol.Sign:
                    ApiSign lam = request.GetData<ApiSign>();
                    return lam.AppID;
                case ApiProtocol.Agent:
                    ApiAgent agent = request.GetData<ApiAgent>();
                    return agent.ClientAppID;
                case ApiProtocol.Origin:
                    ApiOrigin origin = request.GetData<ApiOrigin>();
                    return origin.ClientAppID;
                case ApiProtocol.CustOrigin:
                    ApiCustOrigin app = request.GetData<ApiCustOrigin>();
                    return app.ClientAppID;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取客户端版本
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns>客户端版本</returns>
        public static string GetClientVersion(ApiRequest request)
        {
            // Unlike the two lookups above, SaasServer is also handled, and Sign reads a separate
            // ApiVersion record rather than ApiSign. An empty result makes Process and
            // SaasServerProcess reject the request and fails ApiVersionFilter's parse.
            switch (request.Route.Protocol)
            {
                case ApiProtocol.Grant:
                    ApiGrant grant = request.GetData<ApiGrant>();
                    return grant.AppVersion;
                case ApiProtocol.Digest:
                    ApiDigest digest = request.GetData<ApiDigest>();
                    return digest.AppVersion;
                case ApiProtocol.Sign:
                    ApiVersion lam = request.GetData<ApiVersion>();
                    return lam.Version;
                case ApiProtocol.Agent:
                    ApiAgent agent = request.GetData<ApiAgent>();
                    return agent.ClientVersion;
                case ApiProtocol.Origin:
                    ApiOrigin origin = request.GetData<ApiOrigin>();
                    return origin.ClientVersion;
                case ApiProtocol.CustOrigin:
                    ApiCustOrigin cust = request.GetData<ApiCustOrigin>();
                    return cust.ClientVersion;
                case ApiProtocol.SaasServer:
                    ApiSaasServer server = request.GetData<ApiSaasServer>();
                    return server.AppVersion;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取方法
        /// </summary>
        /// <param name="service">Api服务信息</param>
        /// <param name="method">方法</param>
        /// <returns>方法信息</returns>
        public static ApiImplMethodInfo GetMethod(ApiImplServiceInfo service, string method)
        {
            // MappingIndex gives -1 for an unmapped name; the indexer below is reached only if
            // Throw.NotExists returns.
            int methodIndex = service.ImplMethods.MappingIndex(method);
            if (methodIndex == -1)
                Throw.NotExists(Fmt.Format(R.G(112010001, "{0}方法在动态接口中不存在，请检查客户端请求信息是否正确"), method));
            return service.ImplMethods[methodIndex];
        }

        /// <summary>
        /// 获取WebSocket方法
        /// </summary>
        /// <param name="service">客户端服务</param>
        /// <param name="method">方法名</param>
        public static ApiImplMethodInfo GetWsMethod(ApiImplServiceInfo service, string method)
        {
            // Same lookup as GetMethod; the explicit return null gives a null result rather than
            // indexing with -1 if Throw.NotExists returns.
            int methodIndex = service.ImplMethods.MappingIndex(method);
            if (methodIndex == -1)
            {
                Throw.NotExists(Fmt.Format(R.G(112010001, "{0}方法在动态接口中不存在，请检查客户端请求信息是否正确"), method));
                return null;
            }
            return service.ImplMethods[methodIndex];
        }

        /// <summary>
        /// Succeeds only for methods declared as MQPost. A name that exists with any other
        /// ApiMethod gets the same not-exists error as an unknown name, so MQ callers cannot reach
        /// ordinary methods.
        /// </summary>
        public static ApiImplMethodInfo GetMQMethod(ApiImplServiceInfo service, string method)
        {
            int methodIndex = service.ImplMethods.MappingIndex(method);
            if (methodIndex != -1)
            {
                ApiImplMethodInfo implMethod = service.ImplMethods[methodIndex];
                if (implMethod.Method == ApiMethod.MQPost)
                    return implMethod;
            }
            Throw.NotExists(Fmt.Format(R.G(112010001, "{0}方法在动态接口中不存在，请检查客户端请求信息是否正确"), method));
            return null;
        }

        /// <summary>
        /// 获取方法参数
        /// </summary>
        public static object[] GetMethodParameters(ApiRequest request, ApiImplMethodInfo method, bool useVersion, string apiVersion)
        {
            // values keeps each parameter's raw text, or a file name or file count, for version
            // mapping; parameters holds the converted objects that are finally passed to the
            // method.
            ApiValueCollection values = new ApiValueCollection();
            ApiParameterCollection parameters = new ApiParameterCollection();
            //分析参数
            if (request.ContentType.IsNotEmpty() && request.ContentType.StartsWith("application/json", StringComparison.CurrentCultureIgnoreCase) && request.Data.IsNotEmpty())
            {
                // The JSON branch is taken only for a non-empty body whose content type starts
                // with application/json, compared case-insensitively; form, query and files are
                // then not consulted at all.
                string json = Encoding.UTF8.GetString(request.Data);
                // A root that is not an object, such as an array, makes jsonObj null, so nothing
                // binds and the final loop reports each non-ignorable parameter as missing;
                // malformed JSON throws from Parse.
                JObject jsonObj = JToken.Parse(json) as JObject;
                foreach (ParameterInfo info in method.DeclareMethod.GetParameters())
                {
                    if (jsonObj != null && jsonObj.ContainsKey(info.Name))
                    {
                        JToken o = jsonObj[info.Name];
                        // A string token yields its text without quotes, while nested objects and
                        // arrays yield their JSON text, which ToPaValue then converts to the
                        // declared parameter type.
                        string value = o == null ? null : o.ToString();
                        values.Add(info.Name, value);
                        parameters.Add(info.Name, ApiUtils.ToPaValue(value, info.ParameterType));
                    }
                }
            }
            else
            {
                foreach (ParameterInfo info in method.DeclareMethod.GetParameters())
                {
                    // Precedence for each parameter is form, then query string, then uploaded
                    // files; a name present in both form and query takes the form value.
                    if (info.Name.In(request.Form.AllKeys))
                    {
                        string value = request.Form[info.Name];
                        values.Add(info.Name, value);
                        parameters.Add(info.Name, ApiUtils.ToPaValue(value, info.ParameterType));
                    }
                    else if (info.Name.In(request.Route.Query.AllKeys))
                    {
                        string value = request.Route.Query[info.Name];
                        values.Add(info.Name, value);
                        parameters.Add(info.Name, ApiUtils.ToPaValue(value, info.ParameterType));
                    }
                    else if (info.Name.In(request.Files.AllKeys))
                    {
                        // Files bind only to ApiPostedFile or ApiPostedFile[] parameters; for any
                        // other type the name stays unbound and is treated as missing below. For
                        // an array, values records the count, e.g. "3" for three files.
                        if (info.ParameterType == typeof(ApiPostedFile))
                        {
                            ApiPostedFile postedFile = request.Files[info.Name];
                            values.Add(info.Name, postedFile.FileName);
                            parameters.Add(info.Name, postedFile);
                        }
                        else if (info.ParameterType == typeof(ApiPostedFile[]))
                        {
                            ApiPostedFile[] postedFiles = request.Files.GetMultiple(info.Name);
                            values.Add(info.Name, postedFiles.Length.ToString());
                            parameters.Add(info.Name, postedFiles);
                        }
                    }
                }
            }
            //多版本支持
            if (method.UseMultiVersion && useVersion)
            {
                // A fresh IApiMultiVersion is built for each call from the method's MultiVersion
                // type, and ToHighParams can rewrite values and parameters for the client's
                // version before arguments are ordered. CallBack passes useVersion false to skip
                // this.
                IApiMultiVersion multiVersion = Activator.CreateInstance(method.MultiVersion) as IApiMultiVersion;
                multiVersion.ToHighParams(apiVersion, method, values, parameters);
            }
            // Arguments are emitted in declared parameter order, so the array lines up position by
            // position with DeclareMethod.Invoke.
            List<object> listRes = new List<object>();
            foreach (ParameterInfo info in method.DeclareMethod.GetParameters())
            {
                int index = parameters.MappingIndex(info.Name);
                if (index != -1)
                {
                    listRes.Add(parameters[index].Value);
                }
                else
                {
                    // A missing parameter throws WarnException unless it is marked ApiIgnorable;
                    // then its declared default value is used, or null when it has none.
                    if (!Reflections.IsDefined<ApiIgnorableAttribute>(info))
                    {
                        throw new WarnException(1130005, string.Format(R.G(113003007, "{0}客户端服务的{1}方法缺少{2}参数"), method.Service.Name, method.Name, info.Name));
                    }
                    else
                    {
                        if (info.HasDefaultValue)
                            listRes.Add(info.DefaultValue);
                        else
                            listRes.Add(null);
                    }
                }
            }
            return listRes.ToArray();
        }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="apiService">优先使用配置在ApiClient上的名称</param>
        public static object CreateInstance(string apiService)
        {
            // Resolves the service by name, then its implementation record for namespace and
            // assembly, and builds the class through its parameterless constructor; an unresolved
            // type throws WarnException.
            ApiImplServiceInfo service = GetService(apiService);
            ApiImplInfo impl = GetImpl(service.ImplName);
            Type type = LocalOS.Reflector.GetType(impl.Namespace, service.ClassName, impl.Assembly);
            if (type == null)
                throw new WarnException(1130006, string.Format(R.G(113003008, "{0}Api服务实现类型丢失"), service.Name));
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// 创建实例
        /// </summary>
        public static object CreateInstance(ApiImplServiceInfo service, ApiImplMethodInfo method)
        {
            ApiImplInfo impl = GetImpl(service.ImplName);
            Type type = LocalOS.Reflector.GetType(impl.Namespace, service.ClassName, impl.Assembly);
            if (type == null)
                throw new WarnException(1130006, string.Format(R.G(113003008, "{0}Api服务实现类型丢失"), service.Name));
            object instance = Activator.CreateInstance(type);
            // When the method has an External property, the value of that property on the new
            // instance replaces the instance, so the method is invoked on that nested object.
            if (method.External != null)
            {
                instance = method.External.GetValue(instance, null);
            }
            return instance;
        }

        /// <summary>
        /// 格式化返回结果
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="result">返回结果</param>
        private static void FillResult(ApiContext context, object result)
        {
            // ETag data is attached only for GET requests whose result implements IDataETag; the
            // result itself is stored in every case, including null.
            ApiRequest request = context.Request;
            ApiResponse response = context.Response;
            if (result != null)
            {
                //仅GET方法支持ETag
                if (request.Method == ApiMethod.Get && result is IDataETag)
                {
                    IDataETag data = result as IDataETag;
                    response.AddData(new ApiETag() { ETag = data.ETag, LastModified = data.LastModified });
                }
            }
            response.Result.Data = result;
        }

        /// <summary>
        /// 按指定Api协议进行处理
        /// </summary>
        public static void Process(ApiContext context, ApiLinkInConfig inConfig)
        {
            // Grant requests never reach a service method: the supplied secret is checked against
            // the configured link for the AppID and a new token is returned.
            ApiRoute route = context.Request.Route;
            //如果是api-grant服务
            if (route.Protocol == ApiProtocol.Grant)
            {
                ApiGrant grant = ApiGrant.CreateBy(context.Request);
                ApiLinkInConfig link = ApiConfig.GetIn(grant.AppID);
                // An ordinary string comparison of the configured and supplied secrets; a mismatch
                // throws before any token is built.
                if (link.AppSecret != grant.AppSecret)
                    throw new WarnException(1140001, R.G(114001001, "应用标记或应用密码错误，请检查后重试"));
                // The token is built from the grant's AppID and AppVersion, and its token,
                // version, expiry minutes and build date are copied into the result.
                ApiTokenInfo apiTokenInfo = ApiTokenManager.BuildToken(grant.AppID, grant.AppVersion);
                ApiGrantResult result = new ApiGrantResult()
                {
                    Token = apiTokenInfo.ApiToken,
                    Version = apiTokenInfo.ApiVersion,
                    ExpireMinutes = apiTokenInfo.ExpireMinutes,
                    BuildDate = apiTokenInfo.BuildDate
                };
                FillResult(context, result);
            }
            else
            {
                ApiRequest request = context.Request;
                ApiResponse response = context.Response;
                // Timing starts before service lookup, so the elapsed time given to the monitor
                // and metrics includes lookup, authorization and argument binding.
                Stopwatch watch = Stopwatch.StartNew();
                //检查服务名/方法名
                if (route.Service.IsEmpty() || route.Method.IsEmpty())
                    throw new WarnException(1130002, R.G(113003003, "Api服务名称或方法名为空，请检查客户端请求是否正确"));
                // Lookup failures throw before the try block, so neither the monitor nor the
                // authorization release in finally sees them.
                ApiImplServiceInfo service = GetService(route.Service);
                ApiImplMethodInfo method = GetMethod(service, route.Method);
                //请求监视
                IApiMonitor monitor = AppRoot.Get<IApiMonitor>();
                try
                {
                    monitor.BeginRequest(request);
                    // Authorization runs only when the method sets neither RequestAuthorize nor
                    // NonAuthorize; the IApiAuthorize is picked by the link config's AuthID.
                    if (!method.RequestAuthorize && !method.NonAuthorize)
                    {
                        IApiAuthorize authorize = AppRoot.Get<IApiAuthorize>(inConfig.AuthID);
                        authorize.CheckAuth(inConfig, context.Request);
                    }
                    // An empty client version stops the request here, after authorization but
                    // before any arguments are bound.
                    string clientVersion = GetClientVersion(request);
                    if (clientVersion.IsEmpty())
                        throw new WarnException(1130004, R.G(113003006, "Api客户端版本为空"));
                    object[] invokeParams = GetMethodParameters(request, method, true, clientVersion);
                    object instance = CreateInstance(service, method);
                    object retValue = CallMethod(context, instance, method, invokeParams, watch);
                    // Results are mapped back to the client's version only for multi-version
                    // methods, using a second IApiMultiVersion instance created for this step.
                    if (method.UseMultiVersion)
                    {
                        IApiMultiVersion multiVersion = Activator.CreateInstance(method.MultiVersion) as IApiMultiVersion;
                        retValue = multiVersion.ToLowResult(clientVersion, method, retValue);
                    }
                    FillResult(context, retValue);
                    monitor.EndRequest(request, response, watch.Elapsed);
                }
                catch (Exception except)
                {
                    monitor.EndRequestFail(request, response, watch.Elapsed, except);
                    // Every failure inside the try, including authorization and version errors,
                    // goes to EndRequestFail and is rethrown wrapped in ShellException.
                    throw new ShellException(except);
                }
                finally
                {
                    // Release runs whenever the same condition held, after success, after failure,
                    // and also when CheckAuth itself threw.
                    if (!method.RequestAuthorize && !method.NonAuthorize)
                    {
                        IApiAuthorize authorize = AppRoot.Get<IApiAuthorize>(inConfig.AuthID);
                        authorize.Release(inConfig, context.Request);
                    }
                }
            }
        }

        /// <summary>
        /// 请求回调
        /// </summary>
        public static void CallBack(ApiContext context)
        {
            // Uses the same lookup and monitoring as Process but skips authorization and the
            // client version check. Instead the target method must carry ApiCallBackAttribute, or
            // an ApiException with HTTP 401 is thrown, and version mapping is skipped for both
            // arguments and result.
            ApiRoute route = context.Request.Route;
            ApiRequest request = context.Request;
            ApiResponse response = context.Response;
            Stopwatch watch = Stopwatch.StartNew();
            //检查服务名/方法名
            if (route.Service.IsEmpty() || route.Method.IsEmpty())
                throw new WarnException(1130002, R.G(113003003, "Api服务名称或方法名为空，请检查客户端请求是否正确"));
            ApiImplServiceInfo service = GetService(route.Service);
            ApiImplMethodInfo method = GetMethod(service, route.Method);
            //请求监视
            IApiMonitor monitor = AppRoot.Get<IApiMonitor>();
            try
            {
                monitor.BeginRequest(request);
                if (!Reflections.IsDefined<ApiCallBackAttribute>(method.DeclareMethod))
                    throw new ApiException(HttpStatusCode.Unauthorized, 1130011, string.Format(R.G(113003009, "{0}/{1}接口禁止请求回调方法，请使用带ApiCallBackAttribute属性的方法"), route.Service, route.Method));
                object[] invokeParams = GetMethodParameters(request, method, false, string.Empty);
                object instance = CreateInstance(service, method);
                object retValue = CallMethod(context, instance, method, invokeParams, watch);
                FillResult(context, retValue);
                monitor.EndRequest(request, response, watch.Elapsed);
            }
            catch (Exception except)
            {
                monitor.EndRequestFail(request, response, watch.Elapsed, except);
                throw new ShellException(except);
            }

        }

        /// <summary>
        /// Saas请求处理
        /// </summary>
        public static void SaasServerProcess(ApiContext context)
        {
            // Like Process without the grant branch or authorization: the service comes from
            // GetServiceNoIndIds, and a client version is still required and drives argument and
            // result mapping.
            ApiRoute route = context.Request.Route;
            ApiRequest request = context.Request;
            ApiResponse response = context.Response;
            Stopwatch watch = Stopwatch.StartNew();
            //检查服务名/方法名
            if (route.Service.IsEmpty() || route.Method.IsEmpty())
                throw new WarnException(1130002, R.G(113003003, "Api服务名称或方法名为空，请检查客户端请求是否正确"));
            ApiImplServiceInfo service = GetServiceNoIndIds(route.Service);
            ApiImplMethodInfo method = GetMethod(service, route.Method);
            //请求监视
            IApiMonitor monitor = AppRoot.Get<IApiMonitor>();
            try
            {
                monitor.BeginRequest(request);
                string clientVersion = GetClientVersion(request);
                if (clientVersion.IsEmpty())
                    throw new WarnException(1130004, R.G(113003006, "Api客户端版本为空"));
                object[] invokeParams = GetMethodParameters(request, method, true, clientVersion);
                object instance = CreateInstance(service, method);
                object retValue = CallMethod(context, instance, method, invokeParams, watch);
                if (method.UseMultiVersion)
                {
                    IApiMultiVersion multiVersion = Activator.CreateInstance(method.MultiVersion) as IApiMultiVersion;
                    retValue = multiVersion.ToLowResult(clientVersion, method, retValue);
                }
                FillResult(context, retValue);
                monitor.EndRequest(request, response, watch.Elapsed);
            }
            catch (Exception except)
            {
                monitor.EndRequestFail(request, response, watch.Elapsed, except);
                throw new ShellException(except);
            }
            finally
            {
            }

        }

        /// <summary>
        /// 调用接口
        /// </summary>
        /// <param name="apiService">接口服务类名</param>
        /// <param name="apiMethod">接口服务方法</param>
        /// <param name="apiParams">接口服务参数</param>
        /// <returns>执行结果</returns>
        public static object Process(string apiService, string apiMethod, object[] apiParams)
        {
            // In-process call that bypasses filters, monitoring, metrics, authorization and
            // version mapping; apiParams must already match the declared signature, and exceptions
            // from Invoke arrive wrapped in TargetInvocationException.
            ApiImplServiceInfo service = GetService(apiService);
            ApiImplMethodInfo method = GetMethod(service, apiMethod);
            //创建实例
            object instance = CreateInstance(service, method);
            return method.DeclareMethod.Invoke(instance, apiParams);
        }

        /// <summary>
        /// The Duration and HighTime attributes are read before invoking, and either may be absent;
        /// both go to MetricsRegistry after success or failure along with the time elapsed on the
        /// request's watch.
        /// </summary>
        private static object CallMethod(ApiContext context, object instance, ApiImplMethodInfo method, object[] apiParams, Stopwatch watch)
        {
            DurationAttribute dur = Reflections.GetAttribute<DurationAttribute>(method.DeclareMethod);
            HighTimeAttribute hit = Reflections.GetAttribute<HighTimeAttribute>(method.DeclareMethod);
            try
            {
                object result = method.DeclareMethod.Invoke(instance, apiParams);
                MetricsRegistry.Duration(context.Metrics, dur, instance, method.DeclareMethod, apiParams, watch.Elapsed);
                MetricsRegistry.HighTime(context.Metrics, hit, instance, method.DeclareMethod, apiParams, watch.Elapsed);
                return result;
            }
            catch (Exception err)
            {
                MetricsRegistry.Err_Duration(context.Metrics, dur, instance, method.DeclareMethod, apiParams, watch.Elapsed, err);
                MetricsRegistry.Err_HighTime(context.Metrics, hit, instance, method.DeclareMethod, apiParams, watch.Elapsed, err);
                // Reflection has already wrapped the method's exception in
                // TargetInvocationException; it is wrapped again here, and the calling Process,
                // CallBack or SaasServerProcess wraps it once more.
                throw new ShellException(err);
            }
        }
    }
}
