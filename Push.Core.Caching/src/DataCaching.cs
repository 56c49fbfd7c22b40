/*
 * Base for caches of keyed data objects, exposed as one lazily created instance per derived type.
 * Static fields belong to each closed generic type, so each TSelf and TData pair has its own lock
 * and instance. Entries are stored under the key that the data object reports.
 */
using System.Collections.Concurrent;

namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存数据对象的基类
    /// </summary>
    public abstract class DataCaching<TSelf, TData> : BaseCaching where TSelf : class, new() where TData : ICachingData
    {
        /// <summary>
        /// 对象锁
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// 内部单例对象
        /// </summary>
        static TSelf sington = null;

        /// <summary>
        /// 获取单例数据
        /// </summary>
        public static TSelf Sington
        {
            get
            {
                // Double-checked lazy creation: the unlocked test avoids locking once the instance
                // exists, and the locked retest keeps racing threads from creating two.
                if (sington == null)
                {
                    lock (lockObj)
                    {
                        if (sington == null)
                        {
                            sington = new TSelf();
                        }
                    }
                }
                return sington;
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>

        protected TData ThisGet(string cacheKey)
        {
            if (hashCaches.TryGetValue(cacheKey, out object value))
            {
                return (TData)value;
            }
            // A missing key returns default(TData), which is null for reference types.
            return default(TData);
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        protected void ThisUpdate(TData cacheData)
        {
            var cacheKey = cacheData.GetKey();
            // Indexer assignment adds or overwrites, so a later object with the same key replaces
            // the earlier one.
            hashCaches[cacheKey] = cacheData;
        }
    }
}
