/*
 * Per-flow cache of lazily computed values, keyed by a caching id plus an optional cache key.
 */
using System;
using System.Collections.Concurrent;

namespace Push.Core
{
    public class EnvSession : IDisposable
    {
        protected ConcurrentDictionary<string, Lazy<object>> hashCaches;
        public EnvSession()
        {
            hashCaches = new ConcurrentDictionary<string, Lazy<object>>();
        }

        public object GetOrAdd(string cachingId, string cacheKey, Func<object> funcData)
        {
            var hashKey = CalcHashKey(cachingId, cacheKey);
            // A new Lazy is built on every call, but only the stored one is evaluated. Its default
            // mode runs funcData at most once per key and caches any exception it throws.
            var objData = hashCaches.GetOrAdd(hashKey, new Lazy<object>(funcData));
            return objData.Value;
        }

        protected string CalcHashKey(string cachingId, string cacheKey)
        {
            // Example: ("user", "42") gives "user:42"; an empty or null cacheKey gives just
            // "user", and a null cachingId with no key gives "".
            if (!string.IsNullOrEmpty(cacheKey))
            {
                return cachingId + ":" + cacheKey;
            }
            else
            {
                return cachingId ?? "";
            }
        }

        public bool TryRemove(string cachingId, string cacheKey)
        {
            var hashKey = CalcHashKey(cachingId, cacheKey);
            return hashCaches.TryRemove(hashKey, out _);
        }

        public void Dispose()
        {
            hashCaches.Clear();
            hashCaches = null;
        }
    }
}
