using System;

namespace Push.Core
{
    /// <summary>
    /// REDIS锁定
    /// </summary>
    public class RedisLocked
    {
        /// <summary>
        /// Lock - 尝试执行锁定操作
        /// </summary>
        /// <param name="env">环境变量</param>
        /// <param name="gKey">Lock 类型的 redis key</param>
        /// <param name="key">模块标识</param>
        /// <param name="action">需要执行的操作</param>
        /// <returns></returns>
        public static bool TryExec(Env env, string gKey, string key, Action<IRedisDb> action)
        {
            TimeSpan expiry = TimeSpan.FromMinutes(10);
            return TryExec(env, gKey, key, expiry, action);
        }

        /// <summary>
        /// Lock - 尝试执行锁定操作
        /// </summary>
        /// <param name="env">环境变量</param>
        /// <param name="gKey">Lock 类型的 redis key</param>
        /// <param name="key">模块标识</param>
        /// <param name="expiry">超时时长</param>
        /// <param name="action">需要执行的操作</param>
        /// <returns></returns>
        public static bool TryExec(Env env, string gKey, string key, TimeSpan expiry, Action<IRedisDb> action)
        {
            bool isExec = false;
            var lockKey = BuildKey(env, gKey, key);
            RedisFactory.ExecSys(db =>
            {
                isExec = db.LockTake(lockKey, 1, expiry);
                if (isExec)
                {
                    try
                    {
                        action?.Invoke(db);
                    }
                    finally
                    {
                        db.LockRelease(lockKey, 1);
                    }
                }
            });
            return isExec;
        }

        /// <summary>
        /// Lock - 获取锁定操作的值
        /// </summary>
        /// <param name="env">环境变量</param>
        /// <param name="gKey">键类型</param>
        /// <param name="key">模块标识</param>
        /// <returns></returns>
        public static long GetValue(Env env, string gKey, string key)
        {
            var lockKey = BuildKey(env, gKey, key);
            return RedisFactory.ExecSys(db => db.StringGet<long>(lockKey));
        }


        /// <summary>
        /// 构建redis键
        /// </summary>
        /// <param name="env">环境变量</param>
        /// <param name="gKey">Lock 类型的 redis key</param>
        /// <param name="key">key</param>
        /// <returns></returns>
        public static string BuildKey(Env env, string gKey, string key)
        {
            return "Lock:" + env.CalcUniqueID() + ":" + gKey +":"+key;
        }
    }
}
