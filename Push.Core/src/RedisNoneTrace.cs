using System;

namespace Push.Core
{
    /// <summary>
    /// A new empty object in order to remove all null checked code.
    /// </summary>
    public class RedisNoneTrace : IRedisTrace
    {
        public bool IsEnabled => false;

        public void Trace(string method, string redisKey, TimeSpan elas)
        {
        }

        public void Trace(string method, string key, string hashField, TimeSpan elapsed)
        {
        }
    }
}
