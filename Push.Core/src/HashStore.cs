/*
 * Named key-value store that hands every call to a backing implementation chosen once in the
 * constructor: a Redis hash in Saas mode, an in-memory table otherwise.
 */
namespace Push.Core
{
	/// <summary>
	/// 哈希缓存
	/// </summary>
	public class HashStore
	{
        private IHashStoreImpl impl;

		public HashStore(string name)
		{
            // Reads AppConfig.Environment, so InitEnvir must have run before any HashStore is
            // constructed; the name is used only by the Redis store.
            if (AppConfig.UseSaasMode)
            {
                impl = new HashStore_Redis(name);
            }
            else
            {
                impl = new HashStore_Memory();
            }
		}

		/// <summary>
        /// 清空
        /// </summary>
        public void Clear()
		{
            impl.Clear();
		}

        public int Count
		{
			get => impl.Count;
		}

        public string[] Keys
		{
			get => impl.Keys;
		}

		public (bool, T) Get<T>(string key)
		{
            return impl.Get<T>(key);
		}

        /// <summary>
        /// 设置值，可添加，可修改
        /// </summary>
		public void Set<T>(string key, T value)
		{
            impl.Set(key, value);
		}

        /// <summary>
        /// 添加值
        /// </summary>
		public void Add<T>(string key, T value)
		{
            impl.Add(key, value);
		}

        /// <summary>
        /// 如果存在则删除
        /// </summary>
		public bool IfExistsRemove(string key)
		{
            return impl.IfExistsRemove(key);
		}
	}
}
