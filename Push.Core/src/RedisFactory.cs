/*
 * Hands out two lazily built IRedisDb wrappers, one for the core Redis settings and one for the
 * cache settings. Each wraps the connection from IRedisDbFactory in a RedisDb with the registered
 * IRedisTrace. It is rebuilt whenever it is missing or reports a lost connection. The Exec helpers
 * fetch the matching instance and run a caller's delegate against it.
 */
using System;

namespace Push.Core
{
    /// <summary>
    /// redis factory
    /// </summary>
    public class RedisFactory
    {
        /// <summary>
        /// Static, so one instance of each is shared by every caller in the process until it is
        /// replaced.
        /// </summary>
        private static IRedisDb core_redis;
        private static IRedisDb cache_redis;

        /// <summary>
        /// 获取 系统 Redis 数据库访问
        /// </summary>
        /// <returns></returns>
        public static IRedisDb GetCoreRedis()
        {
            // A disconnected instance is discarded and rebuilt from settings, so a dropped
            // connection is retried on the next call rather than kept.
            if (core_redis == null || !core_redis.IsConnected)
            {
                var factory = AppRoot.Get<IRedisDbFactory>();
                var setting = AppRoot.Get<ISettingsManager>();

                var redis = factory.Get(setting.Core_Redis);
                var redis_trace = AppRoot.Get<IRedisTrace>();
                core_redis = new RedisDb(redis, redis_trace);
            }
            // Checked again after rebuilding because the new connection may still be down; callers
            // then get a WarnException instead of an unusable instance.
            if (!core_redis.IsConnected)
                throw new WarnException(3070002, R.G(307003001, ""));

            return core_redis;
        }

        /// <summary>
        /// 获取 缓存 Redis 数据库访问
        /// </summary>
        /// <returns></returns>
        public static IRedisDb GetCacheRedis()
        {
            if (cache_redis == null || !cache_redis.IsConnected)
            {
                var factory = AppRoot.Get<IRedisDbFactory>();
                var setting = AppRoot.Get<ISettingsManager>();

                var redis = factory.Get(setting.Cache_Redis);
                var redis_trace = AppRoot.Get<IRedisTrace>();
                cache_redis = new RedisDb(redis, redis_trace);
            }
            if (!cache_redis.IsConnected)
                throw new WarnException(3070004, R.G(307003003, ""));

            return cache_redis;
        }


        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="action">自定义的操作逻辑</param>
        public static void ExecSys(Action<IRedisDb> action)
        {
            // A null action returns without touching Redis, so no connection check or exception
            // happens.
            if (action != null)
            {
                var db = GetCoreRedis();
                action(db);
            }
        }

        public static T ExecSys<T>(Func<IRedisDb, T> func)
        {
            if (func != null)
            {
                var db = GetCoreRedis();
                return func(db);
            }
            // With a null func, no connection is made and default(T) is returned, for example 0
            // for long.
            return default(T);
        }


        public static void ExecCache(Action<IRedisDb> action)
        {
            if (action != null)
            {
                var db = GetCacheRedis();
                action(db);
            }
        }

        public static T ExecCache<T>(Func<IRedisDb, T> func)
        {
            if (func != null)
            {
                var db = GetCacheRedis();
                return func(db);
            }
            return default(T);
        }
    }
}
