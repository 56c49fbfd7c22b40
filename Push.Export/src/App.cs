/*
 * Sets up the process-wide state the exporter needs. InitApi stores the endpoint, agent and
 * session that each request reads. InitEnvir sets a client-mode environment with zh-CN culture.
 * InitServices registers database connection builders, logging, proxy generation, JSON
 * serialization and the API client container, and initializes the data layer. Call InitApi and
 * InitServices before ApiProxy.Get is used.
 */
using Push.Api2.Client;
using Push.BRAVEREN.Json;
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.MySql;
using Push.Data.Query;
using Push.Data.Server;
using Push.Data.SqlServer;
using SyraZo;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DbSettings = Push.Data.Server.DbSettings;


namespace Push.Export
{
    public class App
    {
        #region Properties

        public static string ApiUrl { get; private set; }

        public static string ApiAgent { get; private set; }

        public static string SessionID { get; private set; }
        #endregion


        #region 初始化API

        /// <summary>
        /// 初始化接口
        /// </summary>
        /// <param name="apiUrl">接口URL</param>
        public static void InitApi(string apiUrl, string apiAgent, string sessionId)
        {
            // These are read on every request in ApiInvoker, so later calls replace the endpoint
            // and session for all proxies.
            ApiUrl = apiUrl;
            ApiAgent = apiAgent;
            SessionID = sessionId;
        }
        #endregion

        #region 初始化环境

        public static void InitEnvir()
        {
            AppEnvironment envir = new AppEnvironment();

            envir.Culture = new CultureInfo("zh-CN");
            envir.Development = false;
            envir.Startup = DateTime.Now;
            envir.StartupPath = Application.StartupPath;
            envir.TemporaryPath = Path.GetTempPath();
            envir.ServiceMode = ServiceMode.Client;

            // The environment is built completely before it is handed over in one call.
            AppConfig.InitEnvir(envir);
        }
		#endregion

		#region 初始服务

		static bool IsInitServices { get; set; }

		public static void InitServices()
		{
            // The flag makes repeated calls do nothing. It is set only at the end, so an exception
            // partway through leaves it false.
            if (!IsInitServices)
            {
                //数据库连接器构造器。
                //ConnectionBuilders
                AppRoot.Register<IDbConnectionBuilder>("OS.MsSql", new MsSqlConnectionBuilder());
                AppRoot.Register<IDbConnectionBuilder>("OS.MySql", new MySqlConnectionBuilder());

                //日志记录器工厂。
                string log4net_config = Path.Combine(Application.StartupPath, "log4net.config");
                // The log4net configuration file is expected to sit next to the executable.
                AppRoot.Register<IFLogFactory>(new Log4Net_FLogFactory(log4net_config));

                //接口方法调用代理生成器。
                AppRoot.Register<IProxyGenerator>(new PushProxyGenerator());

                AppRoot.Register<IStringSerializer>(new JSON());

                //DbInitializer
                IFlog flog = AppRoot.FLog_FX;
                // The data layer is initialized with the framework logger and the settings below.
                // It comes after the logger factory is registered.
                DbSettings dbSettings = NewDbSettings();
                DbInitializer.Initialize(flog, dbSettings);



                AppRoot.Register<IApiClientContainer>(new ApiClientMemoryContainer());

                IsInitServices = true;
            }
		}

		/// <summary>
		/// 创建新的数据配置参数。
		/// </summary>
		/// <returns>数据配置参数。</returns>
		static DbSettings NewDbSettings()
		{
			// Each array lists the SQL Server entry first and the MySQL entry second. The version
			// manager, logger and DD helper are the in-memory or no-op variants.
			DbSettings dbSettings = new DbSettings
			{
				ConnectionBuilders = new IDbConnectionBuilder[] { LocalOS.MsSql, LocalOS.MySql },
                SqlFormatterBuilders = new ISqlFormatterBuilder[] { new MsSqlFormatterBuilder(), new MySqlFormatterBuilder() },
				SqlParserBuilders = new ISqlParserBuilder[] { new MsSqlParserBuilder(), new MySqlParserBuilder() },
				SqlBuilders = new ISqlBuilder[] { new MsSqlBuilder(), new MySqlBuilder() },
				SqlSchemas = new ISqlSchema[] { new MsSqlSchema(), new MySqlSchema() },
                VersionManager = new DbMemoryVersionManager(),
                Logger = new DbNoneLogger(),
                DDHelper = new DDNoneHelper()
            };

			return dbSettings;
		}
		#endregion
	}
}
