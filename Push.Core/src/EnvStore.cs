/*
 * Caches one data object per VData type for an environment, building it on first request and
 * reloading it on every request. AppConfig.Store and SaasEnv expose it as the single-tenant or
 * per-tenant store.
 */
using System;
using System.Collections.Concurrent;

namespace Push.Core
{
    /// <summary>
    /// 一个企业的实例存储库
    /// </summary>
    public class EnvStore
    {
        ConcurrentDictionary<string, object> cDict;

        public EnvStore()
        {
            cDict = new ConcurrentDictionary<string, object>();
        }

        public TData GetOrBuild<TData>()
            where TData : VData
        {
            var key = typeof(TData).Name;

            var vdata = (TData)cDict.GetOrAdd(key, (name) =>
            {
                var objProvider = GetProvider<TData>();
                
                // TData needs a public constructor that takes the provider as its only argument;
                // otherwise Activator throws on first use.
                return (TData)Activator.CreateInstance(typeof(TData), objProvider);
            });

            vdata.Reload();
            return vdata;
        }

        protected IVDataProvider GetProvider<TData>()
            where TData : VData
        {
            var key = typeof(TData).Name;
            // Same lookup as EnvConfig: the provider registered under the type's Name, or else the
            // default do-nothing provider.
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
            foreach (var item in cDict.Values)
            {
                var val = item as VData;
                if (val != null 
                    && val.AutoLoad)
                {
                    val.Reload();
                }
            }
        }

        /// <summary>
        /// 清空所有附加数据，一般用于切换SaaS平台账户时
        /// </summary>
        public void Clear()
        {
            cDict.Clear();
        }
    }
}
