/*
 * Sends signed API calls from this app to configured external apps and turns their responses into
 * results. Grant obtains a token through a Grant-protocol request and stores it. ProxyInvoke
 * builds a Sign-protocol request with NewRequest, puts the method arguments in the query string, a
 * url-encoded form or a multipart body, and passes it to Process. Process attaches cached ETag
 * data to cacheable GETs and sends the request. It throws WarnException on a failed result or an
 * unexpected HTTP status, copies remote warnings into ApiContext, and serves or refreshes the
 * local cache. Methods marked multi-version have their parameters converted down and their results
 * converted up by an IApiMultiVersion instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.Core;
using Push.Utils;

namespace Push.Api2.Client
{
    public static class ApiTokenClient
    {
        /// <summary>
        /// Prefix of an AppUrl that, in SaaS mode, makes CalcAppUrl resolve the address through
        /// service discovery instead of using the URL as written.
        /// </summary>
        const string _DISCOVERY = "DISCOVERY";
        /// <summary>
        /// Key under which Process adds the remote Warning and Information text to the current
        /// ApiContext.
        /// </summary>
        const string _MESSAGE_KEY = "Proxy"; // 用于判决是否属于传递消息的关键词

        //获取App之间的授权码
        public static ApiGrantResult Grant(string localAppId, string appId)
        {
            // appId selects the outbound config, whose AppSecret goes into the grant, while
            // localAppId is sent as the caller's AppID.
            ApiLinkOutConfig outer = ApiConfig.GetOut(appId);
            //根据配置信息产生访问授权所需的访问请求
            ApiWebRequest request = new ApiWebRequest();
            request.Route.Url = CalcAppUrl(outer);
            request.Route.Protocol = ApiProtocol.Grant;

            ApiNativeConfig native = ApiConfig.Native;
            ApiGrant para = new ApiGrant();
            para.AppID = localAppId;
            para.AppVersion = native.AppVersion;
            para.AppSecret = outer.AppSecret;
            request.AddData(para);
            // Process throws WarnException on any failure, so a token is stored only after a
            // successful grant.
            ApiGrantResult grantResult = (ApiGrantResult)Process(request, typeof(ApiGrantResult));

            //保存token
            ApiClientTokenInfo token = new ApiClientTokenInfo()
            {
                OutAppID = appId,
                LocalAppID = native.AppID,
                LocalAppVersion = native.AppVersion,

                ApiToken = grantResult.Token,
                ApiVersion = grantResult.Version,
                ExpireMinutes = grantResult.ExpireMinutes,
                BuildDate = grantResult.BuildDate,
            };
            // The stored ApiToken and ApiVersion are the values NewRequest reads from an
            // ApiClientTokenInfo to sign requests and declare the version.
            ApiClientTokenManager.UpdateToken(token);

            return grantResult;
        }

        //计算当前的访问路径
        static string CalcAppUrl(ApiLinkOutConfig outConfig)
        {
            string url = outConfig.AppUrl;
            if (AppConfig.UseSaasMode)
            {
                // The match is case-insensitive, and the fields are split by "$": the second field
                // is the service name and the third is the proxy ID, for example
                // "DISCOVERY$orders$p1" gives service "orders" and proxy "p1"; a missing field
                // becomes null.
                if (url.StartsWith(_DISCOVERY, StringComparison.CurrentCultureIgnoreCase))
                {
                    Env env = SaasEnv.Current;
                    string[] endPoints = url.SplitBy("$");
                    string serviceName = endPoints.Length > 1 ? endPoints[1] : null;
                    string proxyID = endPoints.Length > 2 ? endPoints[2] : null;

                    IServiceDiscovery discovery = AppRoot.Get<IServiceDiscovery>();
                    ServiceInstance instance = discovery.GetHealthOne(serviceName);
                    // If no healthy instance is found, the call stops here and no request is sent.
                    if (instance == null) throw new WarnException(ResID._1170005, string.Format(R.G(ResID._117009002, ""), serviceName));
                    // Continuing the example, the result is the instance base URL + "/" +
                    // CompanyID + "/" + AccountID + "/p1/Api"; a null proxy ID leaves that segment
                    // empty.
                    url = instance.BuildUrl() + "/" + env.CompanyID + "/" + env.AccountID + "/" + proxyID + "/Api";

                    AppRoot.FLog_FX.Debug(string.Format(R.G(ResID._117009003, ""), serviceName, url));
                }
            }

            // Outside SaaS mode, or for a URL without the discovery prefix, the configured URL is
            // returned unchanged.
            return url;
        }
        #region

        //创建网络请求包
        static ApiWebRequest NewRequest(string localAppId, ApiClientTokenInfo apiToken, string service, string method, ApiMethod httpMethod)
        {
            ApiLinkOutConfig outer = ApiConfig.GetOut(apiToken.OutAppID);
            ApiWebRequest request = new ApiWebRequest();
            request.Route.Url = CalcAppUrl(outer);
            request.Route.Protocol = ApiProtocol.Sign;
            request.Route.Service = service;
            request.Route.Method = method;
            request.Method = httpMethod;

            ApiSign sign = new ApiSign();
            sign.AppID = localAppId;
            // The signature is built from the granted token and the current local time, so it is
            // recomputed for each request.
            sign.Build(apiToken.ApiToken, DateTime.Now);
            request.AddData(sign);

            // The token's ApiVersion is sent with every request; ProxyInvoke uses the same value
            // to choose a multi-version conversion.
            request.AddData(new ApiVersion() { Version = apiToken.ApiVersion });

            return request;
        }

        //创建网络请求包
        static ApiWebRequest NewRequest(string localAppId, IApiRequest iApiRequest, ApiClientTokenInfo apiToken, string service, string method, ApiMethod httpMethod)
        {
            ApiLinkOutConfig outer = ApiConfig.GetOut(apiToken.OutAppID);
            ApiWebRequest request = new ApiWebRequest();
            request.Route.Url = CalcAppUrl(outer);
            request.Route.Protocol = ApiProtocol.Sign;
            request.Route.Service = service;
            request.Route.Method = method;
            request.Method = httpMethod;

            //支持集团站群同域名访问
            if (outer.UseMultiOrg && iApiRequest.Route.SOrgID.IsNotEmpty())
            {
                request.Route.SOrgID = iApiRequest.Route.SOrgID;
                List<string> urlFrags = new List<string>();
                urlFrags.AddRange(request.Route.Url.Split(new string[] { "/" }, StringSplitOptions.None));
                urlFrags.Insert(urlFrags.Count - 1, iApiRequest.Route.SOrgID);
                request.Route.Url = string.Join("/", urlFrags.ToArray());
            }

            ApiSign sign = new ApiSign();
            sign.AppID = localAppId;
            sign.Build(apiToken.ApiToken, DateTime.Now);
            request.AddData(sign);

            request.AddData(new ApiVersion() { Version = apiToken.ApiVersion });

            return request;
        }

        //填充网络请求包的Query部分
        static void FillRoute(ApiWebRequest request, ApiValueCollection apiValues)
        {
            NameValueCollection nvc = request.Route.Query;
            foreach (ApiValue apiValue in apiValues)
            {
                // NameValueCollection.Add appends rather than replaces, so a repeated name ends up
                // with several values under one key.
                nvc.Add(apiValue.Name, apiValue.Value);
            }
        }

        //填充网络请求包的Form部分
        static void FillForm(ApiWebRequest request, ApiValueCollection apiValues)
        {
            // Produces name=value pairs joined by "&", for example "a=1&b=x+y"; the first pair
            // gets no leading separator.
            int parCounts = 0;
            StringBuilder builder = new StringBuilder();
            foreach (ApiValue apiValue in apiValues)
            {
                if (parCounts++ != 0) builder.Append("&");
                // Names and values are url-encoded with the request's encoding, so the joined text
                // is pure ASCII and the ASCII conversion below loses nothing.
                string name = HttpUtility.UrlEncode(apiValue.Name, request.Encoding);
                string value = HttpUtility.UrlEncode(apiValue.Value, request.Encoding);
                builder.Append(string.Format("{0}={1}", name, value));
            }

            request.ContentType = "application/x-www-form-urlencoded";
            // An empty value collection yields an empty body that still carries the form content
            // type.
            request.ContentBytes = Encoding.ASCII.GetBytes(builder.ToString());
        }

        //填充网络请求包的File部分
        static void FillFormWithFile(ApiWebRequest request, ApiMethodInfo apiMethod, object[] methodParameters)
        {
            //声明Form文件头部间隔
            Random random = new Random((int)DateTime.Now.Ticks);
            StringBuilder boundaryBuilder = new StringBuilder();
            // Builds a 16-character boundary from digits, lowercase and uppercase letters: j from
            // 0 to 9 gives a digit, 10 to 35 gives 'a' to 'z', and 36 to 61 gives 'A' to 'Z', so j
            // = 40 gives 'E'.
            for (int i = 0; i < 16; i++)
            {
                int j = random.Next(0, 62);
                if (j <= 9) boundaryBuilder.Append(j.ToString());
                else if (j < 36) boundaryBuilder.Append((char)('a' + (j - 10)));
                else boundaryBuilder.Append((char)('A' + (j - 36)));
            }
            string boundary = string.Format("----WebKitFormBoundary{0}", boundaryBuilder.ToString());
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // Each part is preceded by CRLF, "--" and the boundary, and the closing marker adds a
            // trailing "--" as multipart/form-data requires.
            byte[] dataBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] eofBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            using (MemoryStream stream = new MemoryStream())
            {
                int parCounts = 0;
                // The first pass writes every non-file parameter as a text field and the second
                // pass writes the files, so text fields come before file parts; methodParameters
                // must be in the same order as the declared parameters.
                foreach (ParameterInfo p in apiMethod.DeclareMethod.GetParameters())
                {
                    object parData = methodParameters[parCounts++];
                    if (p.ParameterType != typeof(ApiPostedFile) && p.ParameterType != typeof(ApiPostedFile[]))
                    {
                        string h = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                        string headInfo = string.Format(h, p.Name, ApiUtils.ToPaText(parData));
                        byte[] headBytes = System.Text.Encoding.UTF8.GetBytes(headInfo);

                        stream.Write(dataBoundary, 0, dataBoundary.Length);
                        stream.Write(headBytes, 0, headBytes.Length);
                    }
                }

                parCounts = 0;
                foreach (ParameterInfo p in apiMethod.DeclareMethod.GetParameters())
                {
                    object parData = methodParameters[parCounts++];
                    if (p.ParameterType == typeof(ApiPostedFile))
                    {
                        ApiPostedFile parFile = parData as ApiPostedFile;

                        string h = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                        string headInfo = string.Format(h, p.Name, Path.GetFileName(parFile.FileName), parFile.ContentType);
                        byte[] headBytes = System.Text.Encoding.UTF8.GetBytes(headInfo);

                        stream.Write(dataBoundary, 0, dataBoundary.Length);
                        stream.Write(headBytes, 0, headBytes.Length);
                        // The file bytes are written raw after the part header, and the part is
                        // terminated by the next boundary's leading CRLF.
                        stream.Write(parFile.FileBytes, 0, parFile.FileBytes.Length);
                    }
                    else if (p.ParameterType == typeof(ApiPostedFile[]))
                    {
                        ApiPostedFile[] parFiles = parData as ApiPostedFile[];
                        // Every file in an array parameter becomes its own part under the same
                        // field name.
                        foreach (ApiPostedFile parFile in parFiles)
                        {
                            string h = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                            string headInfo = string.Format(h, p.Name, Path.GetFileName(parFile.FileName), parFile.ContentType);
                            byte[] headBytes = System.Text.Encoding.UTF8.GetBytes(headInfo);

                            stream.Write(dataBoundary, 0, dataBoundary.Length);
                            stream.Write(headBytes, 0, headBytes.Length);
                            stream.Write(parFile.FileBytes, 0, parFile.FileBytes.Length);
                        }
                    }
                }

                // The closing boundary is written once, after all parts.
                stream.Write(eofBoundary, 0, eofBoundary.Length);
                request.ContentBytes = stream.ToArray();
            }
        }

        #endregion

        #region 执行调用
 
        //执行一次调用，并处理返回的结果
        static object Process(ApiWebRequest apiRequest, Type resultType)
        {
            //ETag处理
            if (apiRequest.UseETag && apiRequest.Method == ApiMethod.GET)
            {
                //获取远端缓存信息
                string fetchUrl = apiRequest.Route.BuildUrl(apiRequest.Encoding);
                // The cache key is the full URL including the query, so calls with different
                // arguments use different cache entries.
                ApiClientCacheData ret = ApiClientCaching.Get(fetchUrl);

                if (ret != null)
                {
                    //有远端缓存,则插入本地ETag源数据
                    ApiETag localETag = new ApiETag();
                    localETag.ETag = ret.ETag;
                    localETag.LastModified = ret.LastModified;
                    // Sending the cached ETag and Last-Modified values lets the server answer 304
                    // instead of returning the data again.
                    apiRequest.AddData(localETag);
                }
            }

            // The flush happens after every AddData call, including the ETag data added just
            // above.
            apiRequest.DataFlush();
            IApiWebResponse response = apiRequest.GetResponse(resultType);
            // A failed API result is reported before the HTTP status is checked, and it carries
            // the remote error code and message.
            if (response.Result.IsFail())
            {
                ApiResult ret = response.Result;
                throw new WarnException(ret.ErrCode, R.G(ResID._117009001, "") + ret.ErrMsg);
            }

            //验证响应结果
            if (response.Status.HttpCode != HttpStatusCode.OK &&
                response.Status.HttpCode != HttpStatusCode.Created &&
                response.Status.HttpCode != HttpStatusCode.NoContent &&
                response.Status.HttpCode != HttpStatusCode.NotModified)
            {
                // Only 200, 201, 204 and 304 are accepted; any other status throws with the HTTP
                // description.
                throw new WarnException(ResID._1170002, string.Format(R.G(ResID._117002001, ""), response.Status.HttpDescription));
            }

            //验证API中发生的Warning和Infomation并传递出来
            ApiContext context = ApiContext.Current;
            // Without a current ApiContext, remote warnings and information are dropped.
            if (context != null)
            {
                ApiResult result = response.Result;
                if (result.Warning.IsNotEmpty()) context.Warning.Add(_MESSAGE_KEY, result.Warning);
                if (result.Information.IsNotEmpty()) context.Information.Add(_MESSAGE_KEY, result.Information);
            }

            //ETag处理
            if (apiRequest.UseETag && apiRequest.Method == ApiMethod.GET)
            {
                string fetchUrl = apiRequest.Route.BuildUrl(apiRequest.Encoding);

                if (response.Status.HttpCode == HttpStatusCode.NotModified)
                {
                    //返回304，则从本机缓存输出
                    ApiClientCacheData ret = ApiClientCaching.Get(fetchUrl);
                    if (ret != null)
                    {
                        // On a 304 whose cache entry is gone, control falls through and returns
                        // the response's own data.
                        return ret.Result;
                    }
                }
                else
                {
                    //返回非304，则刷新本地缓存
                    if ("ETag".In(response.Headers.AllKeys) && "Last-Modified".In(response.Headers.AllKeys))
                    {
                        // The cache is refreshed only when the response has both an ETag and a
                        // Last-Modified header.
                        ApiETag remoteEtag = ApiETag.CreateBy(response);
                        ApiClientCaching.Update(fetchUrl, remoteEtag, response.Result.Data);
                    }
                }
            }

            return response.Result.Data;
        }

        #endregion



        //获取一个动态构造的服务代理
        public static T GetProxy<T>(string appId) where T : class
        {
            // This overload uses the native config's AppID as the local app ID.
            IApiTokenClientProxy proxy = AppRoot.Get<IApiTokenClientProxy>();
            return proxy.Create<T>(ApiConfig.Native.AppID, appId);
        }

        //获取一个动态构造的服务代理
        public static T GetProxy<T>(string localAppId, string appId) where T : class
        {
            IApiTokenClientProxy proxy = AppRoot.Get<IApiTokenClientProxy>();
            return proxy.Create<T>(localAppId, appId);
        }

        //执行代理服务的调用
        public static object ProxyInvoke(string localAppId, ApiClientTokenInfo apiToken, ApiMethodInfo apiMethod, object[] methodParameters)
        {
            //产生本次调用请求包
            ApiWebRequest request = NewRequest(localAppId, apiToken, apiMethod.Service.Name, apiMethod.Name, apiMethod.Method);
            // A method with file parameters is sent as multipart whatever its HTTP method.
            // Otherwise, a GET without ETag becomes a POST with a form body, a GET with ETag sends
            // its arguments in the query so the URL can serve as the cache key, and other methods
            // send a form body.
            if (!apiMethod.HasFileParameter())
            {
                ApiValueCollection apiValues = GetApiValues(apiToken, apiMethod, methodParameters);
                request.UseETag = apiMethod.UseETag;

                if (apiMethod.Method == ApiMethod.GET)
                {
                    if (!request.UseETag)
                    {
                        request.Method = ApiMethod.POST;
                        FillForm(request, apiValues);
                    }
                    else
                    {
                        //仅仅GET模式能使用UseETag
                        FillRoute(request, apiValues);
                    }
                }
                else FillForm(request, apiValues);
            }
            else
            {
                FillFormWithFile(request, apiMethod, methodParameters);
            }

            //发送对应的服务请求，并返回对应的数据结果应该与声明的返回类型一致
            object result = null;
            if (apiMethod.UseMultiVersion)
            {
                // The converter chooses the result type that matches the token's older ApiVersion,
                // parses the response as that type, and then converts it to the declared return
                // type.
                IApiMultiVersion convert = Activator.CreateInstance(apiMethod.MultiVersion) as IApiMultiVersion;
                Type lowType = convert.GetLowResultType(apiToken.ApiVersion, apiMethod);
                result = Process(request, lowType);
                result = convert.ToHighResult(apiToken.ApiVersion, apiMethod, result);
            }
            else result = Process(request, apiMethod.DeclareMethod.ReturnType);
            return result;
        }

        //执行代理服务的调用的调用,IApiRequest会提供Header携带的信息
        public static object ProxyInvoke(string localAppId, IApiRequest iApiRequest, ApiClientTokenInfo apiToken, ApiMethodInfo apiMethod, object[] methodParameters)
        {
            //产生本次调用请求包
            ApiWebRequest request = NewRequest(localAppId, iApiRequest, apiToken, apiMethod.Service.Name, apiMethod.Name, apiMethod.Method);
            // The request is built the same way as in the overload above; the difference is that
            // NewRequest may add the incoming SOrgID to the URL.
            if (!apiMethod.HasFileParameter())
            {
                ApiValueCollection apiValues = GetApiValues(apiToken, apiMethod, methodParameters);
                request.UseETag = apiMethod.UseETag;
                if (apiMethod.Method == ApiMethod.GET)
                {
                    if (!request.UseETag)
                    {
                        request.Method = ApiMethod.POST;
                        FillForm(request, apiValues);
                    }
                    else
                    {
                        //仅仅GET模式能使用UseETag
                        FillRoute(request, apiValues);
                    }
                }
                else FillForm(request, apiValues);
            }
            else
            {
                FillFormWithFile(request, apiMethod, methodParameters);
            }

            //传递消息体的Header
            foreach (string key in iApiRequest.Headers.Keys)
            {
                // Only these six headers are forwarded from the incoming request; any others are
                // not sent on.
                if (key.In("Cookie", "X-PushApi-Agent", "X-PushApi-SessionID", "X-PushApi-ClientID", "X-PushApi-ClientAppID", "X-PushApi-ClientVersion"))
                {
                    request.Headers.Add(key, iApiRequest.Headers[key]);
                }
            }
            // Incoming cookies are forwarded as well as the Cookie header.
            request.Cookies.Add(iApiRequest.Cookies);

            //发送对应的服务请求，并返回对应的数据结果应该与声明的返回类型一致
            object result = null;
            if (apiMethod.UseMultiVersion)
            {
                IApiMultiVersion convert = Activator.CreateInstance(apiMethod.MultiVersion) as IApiMultiVersion;
                Type lowType = convert.GetLowResultType(apiToken.ApiVersion, apiMethod);
                result = Process(request, lowType);
                result = convert.ToHighResult(apiToken.ApiVersion, apiMethod, result);
            }
            else result = Process(request, apiMethod.DeclareMethod.ReturnType);
            return result;
        }

        //获取自动代理的参数集合
        static ApiValueCollection GetApiValues(ApiClientTokenInfo apiToken, ApiMethodInfo apiMethod, object[] methodParameters)
        {
            //收集服务方法的请求参数
            int parCounts = 0;
            // Arguments are matched to declared parameters by position, so methodParameters needs
            // at least as many entries as the method declares.
            ApiValueCollection apiValues = new ApiValueCollection();
            ApiParameterCollection srvParams = new ApiParameterCollection();
            foreach (ParameterInfo p in apiMethod.DeclareMethod.GetParameters())
            {
                object parData = methodParameters[parCounts++];
                // apiValues holds each argument as text under its parameter name, while srvParams
                // keeps the raw objects for the converter.
                apiValues.Add(p.Name, ApiUtils.ToPaText(parData));
                srvParams.Add(p.Name, parData);
            }

            if (apiMethod.UseMultiVersion)
            {
                IApiMultiVersion convert = Activator.CreateInstance(apiMethod.MultiVersion) as IApiMultiVersion;
                // The converter receives both collections and the token's version, and its changes
                // to apiValues are what get sent.
                convert.ToLowParams(apiToken.ApiVersion, apiMethod, apiValues, srvParams);
            }

            return apiValues;
        }
    }
}
