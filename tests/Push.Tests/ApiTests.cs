using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Push.Api2.Client;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.Core;
using Push.Data;
using Push.Metrics;
using Push.Utils;
using Xunit;

namespace Push.Tests
{
    [ApiService("Demo", "1.0")]
    [ApiImpl("DemoService", "Tests")]
    public interface IDemoService
    {
        [ApiPost]
        string Echo(string text, int count);

        [ApiGet]
        int Add(int a, int b);

        [ApiPost]
        ApiFile Reverse(ApiPostedFile file);
    }

    public class DemoService : IDemoService
    {
        public string Echo(string text, int count)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append(text);
            return sb.ToString();
        }

        public int Add(int a, int b) => a + b;

        public ApiFile Reverse(ApiPostedFile file)
        {
            byte[] bytes = (byte[])file.FileBytes.Clone();
            Array.Reverse(bytes);
            return new ApiFile { FileName = "r_" + file.FileName, ContentType = file.ContentType, FileBytes = bytes };
        }
    }

    /// <summary>The Push Api2 server on a loopback HttpListener, with the client calling it.</summary>
    [Collection("AppEnvironment")]
    public class ApiTests
    {
        private static readonly Lazy<string> Server = new Lazy<string>(Start);
        private static string BaseUrl => Server.Value;

        private static void Reg<T>(T service)
        {
            if (!AppRoot.IsRegister<T>()) AppRoot.Register<T>(service);
        }

        private static string Start()
        {
            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "test" });
            Reg<IFLogFactory>(new QuietLogFactory());
            Reg<IStringSerializer>(new NewtonsoftSerializer());
            Reg<IReflector>(new Reflector());
            Reg<IMetricsRegistryBuilder>(new NoneMetricsRegistryBuilder());
            Reg<IProxyGenerator>(new RemotingProxyGenerator());
            Reg<IApiClientContainer>(new ApiClientMemoryContainer());
            Reg<IApiTokenClientProxy>(new ApiTokenClientProxy());

            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string url = $"http://127.0.0.1:{port}/Api";

            IFlog log = AppRoot.FLog_FX;
            ApiConfig.Initialize(log, new ApiConfigSettings
            {
                Native = new ApiNativeConfig { AppID = "SRV", AppVersion = "1.0", MinVersion = "1.0", TokenMinutes = 30, IndIds = new string[0] },
                InConfigs = new[]
                {
                    new ApiLinkInConfig { AppID = "RAW", AppSecret = "raw-secret", AuthID = "Sign" },
                    new ApiLinkInConfig { AppID = "CLI", AppSecret = "cli-secret", AuthID = "Sign" },
                    new ApiLinkInConfig { AppID = "FREQ", AppSecret = "freq-secret", AuthID = "Sign", FPM = 2 },
                    new ApiLinkInConfig { AppID = "DIG", AppSecret = "dig-secret", AuthID = "Digest" },
                    new ApiLinkInConfig { AppID = "AGT", AppSecret = "", AuthID = "Agent" },
                },
                OutConfigs = new[] { new ApiLinkOutConfig { AppID = "SRV", AppSecret = "cli-secret", AppUrl = url } }
            });
            // The ExportApi stand-in (ExportTests) may have set up the one server of the process already.
            if (!AppRoot.IsRegister<IApiContainer>())
                ApiServerInitializer.Initialize(log, new ApiServerSettings
                {
                    Container = new ApiMemoryContainer(),
                    TokenStorage = new ApiTokenNoneStorage(),
                    TradeStorage = new ApiTradeMemoryStorage(),
                    Logger = new ApiNoneLogger(),
                    Monitor = new ApiNoneMonitor(),
                    Authorizes = new IApiAuthorize[] { new ApiSignAuthorize(), new ApiDigestAuthorize(), new ApiAgentAuthorize() },
                    Filters = new IApiFilter[] { new ApiVersionFilter(), new ApiFreqFilter() }
                });
            ApiServer.RegisterImpls(new ApiImplInfo("Tests", "Push.Tests", "Push.Tests"));
            ApiServer.RegisterServices(typeof(ApiTests).Assembly);

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    Task.Run(() => ApiHttpListenerAdapter.Process(context, false));
                }
            }) { IsBackground = true }.Start();
            return url;
        }

        private static (HttpStatusCode Status, JObject Body) Read(HttpResult result)
        {
            return (result.Response.StatusCode, JObject.Parse(result.AsText()));
        }

        private static (HttpStatusCode Status, JObject Body) Grant(string appId, string secret, string version = "1.0")
        {
            return Read(HttpClient.DoGet($"{BaseUrl}/Grant?AppID={appId}&AppVersion={version}&AppSecret={secret}", null));
        }

        private static HttpParameters SignHeaders(string appId, string token, string version = "1.0")
        {
            var sign = new ApiSign { AppID = appId };
            sign.Build(token, DateTime.Now);
            var values = new ApiValueCollection { { "AppID", sign.AppID }, { "Sign", sign.Sign }, { "Time", sign.Time.ToString() } };
            var headers = new HttpParameters();
            headers.Add("X-PushApi-Sign", ApiUtils.HeaderEncode(values, Encoding.UTF8));
            headers.Add("X-PushApi-Version", version);
            return headers;
        }

        private static HttpParameters Form(string text, int count)
        {
            var form = new HttpParameters();
            form.Add("text", text);
            form.Add("count", count.ToString());
            return form;
        }

        [Fact]
        public void GrantIssuesTokenAndSignedCallsReadFormAndJson()
        {
            var grant = Grant("RAW", "raw-secret");
            Assert.Equal(HttpStatusCode.OK, grant.Status);
            Assert.True((bool)grant.Body["Success"]);
            string token = (string)grant.Body["Data"]["Token"];
            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(30, (int)grant.Body["Data"]["ExpireMinutes"]);

            var form = Read(HttpClient.DoPostForms($"{BaseUrl}/Sign/Demo/Echo", SignHeaders("RAW", token), Form("ab", 2)));
            Assert.Equal(HttpStatusCode.OK, form.Status);
            Assert.Equal("abab", (string)form.Body["Data"]);

            var json = Read(HttpClient.DoPostJson($"{BaseUrl}/Sign/Demo/Echo", SignHeaders("RAW", token), "{\"text\":\"xy\",\"count\":3}"));
            Assert.Equal("xyxyxy", (string)json.Body["Data"]);
        }

        [Fact]
        public void WrongSecretSignatureOrAppAreRefusedWithTheirCodes()
        {
            var badSecret = Grant("RAW", "nope");
            Assert.Equal(HttpStatusCode.BadRequest, badSecret.Status);
            Assert.Equal(1140001, (int)badSecret.Body["ErrCode"]);

            var badSign = Read(HttpClient.DoPostForms($"{BaseUrl}/Sign/Demo/Echo", SignHeaders("RAW", "not-the-token"), Form("a", 1)));
            Assert.Equal(HttpStatusCode.BadRequest, badSign.Status);
            Assert.False((bool)badSign.Body["Success"]);
            Assert.Equal(1130010, (int)badSign.Body["ErrCode"]);

            var unknownApp = Read(HttpClient.DoPostForms($"{BaseUrl}/Sign/Demo/Echo", SignHeaders("NOPE", "x"), Form("a", 1)));
            Assert.Equal(HttpStatusCode.BadRequest, unknownApp.Status);
            Assert.Equal(1090004, (int)unknownApp.Body["ErrCode"]);

            var noApp = Read(HttpClient.DoPostForms($"{BaseUrl}/Sign/Demo/Echo", null, Form("a", 1)));
            Assert.Equal(1130003, (int)noApp.Body["ErrCode"]);
        }

        [Fact]
        public void VersionAndFrequencyFiltersRefuse()
        {
            var old = Read(HttpClient.DoPostForms($"{BaseUrl}/Sign/Demo/Echo", SignHeaders("RAW", "raw-secret", "0.9"), Form("a", 1)));
            Assert.Equal(1130009, (int)old.Body["ErrCode"]);

            Assert.Equal(HttpStatusCode.OK, Grant("FREQ", "freq-secret").Status);
            Assert.Equal(HttpStatusCode.OK, Grant("FREQ", "freq-secret").Status);
            var third = Grant("FREQ", "freq-secret");
            Assert.Equal(HttpStatusCode.BadRequest, third.Status);
            Assert.Equal(1130008, (int)third.Body["ErrCode"]);
        }

        [Fact]
        public void ClientVersionTenIsNewerThanNine()
        {
            Assert.NotNull(BaseUrl);
            ApiNativeConfig native = ApiConfig.Native;
            string min = native.MinVersion, app = native.AppVersion;
            native.MinVersion = native.AppVersion = "9.0";
            try
            {
                var grant = Grant("RAW", "raw-secret", "10.0");
                Assert.True((bool)grant.Body["Success"]);
                Assert.Equal("9.0", (string)grant.Body["Data"]["Version"]);
            }
            finally { native.MinVersion = min; native.AppVersion = app; }
        }

        [Fact]
        public void DigestAndAgentAuthorizers()
        {
            string body = "text=d&count=2";
            var digest = new ApiDigest { AppID = "DIG", AppVersion = "1.0", Timestamp = 1700000000 };
            digest.Digest = digest.CalcDigest(body, "dig-secret");
            var headers = new HttpParameters();
            headers.Add("X-PushApi-Digest", digest.BuildHeaderValue(Encoding.UTF8));
            Assert.Equal("dd", (string)Read(HttpClient.DoPostForms($"{BaseUrl}/Digest/Demo/Echo", headers, Form("d", 2))).Body["Data"]);
            var tampered = Read(HttpClient.DoPostForms($"{BaseUrl}/Digest/Demo/Echo", headers, Form("d", 3)));
            Assert.Equal(1130010, (int)tampered.Body["ErrCode"]);

            var agent = new HttpParameters();
            agent.Add("X-PushApi-Agent", "ClientID=AGT,ClientAppID=AGT,ClientVersion=1.0");
            Assert.Equal(HttpStatusCode.Unauthorized, Read(HttpClient.DoPostForms($"{BaseUrl}/Agent/Demo/Echo", agent, Form("g", 1))).Status);
            agent.Add("Cookie", "X-PushApi-SessionID=s1");
            Assert.Equal("gg", (string)Read(HttpClient.DoPostForms($"{BaseUrl}/Agent/Demo/Echo", agent, Form("g", 2))).Body["Data"]);
        }

        [Fact]
        public void ClientProxyFetchesTokenRenewsItWhenExpiredAndCallsTheService()
        {
            Assert.NotNull(BaseUrl);
            ApiClientTokenManager.UpdateToken(new ApiClientTokenInfo { OutAppID = "SRV", ApiToken = "stale", ApiVersion = "1.0", ExpireMinutes = 30, BuildDate = DateTime.Now.AddHours(-1) });
            var proxy = ApiTokenClient.GetProxy<IDemoService>("CLI", "SRV");

            Assert.Equal("abab", proxy.Echo("ab", 2));
            string token = ApiClientTokenManager.GetToken("SRV").ApiToken;
            Assert.NotEqual("stale", token);

            Assert.Equal(5, proxy.Add(2, 3));
            Assert.Equal(token, ApiClientTokenManager.GetToken("SRV").ApiToken);

            var ex = Assert.Throws<WarnException>(() => ApiTokenClient.GetProxy<IDemoService>("NOPE", "SRV").Echo("a", 1));
            Assert.Equal(1090004, ex.ErrCode);
        }

        [Fact]
        public void EnumParameterTextBindsToItsValue()
        {
            Assert.Equal(DayOfWeek.Friday, ApiUtils.ToPaValue(ApiUtils.ToPaText(DayOfWeek.Friday), typeof(DayOfWeek)));
            Assert.Equal(DayOfWeek.Monday, ApiUtils.ToPaValue("Monday", typeof(DayOfWeek?)));
        }

        [Fact]
        public void FileGoesUpAsMultipartAndComesBackAsFileResult()
        {
            Assert.NotNull(BaseUrl);
            var proxy = ApiTokenClient.GetProxy<IDemoService>("CLI", "SRV");
            ApiFile file = proxy.Reverse(new ApiPostedFile { FileName = "a.bin", ContentType = "application/octet-stream", FileBytes = new byte[] { 1, 2, 0, 255 } });

            Assert.Equal("r_a.bin", file.FileName);
            Assert.Equal("application/octet-stream", file.ContentType);
            Assert.Equal(new byte[] { 255, 0, 2, 1 }, file.FileBytes);
        }

        [Fact]
        public void SerializeWithLimitGivesTheJsonCutAtTheLimit()
        {
            var obj = new { Text = new string('a', 100) };

            Assert.Equal("{\"Text\":\"" + new string('a', 100) + "\"}", LogJSON.SerializeWithLimit(obj, 200));
            Assert.Equal("{\"Text\":\"" + new string('a', 11), LogJSON.SerializeWithLimit(obj, 20));
        }
    }

    internal class NewtonsoftSerializer : IStringSerializer
    {
        public string Serialize(object obj, StringSerializerSettings settings) => JsonConvert.SerializeObject(obj);
        public object Deserialize(string dataStr, Type objType) => JsonConvert.DeserializeObject(dataStr, objType);
    }

    internal class QuietLogFactory : IFLogFactory
    {
        private static readonly IFlog log = new QuietLog();
        public IFlog FxLog => log;
        public IFlog DbLog => log;
        public IFlog ApiLog => log;
        public IFlog CustLog => log;
    }

    internal class QuietLog : IFlog
    {
        public bool IsFatal => false;
        public bool IsWarn => false;
        public bool IsInfo => false;
        public bool IsDebug => false;
        public bool IsError => false;
        public void Debug(string message) { }
        public void Debug(string message, Exception ex) { }
        public void Info(string message) { }
        public void Info(string message, Exception ex) { }
        public void Warn(string message) { }
        public void Warn(string message, Exception ex) { }
        public void Error(string message) { }
        public void Error(string message, Exception ex) { }
        public void Fatal(string message) { }
        public void Fatal(string message, Exception ex) { }
    }

    /// <summary>IProxyGenerator over RealProxy: every interface call goes to the interceptor.</summary>
    internal class RemotingProxyGenerator : IProxyGenerator
    {
        public T Create<T>(IProxyInterceptor interceptor) where T : class => (T)new Proxy(typeof(T), interceptor).GetTransparentProxy();

        private class Proxy : RealProxy
        {
            private readonly IProxyInterceptor interceptor;

            public Proxy(Type type, IProxyInterceptor interceptor) : base(type) { this.interceptor = interceptor; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                try
                {
                    return new ReturnMessage(interceptor.Intercept((MethodInfo)call.MethodBase, call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }
        }
    }
}
