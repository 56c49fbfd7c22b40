/*
 * Tracks the current tenant environment and session cache per async flow using AsyncLocal. Values
 * set by ChangeTo flow into awaited and spawned work, but a change made inside child work is not
 * seen by its caller. ChangeTo requires the service to be Ready, fetches or creates the tenant's
 * Env, gives the flow a fresh session, then either initializes the tenant or auto-reloads its
 * existing data.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Push.Core
{
    /// <summary>
    /// 当前企业环境
    /// </summary>
    public class SaasEnv
    {
        /// <summary>
        /// 当前企业
        /// </summary>
        public static Env Current
        {
            get
            {
                var env = Local.Value;
                if (env == null)
                    throw new WarnException(1090011, R.G(109007001, ""));

                return env;
            }
        }

        /// <summary>
        /// 当前会话缓存
        /// </summary>
        public static EnvSession Session
        {
            get
            {
                var session = LocalSession.Value;
                if (session == null)
                    throw new WarnException(1090014, R.G(109012001, ""));

                return session;
            }
        }

        /// <summary>
        /// 显示切换到不同的企业环境中
        /// </summary>
        public static void ChangeTo(string companyId, string accountId, string corpId)
        {
            if (AppConfig.Environment.Status != ServiceStatus.Ready)
                throw new WarnException(1090015, R.G(109012002, ""));

            var env = SaasEnvStore.GetOrAdd(companyId, accountId, corpId, () =>
            {
                // A corp id of Group, in any case, maps to one fixed app id; any other corp id
                // gets a fixed prefix joined to it with a dot.
                var key = string.Equals(corpId, "Group", StringComparison.CurrentCultureIgnoreCase) 
                        ? "BRAVEREN_Group" 
                        : ("BRAVEREN." + corpId);

                return new Env(companyId, accountId, corpId, key);
            });

            Local.Value = env;
            // Each switch installs a new, empty session; the previous one is replaced, not
            // disposed.
            LocalSession.Value = new EnvSession();

            var blInit = env.IfNotInit();
            // False means the tenant was already initialized, so the cached store and config
            // entries with AutoLoad set are reloaded instead.
            if (!blInit)
            {
                env.Store.AutoLoad();
                env.Config.AutoLoad();
            }
        }
        
        /// <summary>
        /// 切换环境，但不自动初始化
        /// </summary>
        public static void ChangeToNoInit(string companyId, string accountId, string corpId)
        {
            // Skips both the Ready check and IfNotInit, so the tenant may still be uninitialized
            // afterwards.
            var env = SaasEnvStore.GetOrAdd(companyId, accountId, corpId, () =>
            {
                var key = string.Equals(corpId, "Group", StringComparison.CurrentCultureIgnoreCase) 
                        ? "BRAVEREN_Group" 
                        : ("BRAVEREN." + corpId);

                return new Env(companyId, accountId, corpId, key);
            });

            Local.Value = env;
            LocalSession.Value = new EnvSession();
        }

        static readonly AsyncLocal<Env> Local = new AsyncLocal<Env>();

        static readonly AsyncLocal<EnvSession> LocalSession = new AsyncLocal<EnvSession>();
    }
}
