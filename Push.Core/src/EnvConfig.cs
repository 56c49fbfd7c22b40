/*
 * Caches one configuration collection per config type for an environment. The collection is
 * created on first request with a data provider looked up from AppRoot, and it is reloaded on
 * every request, whether new or cached.
 */
using System.Collections.Concurrent;

namespace Push.Core
{
    /// <summary>
    /// 配置管理模块
    /// </summary>
    public class EnvConfig
    {
        ConcurrentDictionary<string, object> hashCfgs;

        public EnvConfig()
        {
            hashCfgs = new ConcurrentDictionary<string, object> ();
        }

        /// <summary>
        /// 读取集合配置
        /// 如果不存在则自动创建一个
        /// </summary>
        public VConfig<TConfig> GetOrBuild<TConfig>()
            where TConfig : IConfig
        {
            // Keyed by the simple type Name, so config types are told apart by name alone.
            var key = typeof(TConfig).Name;
            
            var vdata = (VConfig<TConfig>)hashCfgs.GetOrAdd(key, (name) =>
            {
                // ConcurrentDictionary may run this factory more than once under contention, but
                // only one result is stored.
                var objProvider = GetProvider<TConfig>();

                return new VConfig<TConfig>(objProvider);
            });

            vdata.Reload();
            return vdata;
        }

        protected IVDataProvider GetProvider<TConfig>()
            where TConfig : IConfig
        {
            var key = typeof(TConfig).Name;
            // Providers are registered in AppRoot under the config type's Name as subkey; without
            // one, the default do-nothing provider is used.
            if (AppRoot.IsRegister<IVDataProvider>(key))
            {
                return AppRoot.Get<IVDataProvider>(key);
            }
            else
            {
                return NothingVDataProvider.Default;
            }
        }

        /// <summary>
        /// 自动重新加载
        /// </summary>
        public void AutoLoad()
        {
            foreach (var item in hashCfgs.Values)
            {
                var val = item as VData;
                // Entries that are not VData, or that have AutoLoad off, are skipped.
                if (val != null
                    && val.AutoLoad)
                {
                    val.Reload();
                }
            }
        }

        /// <summary>
        /// 清空所有配置，一般用于切换SaaS平台账户时
        /// </summary>
        public void Clear()
        {
            hashCfgs.Clear();
        }
    }
}
