/*
 * Keeps the hash store in one Redis hash per tenant and name, storing values as JSON strings
 * through Newtonsoft.Json.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Push.Core
{
	/// <summary>
	/// 哈希缓存-Redis
	/// </summary>
	public class HashStore_Redis: IHashStoreImpl
	{
		public HashStore_Redis(string name)
		{
			Name = name;
		}

		public string Name
		{
			get;
			private set;
		}

		public int Count
		{
			get
			{
				var redisKey = CalcRedisKey();
				// The hash length is narrowed from long to int.
				return (int)RedisFactory.ExecSys<long>(db => db.HashLength(redisKey));
			}
		}

		public string[] Keys
		{
			get
			{
				var redisKey = CalcRedisKey();
				return RedisFactory.ExecSys<string[]>(db => db.HashKeys(redisKey));
			}
		}

		public (bool, T) Get<T>(string key)
		{
			var redisKey = CalcRedisKey();
			// Missing and empty fields both count as not found, giving (false, default).
			var strValue = RedisFactory.ExecSys<string>(db => db.HashGet<string>(redisKey, key));

			var found = false;
			var value = default(T);
			if (!string.IsNullOrEmpty(strValue))
			{
				found = true;
				value = JsonConvert.DeserializeObject<T>(strValue);
			}

			return (found, value);
		}

		public void Set<T>(string key, T value)
		{
			var redisKey = CalcRedisKey();

			var strVal = value != null ? JsonConvert.SerializeObject(value) : null;
            RedisFactory.ExecSys(db => db.HashSet<string>(redisKey, key, strVal));
		}

		public void Add<T>(string key, T value)
		{
			var redisKey = CalcRedisKey();

			var strVal = value != null ? JsonConvert.SerializeObject(value) : null;
            // Writes the same way as Set, so an existing field is replaced.
            RedisFactory.ExecSys(db => db.HashSet<string>(redisKey, key, strVal));
        }

		/// <summary>
		/// 计算 Redis 的 Key
		/// </summary>
		protected string CalcRedisKey()
		{
			// Computed on each call from SaasEnv.Current, so the key follows the calling flow's
			// tenant rather than the one active at construction. Example: tenant ids c1, a1, x1
			// and name tok give "Hash:C1:A1:X1:tok".
			var objEnv = SaasEnv.Current;
			return "Hash:" + objEnv.CalcUniqueID() + ":" + Name;
		}

		/// <summary>
        /// 如果存在则删除
        /// </summary>
		public bool IfExistsRemove(string key)
		{
			var redisKey = CalcRedisKey();
			return RedisFactory.ExecSys(db => db.HashDelete(redisKey, key));
		}

		/// <summary>
        /// 清空
        /// </summary>
        public void Clear()
		{
			var redisKey = CalcRedisKey();
			// Deletes the whole hash key, removing every field of this store for the current
			// tenant.
			RedisFactory.ExecSys(db => db.KeyDelete(redisKey));
		}
	}
}
