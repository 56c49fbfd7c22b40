// Stand-in for the ERP's export API: the 039 server on 127.0.0.1 with the IApiDoExport service, usable in-process.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.BRAVEREN.Json;
using Push.Core;
using Push.Data;
using Push.Metrics;

namespace ExportApi
{
    /// <summary>
    /// Serves http://127.0.0.1:{port}/Api with the Agent protocol: a request whose X-PushApi-Agent names the client
    /// (ClientID) and carries a session cookie (X-PushApi-SessionID) is answered from the database in ConnectionString.
    /// Services this process already has registered (log, serializer, the api server of another host) are kept.
    /// </summary>
    public static class ExportApiServer
    {
        private static readonly object lockObj = new object();
        private static readonly List<ExportLog> logs = new List<ExportLog>();
        private static bool registered;

        public static string ConnectionString { get; set; }

        /// <summary>
        /// WriteLog calls received, oldest first.
        /// </summary>
        public static ExportLog[] Logs
        {
            get { lock (lockObj) return logs.ToArray(); }
        }

        internal static void AddLog(ExportLog log)
        {
            lock (lockObj) logs.Add(log);
            Console.WriteLine("WriteLog " + log.ExportGuid + " success=" + log.Success + " seconds=" + log.Seconds.ToString("0.000") + Environment.NewLine + log.Log);
        }

        /// <summary>
        /// Starts serving on 127.0.0.1:port (0: a free port) and gives the API url to put in the plug-in's ApiUrl.
        /// </summary>
        public static string Start(string connectionString, int port, string clientId)
        {
            ConnectionString = connectionString;
            lock (lockObj)
            {
                if (!AppRoot.IsRegister<IFLogFactory>()) AppRoot.Register<IFLogFactory>(new ConsoleLogFactory());
                if (!AppRoot.IsRegister<IStringSerializer>()) AppRoot.Register<IStringSerializer>(new JSON());
                if (!AppRoot.IsRegister<IReflector>()) AppRoot.Register<IReflector>(new Reflector());
                if (!AppRoot.IsRegister<IMetricsRegistryBuilder>()) AppRoot.Register<IMetricsRegistryBuilder>(new NoneMetricsRegistryBuilder());
                if (!AppConfig.IsRegister<ApiNativeConfig>())
                    AppConfig.Register(new ApiNativeConfig { AppID = "ExportApi", AppName = "ExportApi", AppVersion = "1.0", MinVersion = "1.0", TokenMinutes = 30, IndIds = new string[0] });
                if (!ApiConfig.ExistsIn(clientId))
                    AppConfig.Register(clientId, new ApiLinkInConfig { AppID = clientId, AppName = clientId, AppSecret = "", AuthID = "Agent" });
                if (!AppRoot.IsRegister<IApiContainer>())
                {
                    ApiServerInitializer.Initialize(AppRoot.FLog_FX, new ApiServerSettings
                    {
                        Container = new ApiMemoryContainer(),
                        TokenStorage = new ApiTokenNoneStorage(),
                        TradeStorage = new ApiTradeMemoryStorage(),
                        Logger = new ApiNoneLogger(),
                        Monitor = new ApiNoneMonitor(),
                        Authorizes = new IApiAuthorize[] { new ApiSignAuthorize(), new ApiDigestAuthorize(), new ApiAgentAuthorize() },
                        Filters = new IApiFilter[] { new ApiVersionFilter(), new ApiFreqFilter() }
                    });
                }
                if (!registered)
                {
                    ApiServer.RegisterImpls(new ApiImplInfo("ExportApi", typeof(DoExportService).Namespace, typeof(DoExportService).Assembly.GetName().Name));
                    ApiServer.RegisterServices(typeof(IDoExportService).Assembly);
                    registered = true;
                }
            }

            if (port == 0)
            {
                var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    Task.Run(() => ApiHttpListenerAdapter.Process(context, false));
                }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port + "/Api";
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
        public void Error(string message, Exception ex) => Console.WriteLine("ERROR " + message + " " + ex.Message);
        public void Fatal(string message) => Console.WriteLine("FATAL " + message);
        public void Fatal(string message, Exception ex) => Console.WriteLine("FATAL " + message + " " + ex.Message);
    }
}
