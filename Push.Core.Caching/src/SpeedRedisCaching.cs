/*
 * Puts an in-memory dictionary, keyed by Redis key and shared by all callers of this instance, in
 * front of the Redis logic inherited from RedisCaching. A lookup still starts in
 * SaasEnv.Session.GetOrAdd. Its factory takes the item from the dictionary, loading it from Redis
 * under a lock on first use, and reloads it once it has timed out or its version has changed.
 * Remove and RemoveAll clear both Redis and the dictionary, while RemoveAllMemory, used by
 * AppCaching.CacheClear, drops only the dictionary.
 */
using Push.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Push.Core.Caching
{
    /// <summary>
    /// Redis中使用的缓存管理
    /// </summary>
    public class SpeedRedisCaching : RedisCaching, ICustCaching
    {
        /// <summary>
        /// 缓存散列表
        /// </summary>
        protected ConcurrentDictionary<string, object> hashCaches;


        private object syncRoot;

        public SpeedRedisCaching(CustCachingSettings settings, IRedisCachingProvider provider) : base(settings, provider)
        {
            hashCaches = new ConcurrentDictionary<string, object>();
        }

        /// <summary>
        /// 同步锁
        /// </summary>
        public object SyncRoot
        {
            get
            {
                if (syncRoot == null)
                {
                    // CompareExchange installs the new object only while the field is still null,
                    // so racing threads all end up with the same lock object.
                    System.Threading.Interlocked.CompareExchange(ref syncRoot, new object(), null);
                }
                return syncRoot;
            }
        }

        /// <summary>
        /// 缓存中获取指定类型的缓存，如果不存在，则自动创建
        /// </summary>
        /// <typeparam name="TData">缓存数据类型</typeparam>
        /// <param name="cacheKey">缓存标识</param>
        /// <param name="funcData">数据构建方法</param>
        /// <returns></returns>
        public override TData GetOrCreate<TData>(string cacheKey, Func<TData> funcData)
        {
            //一组缓存中只能有一个缓存数据进行声明周期管理，其他的都用这个缓存数据
            return (TData)SaasEnv.Session.GetOrAdd(Settings.UniqueID, cacheKey, () =>
            {
                DateTime now = DateTime.Now;
                var redisKey = CalcRedisKey(cacheKey);
                var iVersion = Settings.IVersion;
                var nowVersion = iVersion.IsUsed ? iVersion.CalcVersion<TData>() : null;
                //构造数据对象，如果已经存在就使用已经存在的数据对象
                var caching = (CustCachingItem)hashCaches.GetOrAdd(redisKey, (tmpKey) =>
                {
                    object newCaching;
                    // The lock serializes Redis loads for racing misses on this instance. The
                    // recheck skips the load when the entry is already stored by the time the lock
                    // is taken.
                    lock (this.SyncRoot)
                    {
                        if (!hashCaches.TryGetValue(redisKey, out newCaching))
                        {
                            //为避免高并发下重复读写redis，使用了锁
                            newCaching = GetOrCreateRedis(redisKey, nowVersion, funcData, now);
                        }
                    }
                    return newCaching;
                });
                // Entries being reloaded by another thread are returned with their current data.
                // The reload goes through GetOrCreateRedis, so it reuses the Redis data if the
                // hash there is still present and current, and rebuilds it otherwise.
                if (!caching.InUpdate() && NeedUpdate(caching, nowVersion, now))
                {
                    //超时或版本变化：同步更新
                    caching.Update(nowVersion, () => GetOrCreateRedis<TData>(redisKey, nowVersion, funcData, now).Data, now);
                }

                return (TData)caching.Data;
            });
        }

        /// <summary>
        /// 是否需要更新
        /// </summary>
        protected bool NeedUpdate(CustCachingItem caching, string nowVersion, DateTime now)
        {
            if (caching.IsTimeout(Settings.Timeout, now))
            {
                return true;
            }
            else
            {
                var iVersion = Settings.IVersion;
                if (iVersion.IsUsed && caching.IsChecking(Settings.Checking, now))
                {
                    if (caching.Version != nowVersion)
                    {
                        return true;
                    }
                    // Example: with Checking 5 and CheckDate 10:00:00, a call at 10:00:06 compares
                    // versions; if they are equal, CheckDate moves to 10:00:06 and the next
                    // comparison waits until after 10:00:11. A Checking of zero or less compares
                    // on every call.
                    caching.SetCheckDate(now);
                }

                return false;
            }
        }

        /// <summary>
        /// 移除指定的缓存数据
        /// </summary>
        /// <param name="cacheKey"></param>
        public override void Remove(string cacheKey)
        {
            base.Remove(cacheKey);
            var redisKey = CalcRedisKey(cacheKey);
            if (hashCaches.ContainsKey(redisKey))
            {
                object oldValue;
                hashCaches.TryRemove(redisKey, out oldValue);
            }
        }

        /// <summary>
        /// 移除全部的缓存数据
        /// </summary>
        public override void RemoveAll()
        {
            base.RemoveAll();
            hashCaches.Clear();
        }

        /// <summary>
        /// 移除全部的缓存数据
        /// </summary>
        public void RemoveAllMemory()
        {
            // Swapping in a new dictionary empties the local layer in one atomic step; Redis data
            // and items already taken from the old dictionary are left untouched.
            System.Threading.Interlocked.Exchange(ref hashCaches, new ConcurrentDictionary<string, object>());
        }
    }
}
