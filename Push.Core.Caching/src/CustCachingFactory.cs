/*
 * Hands out one cache manager per unique ID, choosing its implementation from the requested mode
 * and the application's SaaS setting. The public entry points only fill a settings object with
 * mode, ID, description and version source, then pass it to the private GetOrCreate. That method
 * builds a manager on the first request for an ID and returns the stored one afterwards. Every
 * manager built here registers itself with AppCaching through its constructor.
 */
using System;
using System.Collections;

namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存管理工厂
    /// </summary>
    public static class CustCachingFactory
    {
        /// <summary>
        /// 对象锁
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// 已构建的缓存
        /// </summary>
        static Hashtable hashCaches = Hashtable.Synchronized(new Hashtable());

        #region 读取或创建缓存管理

        /// <summary>
        /// 创建在内存中使用的缓存管理器
        /// </summary>
        /// <remarks>注意：Web中不要在构造函数中和静态对象中使用（因为HttpContext还没存在）</remarks>
        /// <param name="uniqueId">唯一标识</param>
        public static ICustCaching GetOrCreate(string uniqueId, string description)
        {
            // Overloads without a version source get CachingNoVersion, so no version check ever
            // triggers a reload for their entries.
            var settings = new CustCachingSettings();
            settings.Mode = CustCachingMode.Normal;
            settings.UniqueID = uniqueId;
            settings.Description = description;
            settings.IVersion = new CachingNoVersion();
            return GetOrCreate(settings);
        }


        /// <summary>
        /// 创建在内存中使用的缓存管理器
        /// </summary>
        /// <remarks>注意：Web中不要在构造函数中和静态对象中使用（因为HttpContext还没存在）</remarks>
        /// <param name="uniqueId">唯一标识</param>
        public static ICustCaching GetOrCreate(string uniqueId, string description, ICachingVersion iVersion)
        {
            var settings = new CustCachingSettings();
            settings.Mode = CustCachingMode.Normal;
            settings.UniqueID = uniqueId;
            settings.Description = description;
            settings.IVersion = iVersion;
            return GetOrCreate(settings);
        }

        /// <summary>
        /// 创建普遍的Redis缓存
        /// </summary>
        public static ICustCaching Economy_GetOrCreate(string uniqueId, string description, ICachingVersion iVersion)
        {
            var settings = new CustCachingSettings();
            // Economy differs from Normal only in the stored Mode; BuildCaching maps both to
            // RedisCaching.
            settings.Mode = CustCachingMode.Economy;
            settings.UniqueID = uniqueId;
            settings.Description = description;
            settings.IVersion = iVersion;
            return GetOrCreate(settings);
        }

        /// <summary>
        /// 创建在内存中使用的缓存管理器
        /// </summary>
        /// <remarks>注意：Web中不要在构造函数中和静态对象中使用（因为HttpContext还没存在）</remarks>
        /// <param name="uniqueId">唯一标识</param>
        public static ICustCaching Memory_GetOrCreate(string uniqueId, string description)
        {
            var settings = new CustCachingSettings();
            // Memory mode gives a CustCaching even when SaaS mode is on.
            settings.Mode = CustCachingMode.Memory;
            settings.UniqueID = uniqueId;
            settings.Description = description;
            settings.IVersion = new CachingNoVersion();
            return GetOrCreate(settings);
        }

        /// <summary>
        /// 创建在内存中使用的缓存管理器
        /// </summary>
        /// <remarks>注意：Web中不要在构造函数中和静态对象中使用（因为HttpContext还没存在）</remarks>
        /// <param name="uniqueId">唯一标识</param>
        public static ICustCaching Speed_GetOrCreate(string uniqueId, string description, ICachingVersion iVersion)
        {
            var settings = new CustCachingSettings();
            // Under SaaS mode, Speed yields SpeedRedisCaching, which adds an in-memory layer over
            // Redis.
            settings.Mode = CustCachingMode.Speed;
            settings.UniqueID = uniqueId;
            settings.Description = description;
            settings.IVersion = iVersion;
            return GetOrCreate(settings);
        }

        /// <summary>
        /// 读取或创建缓存管理器
        /// </summary>
        private static ICustCaching GetOrCreate(CustCachingSettings settings)
        {
            ICustCaching caching = null;
            // Double-checked creation: the unlocked Contains lets existing IDs skip the lock. The
            // second check inside the lock stops two threads from both building and adding the
            // same ID, which would make Hashtable.Add throw.
            if (!hashCaches.Contains(settings.UniqueID))
            {
                lock (lockObj)
                {
                    if (!hashCaches.Contains(settings.UniqueID))
                    {
                        caching = BuildCaching(settings);
                        hashCaches.Add(settings.UniqueID, caching);
                        return caching;
                    }
                }
            }
            // Reached when the ID already existed, including when another thread added it between
            // the two checks. The settings passed on this call are then ignored, so a later
            // request with the same ID but a different mode or description receives the first
            // manager.
            caching = (ICustCaching)hashCaches[settings.UniqueID];
            return caching;
        }

        /// <summary>
        /// 创建缓存管理器
        /// </summary>

        private static ICustCaching BuildCaching(CustCachingSettings settings)
        {
            // Without SaaS mode every request yields a CustCaching; with it, any mode value other
            // than the four listed also falls through to CustCaching.
            if (AppConfig.UseSaasMode)
            {
                //当前模式：高可用的Redis模式
                if (settings.Mode == CustCachingMode.Normal)
                {
                    var provider = AppRoot.Get<IRedisCachingProvider>();
                    return new RedisCaching(settings, provider);
                }
                //当前模式：普遍的Redis模式
                else if (settings.Mode == CustCachingMode.Economy)
                {
                    var provider = AppRoot.Get<IRedisCachingProvider>();
                    return new RedisCaching(settings, provider);
                }
                //当前模式：高速的Redis模式
                else if (settings.Mode == CustCachingMode.Speed)
                {
                    var provider = AppRoot.Get<IRedisCachingProvider>();
                    return new SpeedRedisCaching(settings, provider);
                }
                //当前模式：纯内存模式
                else if (settings.Mode == CustCachingMode.Memory)
                {
                    return new CustCaching(settings);
                }
            }
            return new CustCaching(settings);
        }
        #endregion
    }
}
