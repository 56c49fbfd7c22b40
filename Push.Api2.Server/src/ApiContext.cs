/*
 * Holds the state of one API call in an AsyncLocal slot and drives how that call is processed.
 * BuildCurrent builds the request, response, principal and a fresh metrics registry from the
 * adapter, and makes the context Current for the calling flow. Process then picks
 * SaasServerProcess, CallBackProcess or ApiProcess from the route protocol. Each path times the
 * call, runs ApiServer, flushes response data, copies Information and Warning into the result,
 * optionally attaches debug text and logs; exceptions become an error result. After success or a
 * handled failure, the response goes out through the adapter and the metrics are submitted.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Push.Api2.Core;
using Push.Core;
using Push.Metrics;

namespace Push.Api2.Server
{
    /// <summary>
    /// 接口环境变量
    /// </summary>
    public class ApiContext
    {
        /// <summary>
        /// 内容记录最大长度：10240
        /// </summary>
        private const int Log_FullLength = 10 * 1024;

        /// <summary>
        /// 内容记录最大长度：100
        /// </summary>
        private const int Log_MaxLength = 100;

        /// <summary>
        /// 接口调用时间大于等于此值，记录到Warn日志
        /// </summary>
        private const int Log_ElapsedSeconds = 15;

        /// <summary>
        /// 接口环境变量内部变量
        /// </summary>
        private static readonly AsyncLocal<ApiContext> Local = new AsyncLocal<ApiContext>();

        /// <summary>
        /// 初始化<see cref="ApiContext"/>
        /// </summary>
        /// <param name="adapter">接口协议</param>
        /// <param name="isDebug">是否启用调试模式</param>
        private ApiContext(IApiAdapter adapter, bool isDebug)
        {
            // Request and Response are built once here and shared by every later step of the call,
            // so filters, services and logging all read and write the same two objects.
            this.Adapter = adapter;
            this.Request = adapter.BuildRequest();
            this.Response = adapter.BuildResponse();

            // Adapters that also implement IApiPrincipal supply the caller identity; for every
            // other adapter Principal falls back to ApiPrincipal.Empty.
            if(adapter is IApiPrincipal adapterPrincipal) this.Principal = adapterPrincipal.BuildPrincipal();
            else this.Principal = ApiPrincipal.Empty;

            // 初始化Metrics
            var buildMetrics = AppRoot.Get<IMetricsRegistryBuilder>();
            // Each context gets its own registry from Create(), so metrics recorded during one
            // call are submitted together at the end of that call's processing method.
            this.Metrics = buildMetrics.Create();

            // Information and Warning start empty; code running during processing adds to them,
            // and their text is copied onto the result only on the success path.
            this.Information = new ApiMessage();
            this.Warning = new ApiMessage();
            this.IsDebug = isDebug;
        }

        /// <summary>
        /// 当前接口环境变量
        /// </summary>
        public static ApiContext Current => Local.Value;

        /// <summary>
        /// 当前接口环境的指标集合列表
        /// </summary>
        public static IMetricsRegistry CurrentMetrics
        {
            get
            {
                // Returns null instead of throwing when no context has been built on the current
                // execution flow.
                ApiContext context = Local.Value;
                if (context != null)
                {
                    return context.Metrics;
                }
                return null;
            }
        }

        /// <summary>
        /// 创建当前接口环境变量
        /// </summary>
        /// <param name="adapter">接口协议</param>
        /// <param name="isDebug">是否启用调试模式</param>
        public static void BuildCurrent(IApiAdapter adapter, bool isDebug)
        {
            // Because this method is not async, the value set on the AsyncLocal stays visible to
            // the caller and flows into work it later starts or awaits; building again on the same
            // flow replaces the earlier context.
            Local.Value = new ApiContext(adapter, isDebug);
        }

        /// <summary>
        /// 接口协议
        /// </summary>
        public IApiAdapter Adapter { get; }

        /// <summary>
        /// 身份信息
        /// </summary>        
        public ApiPrincipal Principal { get; }

        /// <summary>
        /// 接口请求
        /// </summary>
        public ApiRequest Request { get; }

        /// <summary>
        /// 接口响应
        /// </summary>
        public ApiResponse Response { get; }

        /// <summary>
        /// 接口消息
        /// </summary>
        public ApiMessage Information { get; }

        /// <summary>
        /// 接口警告
        /// </summary>
        public ApiMessage Warning { get; }

        /// <summary>
        /// 当前环境是否为调试模式
        /// </summary>
        public bool IsDebug { get; }

        /// <summary>
        /// 获取 指标集合列表
        /// </summary>
        public IMetricsRegistry Metrics { get; }

        /// <summary>
        /// 处理接口
        /// </summary>
        public void Process()
        {
            // The protocol comes from the request route; anything that is neither SaasServer nor
            // CallBack, Notify for example, takes the general ApiProcess path.
            ApiProtocol protocol = this.Request.Route.Protocol;
            if (protocol == ApiProtocol.SaasServer)
            {
                SaasServerProcess();
            }
            else if (protocol == ApiProtocol.CallBack)
            {
                CallBackProcess();
            }
            else
            {
                ApiProcess();
            }
        }

        /// <summary>
        /// 处理接口请求
        /// </summary>
        public void ApiProcess()
        {
            // Started before any work, so the durations in debug info and logs cover client
            // lookup, filters and service execution.
            Stopwatch watchWithRequest = Stopwatch.StartNew();

            // result is the same object as Response.Result, so assignments through either name
            // change the same result.
            ApiResult result = this.Response.Result;
            // Stays null when the failure happens before the client configuration is looked up,
            // and is then passed as null to FilterResponseFail.
            ApiLinkInConfig inConfig = null;
            IApiLogger apiLogger = AppRoot.Get<IApiLogger>();

            try
            {
                string clientID = ApiServer.GetClientID(this.Request);
                // A request without a client ID is rejected with error code 1130003 before any
                // configuration lookup or filter runs.
                if (clientID.IsEmpty())
                {
                    throw new ApiBadAppIDException(1130003, R.G(113003004, ""));
                }

                inConfig = ApiConfig.GetIn(clientID);

                // Request filters run before the service; a filter that throws, such as the
                // frequency filter, keeps ApiServer.Process from running and sends control to the
                // catch blocks.
                ApiServer.FilterRequest(this, inConfig);
                ApiServer.Process(this, inConfig);

                // GET请求设置为200，DELETE请求设置为204；常见的错误码我们尽量不要使用500这么大范围的码。这样第三方代码的监控上无法区分是API的问题，还是别人。
                if (this.Request.Method == ApiMethod.GET)
                {
                    // Only GET and DELETE get a fixed status on success (200 and 204); other
                    // methods keep whatever status processing or response data set.
                    this.Response.Status.SetOK(); 
                }
                else if (this.Request.Method == ApiMethod.DELETE)
                {
                    this.Response.Status.SetNoContent(); 
                }

                // Response data objects write themselves into the response before the OK filters
                // run, so those filters see the final response content.
                this.Response.DataFlush();

                ApiServer.FilterResponseOK(this, inConfig);

                // Messages are read after the OK filters, so messages those filters add are
                // included in the result.
                result.Information = this.Information.ToString();
                result.Warning = this.Warning.ToString();
                if (this.IsDebug)
                {
                    // Debug info is built only in debug mode and captures the elapsed time at this
                    // point.
                    result.Debug = CreateDebugOK(result, watchWithRequest);
                }

                // LogOK writes to the API text log, while apiLogger records request, response and
                // elapsed time through the registered IApiLogger.
                LogOK(result, watchWithRequest);
                apiLogger.Write(this.Request, this.Response, watchWithRequest.Elapsed);
            }
            catch (ApiBadAppIDException appEx)
            {
                // A bad client ID is reported as 400 with the exception's own code and message,
                // without going through FillError or the response-fail filters.
                this.Response.Status.SetBadRequest();
                this.Response.Result.ErrCode = appEx.ErrCode;
                this.Response.Result.ErrMsg = appEx.Message;

                if (this.IsDebug)
                {
                    result.Debug = CreateDebugFail(result, watchWithRequest, appEx);
                }

                LogFail(result, watchWithRequest, appEx);
                apiLogger.WriteError(this.Request, this.Response, watchWithRequest.Elapsed, appEx);
            }
            catch (Exception ex)
            {
                // Every other failure gets its status, code, message and data from FillError; the
                // response-fail filters then run with whatever inConfig had been reached.
                FillError(result, ex);

                ApiServer.FilterResponseFail(this, inConfig);

                if (this.IsDebug)
                {
                    result.Debug = CreateDebugFail(result, watchWithRequest, ex);
                }

                LogFail(result, watchWithRequest, ex);
                apiLogger.WriteError(this.Request, this.Response, watchWithRequest.Elapsed, ex);
            }

            // Runs after the success path and after either handled failure, so the client gets the
            // response built above and this call's metrics are submitted.
            this.Adapter.Output(this.Response);
            this.Metrics.Submit();
        }

        /// <summary>
        /// 输出Error
        /// </summary>
        /// <param name="result">接口结果</param>
        /// <param name="err">异常实例</param>
        protected void FillError(ApiResult result, Exception err)
        {
            // Defaults for a chain that carries no code of its own: status 400 and ErrCode 1.
            // Callers pass Response.Result as result, so these defaults sit on the same object the
            // loop writes.
            this.Response.Status.SetBadRequest();
            this.Response.Result.ErrCode = 1;

            // Walks down only through ShellException and TargetInvocationException wrappers; each
            // level overwrites ErrMsg and, for ApiException or BaseException, ErrCode and ErrData,
            // so later levels win. Example: a TargetInvocationException wrapping an ApiException
            // with HttpCode 404 leaves the inner message, its ErrCode and status 404.
            while (err != null)
            {
                // ApiException is checked first because it is the only branch that also changes
                // the HTTP status.
                if (err is ApiException apiErr)
                {
                    result.ErrCode = apiErr.ErrCode;
                    result.ErrData = apiErr.ErrData;

                    this.Response.Status.Set(apiErr.HttpCode);
                }
                else if (err is BaseException baseErr)
                {
                    result.ErrCode = baseErr.ErrCode;
                    result.ErrData = baseErr.ErrData;
                }

                result.ErrMsg = err.Message;

                // Any other exception type ends the walk, so its InnerException is not examined
                // here, unlike in CreateDebugFail.
                if (err is ShellException || err is System.Reflection.TargetInvocationException)
                { err = err.InnerException; }
                else
                { err = null; }
            }
        }

        #region SaaS Server

        /// <summary>
        /// SaaS Server处理
        /// 
        /// 输出协议：REST API 调用模式(有返回值的请求)
        ///    
        /// 请求正常：
        ///     HttpCode: 200/OK [GET]
        ///               204/NoContent [DELETE]
        ///     头部：
        ///         信息：information
        ///         警告：warning
        ///     内容：
        ///         data/or/array json结构
        /// 
        /// 请求错误：
        ///     HttpCode: 400/BadRequest 或 ApiException指定的HttpCode
        ///     头部：
        ///         Fail代码：ErrorCode
        ///         Fail消息：ErrorMessage
        ///         调试信息：debug
        /// </summary>
        public void SaasServerProcess()
        {
            Stopwatch watchWithRequest = Stopwatch.StartNew();

            ApiResult result = this.Response.Result;
            IApiLogger apiLogger = AppRoot.Get<IApiLogger>();

            // Unlike ApiProcess, no client ID is read and no link-in configuration or request and
            // response filters are applied; ApiServer.SaasServerProcess does all of the service
            // work.
            try
            {
                // 处理服务
                ApiServer.SaasServerProcess(this);

                // GET请求设置为200，DELETE请求设置为204；常见的错误码我们尽量不要使用500这么大范围的码。这样第三方代码的监控上无法区分是API的问题，还是别人。
                if (this.Request.Method == ApiMethod.GET)
                {
                    // Same status rule as ApiProcess: GET becomes 200, DELETE becomes 204, other
                    // methods keep the status set during processing.
                    this.Response.Status.SetOK();
                }
                else if (this.Request.Method == ApiMethod.DELETE)
                {
                    this.Response.Status.SetNoContent();
                }

                this.Response.DataFlush();

                // As in ApiProcess, messages and debug info are attached only after the response
                // data has been flushed.
                result.Information = this.Information.ToString();
                result.Warning = this.Warning.ToString();
                if (this.IsDebug)
                {
                    result.Debug = CreateDebugOK(result, watchWithRequest);
                }

                LogOK(result, watchWithRequest); // 接口调用日志
                apiLogger.Write(this.Request, this.Response, watchWithRequest.Elapsed);
            }
            catch (ApiBadAppIDException appEx)
            {
                // Handled as in ApiProcess: status 400 with the exception's own code and message,
                // bypassing FillError.
                this.Response.Status.SetBadRequest();
                this.Response.Result.ErrCode = appEx.ErrCode;
                this.Response.Result.ErrMsg = appEx.Message;

                if (this.IsDebug)
                {
                    result.Debug = CreateDebugFail(result, watchWithRequest, appEx);
                }

                LogFail(result, watchWithRequest, appEx); // 接口调用日志
                apiLogger.WriteError(this.Request, this.Response, watchWithRequest.Elapsed, appEx);
            }
            catch (Exception err)
            {
                FillError(result, err);

                if (IsDebug)
                {
                    result.Debug = CreateDebugFail(result, watchWithRequest, err);
                }

                LogFail(result, watchWithRequest, err); // 接口调用日志
                apiLogger.WriteError(this.Request, this.Response, watchWithRequest.Elapsed, err);
            }

            // Output and metrics submission follow both the success path and the handled failures,
            // as in ApiProcess.
            this.Adapter.Output(this.Response);
            this.Metrics.Submit();
        }

        #endregion

        #region CallBack

        /// <summary>
        /// 回调处理
        /// </summary>
        public void CallBackProcess()
        {
            Stopwatch watchWithRequest = Stopwatch.StartNew();

            ApiResult result = this.Response.Result;
            IApiLogger apiLogger = AppRoot.Get<IApiLogger>();

            // Callbacks get no client lookup, no filters and no method-based status change; the
            // status is whatever ApiServer.CallBack and the response data set.
            try
            {
                // 处理服务
                ApiServer.CallBack(this);

                this.Response.DataFlush();

                result.Information = this.Information.ToString();
                result.Warning = this.Warning.ToString();
                if (this.IsDebug)
                {
                    result.Debug = CreateDebugOK(result, watchWithRequest);
                }

                LogOK(result, watchWithRequest);
                apiLogger.Write(this.Request, this.Response, watchWithRequest.Elapsed);
            }
            catch (Exception err)
            {
                // There is no separate bad-client-ID branch here, so every exception goes through
                // FillError.
                FillError(result, err);

                if (this.IsDebug)
                {
                    result.Debug = CreateDebugFail(result, watchWithRequest, err);
                }

                LogFail(result, watchWithRequest, err);
                apiLogger.WriteError(this.Request, this.Response, watchWithRequest.Elapsed, err);
            }

            this.Adapter.Output(this.Response);
            this.Metrics.Submit();
        }

        #endregion

        #region Debug Log  

        /// <summary>
        /// 创建调试信息：
        /// </summary>
        /// <param name="result">接口结果</param>
        /// <param name="watch">运行时间</param>
        /// <returns>调试信息</returns>
        protected ApiDebug CreateDebugOK(ApiResult result, Stopwatch watch)
        {
            // The Request and Response debug strings are snapshots taken now; Duration is the
            // stopwatch reading at this moment, while the stopwatch keeps running.
            ApiDebug debug = new ApiDebug()
            {
                Request = this.Request.Debug(),
                Response = this.Response.Debug(),
                Duration = watch.Elapsed
            };
            return debug;
        }

        /// <summary>
        /// 创建调试信息：
        /// </summary>
        /// <param name="result">接口结果</param>
        /// <param name="watch">运行时间</param>
        /// <param name="err">异常</param>
        /// <returns>调试信息</returns>
        protected ApiDebug CreateDebugFail(ApiResult result, Stopwatch watch, Exception err)
        {
            // Collects every level of the InnerException chain, not only the wrapper types that
            // FillError follows.
            string dbgErr = string.Empty;

            while (err != null)
            {
                string dbgMsg = string.Empty;

                if (err is ApiException)
                {
                    ApiException apiErr = err as ApiException;
                    // ApiException entries show the error code and the numeric HTTP code,
                    // BaseException entries show the error code, and other exceptions show only
                    // type and message.
                    dbgMsg = string.Format("   --- {0}: [{1}][HttpCode:{2}]{3} ---", err.GetType().FullName, apiErr.ErrCode, (int)apiErr.HttpCode, err.Message);
                }
                else if (err is BaseException)
                {
                    BaseException baseErr = err as BaseException;
                    dbgMsg = string.Format("   --- {0}: [{1}]{2} ---", err.GetType().FullName, baseErr.ErrCode, err.Message);
                }
                else
                {
                    dbgMsg = string.Format("   --- {0}: {1} ---", err.GetType().FullName, err.Message);
                }

                dbgMsg += Environment.NewLine + err.StackTrace;
                // Each level is placed in front of the text gathered so far, so the finished trace
                // lists the innermost exception first and the outermost last. Example: A wrapping
                // B yields B's header and stack, then A's.
                dbgMsg += Environment.NewLine + dbgErr;

                dbgErr = dbgMsg;

                err = err.InnerException;
            }

            ApiDebug debug = new ApiDebug()
            {
                Request = this.Request.Debug(),
                Response = this.Response.Debug(),
                Duration = watch.Elapsed,
                StackTrace = dbgErr
            };
            return debug;
        }

        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="result">接口结果</param>
        /// <param name="watch">运行时间</param>
        protected void LogOK(ApiResult result, Stopwatch watch)
        {
            IFlog log = AppRoot.FLog_API;
            string linePre = "----------";

            // A call taking 15 seconds or more is logged at Warn with values cut at 10240
            // characters when Warn is enabled; otherwise, if Debug is enabled, a shorter entry
            // with values cut at 100 characters is written.
            if (log.IsWarn && watch.Elapsed.TotalSeconds >= Log_ElapsedSeconds)
            {
                // Slow Notify calls are skipped, and because the else branch is not reached, they
                // are not written at Debug level either while Warn is enabled.
                if (this.Request.Route.Protocol != ApiProtocol.Notify)
                {
                    System.Text.StringBuilder msg = new System.Text.StringBuilder();
                    msg.AppendLine(string.Format("{0}[{1}][OK: {2}]{0}", linePre, this.Request.Method, (int)Response.Status.HttpCode));
                    msg.AppendLine("Url : " + this.Request.Route.Url);
                    LogUrlQuery(msg, this.Request.Route.Query, Log_FullLength);
                    LogForm(msg, this.Request.Form, Log_FullLength);
                    // Unlike LogFail, success entries include the serialized result data.
                    LogResult(msg, result, Log_FullLength);
                    msg.Append(string.Format("Time: {0:0.0} s", watch.Elapsed.TotalSeconds));

                    log.Warn(msg.ToString());
                }
            }
            else if (log.IsDebug)
            {
                System.Text.StringBuilder msg = new System.Text.StringBuilder();
                msg.AppendLine(string.Format("{0}[{1}][OK: {2}]{0}", linePre, this.Request.Method, (int)Response.Status.HttpCode));
                msg.AppendLine("Url : " + this.Request.Route.Url);
                LogUrlQuery(msg, this.Request.Route.Query, Log_MaxLength);
                LogForm(msg, this.Request.Form, Log_MaxLength);
                LogResult(msg, result, Log_MaxLength);
                msg.Append(string.Format("Time: {0:0.0} s", watch.Elapsed.TotalSeconds));

                log.Debug(msg.ToString());
            }
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="result">接口结果</param>
        /// <param name="watch">运行时间</param>
        protected void LogFail(ApiResult result, Stopwatch watch, Exception err)
        {
            IFlog log = AppRoot.FLog_API;
            string linePre = "----------";

            // Failures are passed to log.Warn with the exception whatever their duration and
            // without checking IsWarn; query and form use the long 10240-character limit, and
            // result data is left out.
            System.Text.StringBuilder msg = new System.Text.StringBuilder();
            msg.AppendLine(string.Format("{0}[{1}][Fail: {2}]{0}", linePre, this.Request.Method, (int)Response.Status.HttpCode));
            msg.AppendLine("Url : " + this.Request.Route.Url);
            LogUrlQuery(msg, this.Request.Route.Query, Log_FullLength);
            LogForm(msg, this.Request.Form, Log_FullLength);
            msg.Append(string.Format("Time: {0:0.0} s", watch.Elapsed.TotalSeconds));

            log.Warn(msg.ToString(), err);
        }

        /// <summary>
        /// 记录链接参数调试信息：
        /// </summary>
        /// <param name="msg">记录信息</param>
        /// <param name="queryString">请求链接参数</param>
        /// <param name="limitLength">限制调试信息长度</param>
        protected void LogUrlQuery(System.Text.StringBuilder msg, System.Collections.Specialized.NameValueCollection queryString, int limitLength)
        {
            // An empty collection adds nothing, not even the Query label.
            if (queryString.Count > 0)
            {
                int index = 0;
                msg.Append("Query: ");
                foreach (string key in queryString.AllKeys)
                {
                    // Pairs are joined with & in AllKeys order, with values written as they are,
                    // not URL-encoded.
                    if (index != 0) msg.Append("&");
                    string value = queryString[key];
                    // A limit of 0 or less disables truncation. Example: with limit 100, a
                    // 150-character value is logged as its first 100 characters followed by "...".
                    // A null value appears as empty text after the equals sign.
                    if (limitLength > 0 && value != null && value.Length > limitLength) value = value.Substring(0, limitLength) + "...";
                    msg.Append(key + "=" + value);
                    index++;
                }
                msg.AppendLine();
            }
        }

        /// <summary>
        /// 记录参数调试信息：
        /// </summary>
        /// <param name="msg">记录信息</param>
        /// <param name="form">请求参数</param>
        /// <param name="limitLength">限制调试信息长度</param>
        protected void LogForm(System.Text.StringBuilder msg, System.Collections.Specialized.NameValueCollection form, int limitLength)
        {
            // Same format and truncation rules as LogUrlQuery, under the Form label.
            if (form.Count > 0)
            {
                int index = 0;
                msg.Append("Form: ");
                foreach (string key in form.AllKeys)
                {
                    if (index != 0) msg.Append("&");
                    string value = form[key];
                    if (limitLength > 0 && value != null && value.Length > limitLength) value = value.Substring(0, limitLength) + "...";
                    msg.Append(key + "=" + value);
                    index++;
                }
                msg.AppendLine();
            }
        }

        /// <summary>
        /// 记录结果调试信息：
        /// </summary>
        /// <param name="msg">记录信息</param>
        /// <param name="result">接口结果</param>
        /// <param name="limitLength">限制调试信息长度</param>
        protected void LogResult(System.Text.StringBuilder msg, ApiResult result, int limitLength)
        {
            // Nothing is written when the result has no data.
            if (result.Data != null)
            {
                string resultJson = string.Empty;
                // For file results only the file name and content type are serialized, so file
                // content does not go into the log.
                if (result.Data is IApiFile fileResult)
                {
                    resultJson = LogJSON.Serialize(new
                    {
                        FileName = fileResult.FileName,
                        ContentType = fileResult.ContentType
                    });
                }
                else
                {
                    // Other data goes through LogJSON, whose converters reduce lists and
                    // DataTables to a count plus their first element or row.
                    resultJson = LogJSON.Serialize(result.Data);
                }

                // The cut counts characters of the JSON text; a limit of 0 or less keeps the whole
                // text.
                if (limitLength > 0 && resultJson != null && resultJson.Length > limitLength)
                {
                    resultJson = resultJson.Substring(0, limitLength) + "...";
                }

                msg.AppendLine(string.Format("Rslt: {0}", resultJson));
            }
        }

        #endregion
    }
}
