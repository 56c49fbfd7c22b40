// Does the web host's part for the Push Api2 server: sets up the environment and ApiServerInitializer,
// registers the [ApiService] interfaces of the assembly given (with their [ApiImpl] classes) and serves on 127.0.0.1.
// Apps and secrets come from ApiServer.json beside the program.
// Usage: mono ApiServer.exe <services.dll> [port]   (port 8765 by default)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.Core;
using Push.Data;
using Push.Metrics;

namespace ApiServerHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ApiServer <services.dll> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8765;
            Assembly services = Assembly.LoadFrom(Path.GetFullPath(args[0]));
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == services.GetName().Name ? services : null;

            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "ApiServer", ServiceIp = "127.0.0.1", ServicePort = port });
            AppRoot.Register<IFLogFactory>(new ConsoleLogFactory());
            AppRoot.Register<IStringSerializer>(new JsonSerializer());
            AppRoot.Register<IReflector>(new Reflector());
            AppRoot.Register<IMetricsRegistryBuilder>(new NoneMetricsRegistryBuilder());

            IFlog log = AppRoot.FLog_FX;
            string json = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApiServer.json"));
            ApiConfig.Initialize(log, JsonConvert.DeserializeObject<ApiConfigSettings>(json));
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

            // One ApiImplInfo per implementation name: the namespace of the class the [ApiImpl] names, in this assembly.
            var impls = services.GetTypes().Where(t => t.IsInterface && t.IsDefined(typeof(ApiImplAttribute), false))
                .Select(t => (ApiImplAttribute)t.GetCustomAttributes(typeof(ApiImplAttribute), false)[0])
                .GroupBy(a => a.ImplName)
                .Select(g => new ApiImplInfo(g.Key, services.GetTypes().First(t => t.Name == g.First().ClassName).Namespace, services.GetName().Name));
            ApiServer.RegisterImpls(impls.ToArray());
            ApiServer.RegisterServices(services);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            log.Info("serving http://127.0.0.1:" + port + "/Api");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => ApiHttpListenerAdapter.Process(context, false));
            }
        }
    }

    internal class JsonSerializer : IStringSerializer
    {
        public string Serialize(object obj, StringSerializerSettings settings)
        {
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { NullValueHandling = settings.IgnoreNull ? NullValueHandling.Ignore : NullValueHandling.Include });
        }

        public object Deserialize(string dataStr, Type objType)
        {
            return JsonConvert.DeserializeObject(dataStr, objType);
        }
    }

    internal class ConsoleLogFactory : IFLogFactory
    {
        private static readonly IFlog log = new ConsoleLog();
        public IFlog FxLog => log;
        public IFlog DbLog => log;
        public IFlog ApiLog => log;
        public IFlog CustLog => log;
    }

    internal class ConsoleLog : IFlog
    {
        public bool IsFatal => true;
        public bool IsWarn => true;
        public bool IsInfo => true;
        public bool IsDebug => false;
        public bool IsError => true;
        public void Debug(string message) { }
        public void Debug(string message, Exception ex) { }
        public void Info(string message) => Console.WriteLine("INFO  " + message);
        public void Info(string message, Exception ex) => Console.WriteLine("INFO  " + message + " " + ex.Message);
        public void Warn(string message) => Console.WriteLine("WARN  " + message);
        public void Warn(string message, Exception ex) => Console.WriteLine("WARN  " + message + " " + ex.Message);
        public void Error(string message) => Console.WriteLine("ERROR " + message);
        public void Error(string message, Exception ex) => Console.WriteLine("ERROR " + message + " " + ex);
        public void Fatal(string message) => Console.WriteLine("FATAL " + message);
        public void Fatal(string message, Exception ex) => Console.WriteLine("FATAL " + message + " " + ex);
    }
}
