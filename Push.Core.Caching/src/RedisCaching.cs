/*
 * Cache manager whose entries live in Redis as hashes holding serialized data, a timestamp and
 * optionally a version. GetOrCreate first goes through SaasEnv.Session.GetOrAdd, keyed by the
 * manager's UniqueID and the cache key. Its factory computes the Redis key and current version,
 * reads the hash, and rebuilds and writes it back when it is missing or its version is stale.
 * Large payloads are GZip-compressed and Base64-encoded behind a marker prefix, and removal
 * deletes Redis keys by exact name or by prefix pattern.
 */
using Push.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Push.Core.Caching
{
    /// <summary>
    /// Redis中使用的缓存管理
    /// </summary>
    public class RedisCaching : ICustCaching
    {
        #region 参数字符串定义
        /// <summary>
        /// 数据值的常量
        /// </summary>
        const string KEY_DATA = "Data";

        /// <summary>
        /// 版本值
        /// </summary>
        const string KEY_VERSION = "Version";

        /// <summary>
        /// 时间戳
        /// </summary>
        const string KEY_TIMESTAMP = "TimeStamp";
        #endregion
        /// <summary>
        /// 写入到Redis中
        /// </summary>
        protected const string OP_Build = "Build";
        /// <summary>
        /// Redis执行
        /// </summary>
        protected const string OP_Redis = "Redis";

        /// <summary>
        /// 构建Redis中使用的缓存管理
        /// </summary>
        public RedisCaching(CustCachingSettings settings, IRedisCachingProvider provider)
        {
            Settings = settings;
            Provider = provider;
            // The instance is listed in AppCaching like the in-process caches, though it keeps no
            // dictionary of its own.
            AppCaching.Register(this);
        }

        /// <summary>
        /// 缓存设定
        /// </summary>
        public CustCachingSettings Settings { get; }

        /// <summary>
        /// 获取缓存描述
        /// </summary>
        public string GetDisp()
        {
            return Settings.Description;
        }

        /// <summary>
        /// 数据读取接口
        /// </summary>
        public IRedisCachingProvider Provider { get; }

        /// <summary>
        /// 记录缓存信息
        /// </summary>
        protected void DoTrace(DateTime now, string redisKey, string op)
        {
            if (Provider != null && Provider.IsTraceEnabled)
            {
                // Elapsed time runs from the moment passed in, which callers take at the start of
                // the lookup, so it covers the Redis read and any rebuild.
                var elapsed = DateTime.Now - now;
                Provider.Trace(redisKey, op, elapsed);
            }
        }

        /// <summary>
        /// 缓存中获取指定类型的缓存，如果不存在，则自动创建
        /// </summary>
        /// <typeparam name="TData">缓存数据类型</typeparam>
        /// <param name="cacheKey">缓存标识</param>
        /// <param name="funcData">数据构建方法</param>
        /// <returns></returns>
        public virtual TData GetOrCreate<TData>(string cacheKey, Func<TData> funcData)
        {
            return (TData)SaasEnv.Session.GetOrAdd(Settings.UniqueID, cacheKey, () =>
            {
                DateTime now = DateTime.Now;
                var redisKey = CalcRedisKey(cacheKey);
                var iVersion = Settings.IVersion;
                // With versioning off the version is null, and GetOrCreateRedis and ReadRedis then
                // never compare it.
                var nowVersion = iVersion.IsUsed ? iVersion.CalcVersion<TData>() : null;

                var caching = GetOrCreateRedis<TData>(redisKey, nowVersion, funcData, now);

                return (TData)caching.Data;
            });
        }

        /// <summary>
        /// 读取或创建Redis
        /// </summary>
        protected CustCachingItem GetOrCreateRedis<TData>(string redisKey, string nowVersion, Func<TData> funcData, DateTime now)
        {
            var iVersion = Settings.IVersion;
            CustCachingItem caching = null;
            RedisFactory.ExecCache((db) =>
            {
                //读取Redis中的数据
                var (isSucess, redisCaching) = ReadRedis<TData>(db, redisKey, nowVersion);

                // A rebuild happens when Redis has no data for the key, or when versioning is on
                // and the stored version differs; with versioning off, any stored data is reused
                // as is. Example: stored version "a" and current "b" give a rebuild and an
                // overwrite.
                if (!isSucess || ((iVersion.IsUsed) && redisCaching.Version != nowVersion))
                {
                    //构建本地缓存
                    caching = BuildCaching(redisKey, nowVersion, funcData, now);
                    //写入到Redis中
                    WriteRedis(db, caching);

                    DoTrace(now, redisKey, OP_Build);
                }
                else
                {
                    // The reused item carries the Redis timestamp and version, not the current
                    // time.
                    caching = redisCaching;
                    DoTrace(now, redisKey, OP_Redis);
                }
            });
            return caching;
        }

        /// <summary>
        /// 初次获取数据
        /// </summary>
        protected CustCachingItem BuildCaching<TData>(string redisKey, string version, Func<TData> funcData, DateTime now)
        {
            TData data = default(TData);
            //加载本应用缓存
            var env = SaasEnv.Current;
            if (!env.UseMsSql)
            {
                // As in CustCaching, both branches block; outside MsSql mode the data function
                // runs in a separate task.
                data = Task.Factory.StartNew(funcData).GetAwaiter().GetResult();
            }
            else data = funcData();
            
            CustCachingItem caching = new CustCachingItem(redisKey, version, data, now);
            return caching;
        }

        /// <summary>
        /// 构建缓存管理器
        /// </summary>
        protected string CalcRedisKey(string cacheKey)
        {
            var env = SaasEnv.Current;
            var uniqueID = Settings.UniqueID;
            if (!string.IsNullOrEmpty(cacheKey))
            {
                // Example: UniqueID "Menu" and cacheKey "42" give Cache:X:Menu:42, where X is the
                // value of env.CalcUniqueID(); an empty or null cacheKey drops the last segment.
                return $"Cache:{env.CalcUniqueID()}:{uniqueID}:{cacheKey}";
            }
            return $"Cache:{env.CalcUniqueID()}:{uniqueID}";
        }

        #region 读写Redis
        /// <summary>
        /// 将数据写到Redis中
        /// </summary>
        protected void WriteRedis(IRedisDb db, CustCachingItem caching)
        {
            //将数据转为Json字符串
            var strData = Provider.Serialize(caching.Data);
            // Compression follows serialization, so ReadRedis must decompress before
            // deserializing.
            strData = AutoGZipCompress(strData);

            var strStamp = caching.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // The whole hash expires Settings.Timeout seconds after this write, which is 18000
            // with the default settings.
            var expiry = TimeSpan.FromSeconds(Settings.Timeout);

            List<KValue> listValues = new List<KValue>();
            listValues.Add(new KValue(KEY_DATA, strData));
            listValues.Add(new KValue(KEY_TIMESTAMP, strStamp));
            // An empty version is not stored, so the hash then has no Version field.
            if (!string.IsNullOrEmpty(caching.Version)) listValues.Add(new KValue(KEY_VERSION, caching.Version));
            db.HashSetAsync(caching.Key, listValues.ToArray());
            db.KeyExpireAsync(caching.Key, expiry);
        }

        /// <summary>
        /// 读取Redis中的数据
        /// </summary>
        protected (bool isSucess, CustCachingItem cacheItem) ReadRedis<TData>(IRedisDb db, string redisKey, string nowVersion)
        {
            //从Redis中读取数据：取结果值
            var keys = new string[] { KEY_DATA, KEY_VERSION, KEY_TIMESTAMP };
            // Values come back in the order of keys, which fixes the indices below: 0 is data, 1
            // is version, 2 is timestamp.
            var vals = db.HashGet<string>(redisKey, keys);
            var strData = vals[0];
            var redisVersion = vals[1];
            var strStamp = vals[2];

            //2）如果Redis中有数据：检查版本，比较时间，转Json等操作
            if (strData.IsNotEmpty())
            {
                // On a version mismatch the data stays default, but the item is still returned as
                // found with the Redis version; the version comparison in GetOrCreateRedis then
                // triggers the rebuild.
                TData data = default(TData);

                //如果版本不支持或版本类型，则加载数据
                //如果不匹配则：重新创建（完美解决：IsChecking 未到检测时间时，依靠版本号控制的问题）

                if (!Settings.IVersion.IsUsed || redisVersion == nowVersion)
                {
                    var decomStrData = AutoGZipDecompress(strData);
                    data = Provider.Deserialize<TData>(decomStrData);
                }

                // The timestamp is parsed back from the yyyy-MM-dd HH:mm:ss.fff text that
                // WriteRedis stored.
                var cacheItem = new CustCachingItem(redisKey, redisVersion, data, DateTime.Parse(strStamp));
                return (true, cacheItem);
            }

            return (false, null);
        }

        /// <summary>
        /// 自动开开启数据压缩
        /// </summary>
        protected string AutoGZipCompress(string strVal)
        {
            // Only strings longer than 1024 characters are compressed: 1025 characters are, 1024
            // are stored as is.
            if (strVal.IsNotEmpty() && strVal.Length > 1024)
            {
                var source = System.Text.Encoding.UTF8.GetBytes(strVal);
                var target = GZip.Compress(source);
                var str = Convert.ToBase64String(target);
                // The $GZip$ prefix is the only marker AutoGZipDecompress uses to tell compressed
                // values from plain ones.
                return "$GZip$" + str;
            }
            return strVal;
        }

        /// <summary>
        /// 自动解压已压缩的数据
        /// </summary>
        protected string AutoGZipDecompress(string strVal)
        {
            if (strVal.IsNotEmpty() && strVal.StartsWith("$GZip$"))
            {
                var len = "$GZip$".Length;
                var source = strVal.Substring(len);
                var target = Convert.FromBase64String(source);
                var buffer = GZip.Decompress(target);
                var str = Encoding.UTF8.GetString(buffer);
                return str;
            }
            return strVal;
        }

        #endregion

        /// <summary>
        /// 删除一个缓存项
        /// </summary>
        public virtual void Remove(string cacheKey)
        {
            var redisKey = CalcRedisKey(cacheKey);
            RedisFactory.ExecCache((db) =>
            {
                // Only the Redis hash is deleted; the key is built the same way as in GetOrCreate.
                db.KeyDeleteAsync(redisKey);
            });
        }

        /// <summary>
        /// 删除全部缓存项
        /// </summary>
        public virtual void RemoveAll()
        {
            RedisFactory.ExecCache((db) =>
            {
                var env = SaasEnv.Current;
                var uniqueID = Settings.UniqueID;
                // The trailing wildcard matches the key without a cacheKey and every key with one,
                // as well as any other key that begins with the same text.
                var pattern = $"Cache:{env.CalcUniqueID()}:{uniqueID}*";
                var keys = db.Keys(pattern);
                foreach (var key in keys)
                {
                    db.KeyDeleteAsync(key);
                }
            });
        }
    }
}
