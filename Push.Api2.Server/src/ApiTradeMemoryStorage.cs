/*
 * In-process IApiTradeStorage that keeps every saved trade key for the life of the object, with no
 * expiry. Save adds a new key and throws the repeated-request WarnException for one already
 * present; Exists reports membership. Both take one static lock shared by all instances.
 */
using System;
using System.Collections;
using System.Linq;

using Push.Core;
using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiTradeMemoryStorage : IApiTradeStorage
    {
        private readonly Hashtable hashTrades;

        public ApiTradeMemoryStorage()
        {
            this.hashTrades = Hashtable.Synchronized(new Hashtable());
        }

        static object lockObj = new object();

        public void Save(ApiTradeInfo trade)
        {
            lock (lockObj)
            {
                string hashKey = trade.HashKey;
                if (!this.hashTrades.Contains(hashKey))
                {
                    this.hashTrades.Add(hashKey, trade);
                    return;
                }
                throw new WarnException(1130007, R.G(113004001, "请求正在处理中，请勿重复请求"));
            }
        }

        public bool Exists(ApiTradeInfo trade)
        {
            lock (lockObj)
            {
                string hashKey = trade.HashKey;
                return this.hashTrades.Contains(hashKey);
            }
        }
    }
}
