/*
 * Keeps a process-wide registry of cache managers so they can be listed and cleared together. Each
 * manager is wrapped in an item with a fresh GUID. The item is appended to a list, and the GUID is
 * mapped to the item's list position, so Get finds it without a scan. Every read and write of the
 * list and the index takes the same lock. CacheClear walks the registry to drop the in-memory
 * copies held by Redis-backed managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Push.Utils;

namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存应用管理
    /// </summary>
    public static class AppCaching
    {
        /// <summary>
        /// 对象锁
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// 所有缓存对象
        /// </summary>
        static List<AppCachingItem> listCachings = new List<AppCachingItem>();

        /// <summary>
        /// 索引
        /// </summary>
        static Hashtable hashIndex = Hashtable.Synchronized(new Hashtable());
        #region 注册

        /// <summary>
        /// 注册缓存
        /// </summary>
        public static void Register(ICaching caching)
        {
            lock (lockObj)
            {
                AppCachingItem item = new AppCachingItem(caching);
                listCachings.Add(item);
                // Count - 1 is the position the item just received; positions stay valid because
                // nothing here removes from the list.
                hashIndex.Add(item.UniqueID, listCachings.Count - 1);
            }
        }

        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="uniqueId">唯一标识</param>
        public static AppCachingItem Get(string uniqueId)
        {
            lock (lockObj)
            {
                if (hashIndex.Contains(uniqueId))
                {
                    int idx = (int)hashIndex[uniqueId];
                    return listCachings[idx];
                }
            }
            // An unknown ID yields null rather than an exception.
            return null;
        }

        /// <summary>
        /// 获取所有缓存
        /// </summary>
        public static AppCachingItem[] GetAll()
        {
            lock (lockObj)
            {
                AppCachingItem[] rets = listCachings.ToArray();
                return rets;
            }
        }

        /// <summary>
        /// 清理缓存
        /// </summary>
        public static void CacheClear()
        {
            lock (lockObj)
            {
                foreach (var item in listCachings)
                {
                    // Only SpeedRedisCaching managers are affected: their local dictionaries are
                    // replaced, while Redis data and all other managers stay as they are.
                    if ((item.Caching as SpeedRedisCaching) is SpeedRedisCaching redis) redis.RemoveAllMemory();
                }
            }
        }

        /// <summary>
        /// 获取缓存登记数量
        /// </summary>
        public static int GetCount()
        {
            lock (lockObj)
            {
                return listCachings.Count;
            }
        }
        #endregion
    }
}
