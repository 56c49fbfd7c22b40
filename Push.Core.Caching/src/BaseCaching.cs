/*
 * Base for the in-process caches: holds a thread-safe dictionary from cache key to stored object
 * and registers each new instance with AppCaching. Registration happens in this constructor,
 * before any derived constructor body runs.
 */
using System.Collections.Concurrent;

namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存父类
    /// </summary>
    public abstract class BaseCaching : ICaching
    {
        /// <summary>
        /// 获取缓存描述
        /// </summary>
        public abstract string GetDisp();

        /// <summary>
        /// 缓存散列表
        /// </summary>
        protected ConcurrentDictionary<string, object> hashCaches;

        /// <summary>
        /// 构建缓存散列
        /// </summary>
        public BaseCaching()
        {
            hashCaches = new ConcurrentDictionary<string, object>();
            AppCaching.Register(this);
        }

        /// <summary>
        /// 移除指定的缓存数据
        /// </summary>
        /// <param name="cacheKey"></param>
        public void Remove(string cacheKey)
        {
            if (hashCaches.ContainsKey(cacheKey))
            {
                object oldValue;
                // A missing key is simply ignored; the ContainsKey test only avoids calling
                // TryRemove.
                hashCaches.TryRemove(cacheKey, out oldValue);
            }
        }

        /// <summary>
        /// 移除全部的缓存数据
        /// </summary>
        public void RemoveAll()
        {
            hashCaches.Clear();
        }
    }
}
