/*
 * In-process implementation of the hash store over a synchronized Hashtable. Values are stored as
 * objects and cast back to T on read.
 */
using System.Collections;
using System.Collections.Generic;

namespace Push.Core
{
	/// <summary>
	/// 哈希缓存-内存
	/// </summary>
	public class HashStore_Memory: IHashStoreImpl
	{
        private Hashtable _hashTable;
		public HashStore_Memory()
		{
            _hashTable = Hashtable.Synchronized(new Hashtable());
        }

		public int Count
		{
			get => _hashTable.Count;
		}

        public string[] Keys
		{
			get
			{
				var lst = new List<string>();
				foreach (var key in _hashTable.Keys)
				{
					lst.Add((string)key);
				}

				return lst.ToArray();
			}
		}

		public (bool, T) Get<T>(string key)
		{
			var found = false;
			var hVal = default(T);
			if (_hashTable.ContainsKey(key))
			{
				found = true;
				// A stored value of a different type throws InvalidCastException here.
				hVal = (T)_hashTable[key];
			}

			return (found, hVal);
		}

		public void Set<T>(string key, T value)
		{
			_hashTable[key] = value;
		}

		public void Add<T>(string key, T value)
		{
			// Hashtable.Add throws ArgumentException when the key already exists, unlike Set,
			// which overwrites.
			_hashTable.Add(key, value);
        }

		/// <summary>
        /// 如果存在则删除
        /// </summary>
		public bool IfExistsRemove(string key)
		{
			// Removing an absent key is a no-op in Hashtable, so this check only supplies the
			// return value.
			if (_hashTable.ContainsKey(key))
			{
				_hashTable.Remove(key);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 清空
		/// </summary>
		public void Clear()
		{
			_hashTable.Clear();
		}
	}
}
