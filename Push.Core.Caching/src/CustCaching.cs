/*
 * In-process cache that builds each entry on first request and then refreshes it synchronously on
 * the caller's thread. An entry is reloaded when its age exceeds Settings.Timeout seconds. When
 * versioning is on and Settings.Checking seconds have passed since the last check, it is also
 * reloaded if the freshly computed version differs from the stored one. While another thread is
 * reloading an entry, callers get its current data instead of waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Push.Core.Caching
{
    /// <summary>
    /// 内存缓存
    /// </summary>
    public class CustCaching : BaseCaching, ICustCaching
    {
        /// <summary>
        /// 构建自定义缓存
        /// </summary>
        internal CustCaching(CustCachingSettings settings)
        {
            this.Settings = settings;
        }

        /// <summary>
        /// 缓存配置
        /// </summary>
        public CustCachingSettings Settings { get; }

        /// <summary>
        /// 获取缓存描述
        /// </summary>
        public override string GetDisp()
        {
            return Settings.Description;
        }

        /// <summary>
        /// 缓存中获取指定类型的缓存，如果不存在，则自动创建
        /// </summary>
        /// <typeparam name="TData">缓存数据类型</typeparam>
        /// <param name="cacheKey">缓存标识</param>
        /// <param name="funcData">数据构建方法</param>
        /// <returns></returns>
        public TData GetOrCreate<TData>(string cacheKey, Func<TData> funcData)
        {
            DateTime nowDate = DateTime.Now;
            // ConcurrentDictionary.GetOrAdd may run the factory on several racing threads, but
            // only one resulting item is kept and returned to all of them.
            var caching = (CustCachingItem)hashCaches.GetOrAdd(cacheKey, (newKey) =>
            {
                return InitData(newKey, funcData, nowDate);
            });
            if (!caching.InUpdate())
            {
                // With the default Timeout of 18000, an entry stamped 10:00:00 is stale from just
                // after 15:00:00 and reloads regardless of its version.
                if (caching.IsTimeout(Settings.Timeout, nowDate))
                {
                    //超时：同步更新 - 直接更新
                    var newVersion = CalcVersion<TData>();
                    caching.Update(newVersion, funcData, nowDate);
                }
                else if (Settings.IVersion.IsUsed && caching.IsChecking(Settings.Checking, nowDate))
                {
                    //检测版本：版本变化时同步更新
                    var newVersion = CalcVersion<TData>();
                    if (caching.Version != newVersion)
                    {
                        caching.Update(newVersion, funcData, nowDate);
                    }
                    else caching.SetCheckDate(nowDate);
                }
            }

            // The cast throws if the same key was first filled with a different data type.
            var cacheData = (TData)caching.Data;
            return cacheData;
        }

        /// <summary>
        /// 计算版本号
        /// </summary>
        protected string CalcVersion<TData>()
        {
            return Settings.IVersion.CalcVersion<TData>();
        }

        /// <summary>
        /// 初次获取数据
        /// </summary>
        protected CustCachingItem InitData<TData>(string cacheKey, Func<TData> funcData, DateTime now)
        {
            TData data = default(TData);
            //加载本应用缓存
            if (!AppConfig.UseMsSql)
            {
                // Both branches block until the data is built; outside MsSql mode the function
                // runs in a separate task instead of on the calling thread.
                data = Task.Factory.StartNew(funcData).GetAwaiter().GetResult();
            }
            else data = funcData();

            var newVersion = CalcVersion<TData>();

            CustCachingItem caching = new CustCachingItem(cacheKey, newVersion, data, now);
            return caching;
        }
    }
}
