/*
 * Gives process-wide access to the active environment's configuration registry and data store. It
 * switches between one shared pair and the per-tenant pair of the current async flow. InitEnvir
 * must run first: Environment throws until it has a value, and UseSaasMode, Cfg, Store and every
 * register or lookup helper read Environment. In Saas or LocalSaas mode, Cfg and Store come from
 * SaasEnv.Current, so a tenant must already be selected on the calling flow; otherwise the static
 * instances built in the static constructor are returned. The generic helpers all resolve the
 * per-type collection through Cfg.GetOrBuild and forward to it, with the empty string as the
 * default subkey.
 */
using System;

namespace Push.Core
{
    /// <summary>
    /// 配置管理类
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// 单企业配置管理
        /// </summary>
        static EnvConfig envCfg;

        /// <summary>
        /// Builds the single-tenant config and store once; they are returned only while Saas mode
        /// is off.
        /// </summary>
        static AppConfig()
        {
            envCfg = new EnvConfig();
            envStore = new EnvStore();
        }

        /// <summary>
        /// 当前环境的配置管理
        /// </summary>
        public static EnvConfig Cfg
        {
            get
            {
                // Decided on every read, so the result follows whatever environment InitEnvir last
                // set.
                if (UseSaasMode)
                {
                    return SaasEnv.Current.Config;
                }
                return envCfg;
            }
        }

        /// <summary>
        /// 当前环境的数据存储管理
        /// </summary>
        public static EnvStore Store
        {
            get
            {
                if (UseSaasMode)
                {
                    return SaasEnv.Current.Store;
                }
                return envStore;
            }
        }

        /// <summary>
        /// 当前环境信息
        /// </summary>
        static AppEnvironment environment;
        public static AppEnvironment Environment
        {
            get
            {
                // Guards against use before InitEnvir; any caller of UseSaasMode,
                // UseLocalSaasMode, UseMsSql, Cfg or Store reaches this check too.
                if (environment == null)
                    throw new WarnException(1090012, R.G(109002006, ""));

                return environment;
            }
        }

        /// <summary>
        /// 是否启用Saas模式
        /// </summary>
        public static bool UseSaasMode
        {
            get
            {
                // LocalSaas counts as Saas here, so it also routes through the per-tenant
                // environment.
                return (Environment.ServiceMode == ServiceMode.Saas || Environment.ServiceMode == ServiceMode.LocalSaas);
            }
        }

        /// <summary>
        /// 是否本地测试Saas模式
        /// </summary>
        public static bool UseLocalSaasMode
        {
            get
            {
                return (Environment.ServiceMode == ServiceMode.LocalSaas);
            }
        }

        /// <summary>
        /// 是否启用SqlServer数据库
        /// </summary>
        public static bool UseMsSql
        {
            get
            {
                string db = Environment.DbProvider;
                // Compared ignoring case, so a value of "mssql" also matches; a null DbProvider
                // gives false.
                return string.Equals(db, "MsSql", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// 初始化环境信息
        /// </summary>
        public static void InitEnvir(AppEnvironment envir)
        {
            // Replaces any earlier environment without checks; later reads of the mode see the new
            // value.
            environment = envir;
        }

        #region ----配置项管理----

        public static void Register<TConfig>(TConfig config)
            where TConfig : IConfig
        {
            // The empty string acts as the default subkey shared by Register, IsRegister,
            // UnRegister and Get when no subkey is given.
            Cfg.GetOrBuild<TConfig>().Add(string.Empty, config);
        }

        public static void Register<TConfig>(string subkey, TConfig config)
            where TConfig : IConfig
        {
            Cfg.GetOrBuild<TConfig>().Add(subkey, config);
        }

        public static bool IsRegister<TConfig>()
            where TConfig : IConfig
        {
            return Cfg.GetOrBuild<TConfig>().Exists(string.Empty);
        }

        public static bool IsRegister<TConfig>(string subkey)
            where TConfig : IConfig
        {
            return Cfg.GetOrBuild<TConfig>().Exists(subkey);
        }

        public static void UnRegister<TConfig>()
            where TConfig : IConfig
        {
            Cfg.GetOrBuild<TConfig>().Remove(string.Empty);
        }

        public static void UnRegister<TConfig>(string subkey)
            where TConfig : IConfig
        {
            Cfg.GetOrBuild<TConfig>().Remove(subkey);
        }

        public static void UnRegisterAll<TConfig>()
            where TConfig : IConfig
        {
            Cfg.GetOrBuild<TConfig>().Clear();
        }

        public static TConfig Get<TConfig>()
            where TConfig : IConfig
        {
            return Cfg.GetOrBuild<TConfig>().Get(string.Empty);
        }

        public static TConfig Get<TConfig>(string subkey)
            where TConfig : IConfig
        {
            return Cfg.GetOrBuild<TConfig>().Get(subkey);
        }

        public static TConfig[] GetAll<TConfig>()
            where TConfig : IConfig
        {
            return Cfg.GetOrBuild<TConfig>().GetAll();
        }

        #endregion

        #region ----数据存储----
        /// <summary>
        /// 单企业存储实例
        /// </summary>
        static EnvStore envStore;
        #endregion ----数据存储----
    }
}
