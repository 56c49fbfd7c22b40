/*
 * Provides hash tables whose string keys match without regard to letter case, in a non-generic
 * form holding objects and a generic form holding TValue. Each entry is an immutable SHashValue
 * keeping the caller's key, the value and a lowercased HashKey from SHashUtils.CalcKey, and the
 * inner Hashtable is keyed by that HashKey, so "Name" and "NAME" share one slot.
 * Hashtable.Synchronized wraps the inner table for single reads and writes. Custom serialization
 * writes the entries as an array of key and entry pairs, and the protected constructor rebuilds
 * the table from it.
 */
namespace Push.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
    using Push.Utils;

    /// <summary>
    /// 不区分键名大小写的线程安全的散列表
    /// </summary>
    [Serializable]
    public class SHashtable : ISerializable
	{
        /// <summary>
        /// Not serialized as a field; GetObjectData and the protected constructor carry its
        /// contents instead.
        /// </summary>
        [NonSerialized] private Hashtable hashDatas;

        /// <summary>
        /// 构建SHashtable
        /// </summary>
        public SHashtable()
		{
            // The synchronized wrapper locks each write, but enumeration of Values or Keys is not
            // covered by it, and a change made while enumerating makes the enumerator throw
            // InvalidOperationException.
            hashDatas = Hashtable.Synchronized(new Hashtable());
		}

        /// <summary>
        /// 添加新的键值
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="value">值</param>
        public void Add(string key, object value)
        {
            var newVal = new SHashValue(key, value);
            // Hashtable.Add throws ArgumentException when the lowercased key already exists, so
            // Add("id", 1) after Add("ID", 2) fails; a null key throws ArgumentNullException.
            hashDatas.Add(newVal.HashKey, newVal);
        }

        /// <summary>
        /// 根据键名移除已存在的键值
        /// </summary>
        /// <param name="key">键值</param>
        public void Remove(string key)
        {
            // Removing a key that is absent leaves the table unchanged.
            string hashKey = SHashUtils.CalcKey(key);
            hashDatas.Remove(hashKey);
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            hashDatas.Clear();
        }

        /// <summary>
        /// 包含指定键
        /// </summary>
        /// <param name="key">键名</param>
        /// <returns>判断结果</returns>
        public bool Contains(string key)
        {
            // Uses the same lowercasing as Add, so Contains("NAME") finds an entry added as
            // "name".
            string hashKey = SHashUtils.CalcKey(key);
            return hashDatas.ContainsKey(hashKey);
        }

        /// <summary>
        /// 元素的个数
        /// </summary>
        public int Count => hashDatas.Count;

        /// <summary>
        /// 返回匹配的值
        /// </summary>
        /// <param name="key">键名</param>
        /// <returns>值</returns>
        public object this[string key]
        {
            get
            {
                string hashKey = SHashUtils.CalcKey(key);
                object hValue = hashDatas[hashKey];
                // Entries are never stored as null, so null here means the key is absent, though
                // the returned value itself may still be null.
                if (hValue != null)
                {
                    return ((SHashValue)hValue).Value;
                }
                return null;
            }
            set
            {
                // Unlike Add, the setter overwrites an existing entry and stores this spelling as
                // its Key, e.g. setting "NAME" after "Name" makes Key read "NAME".
                var newVal = new SHashValue(key, value);
                hashDatas[newVal.HashKey] = newVal;
            }
        }

        /// <summary>
        /// 获取枚举
        /// </summary>
        /// <returns>枚举</returns>
        public IEnumerator<SHashValue> GetEnumerator()
        {
            // Order follows the Hashtable's buckets, not insertion order.
            foreach (object hValue in hashDatas.Values)
            {
                yield return (SHashValue)hValue;
            }
        }

        /// <summary>
        /// 调用指定列表的每个元素上的指定操作。
        /// </summary>
        /// <param name="action">
        /// System.Action&lt;SHashValue&gt; 委托，表示要对 SHashtable 的每个元素执行的操作。
        /// </param>
        public void ForEach(Action<SHashValue> action)
        {
            if (action == null) Throw.ArguNull("action");
            // foreach works through the public GetEnumerator method even though the class does not
            // implement IEnumerable.
            foreach (var val in this)
            {
                action(val);
            }
        }

        /// <summary>
        /// 实现System.Runtime.Serialization.ISerializable接口，并返回序列化当前System.Runtime.Serialization.ISerializable
        /// 实例所需的数据。
        /// </summary>
        /// <param name="info">要填充数据的 System.Runtime.Serialization.SerializationInfo。</param>
        /// <param name="context">此序列化的目标。</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var list = new List<KeyValuePair<object, object>>();
            foreach (object key in hashDatas.Keys)
            {
                // Each pair holds the lowercased HashKey and the whole SHashValue, so the original
                // key spelling travels with the entry.
                list.Add(new KeyValuePair<object, object>(key, hashDatas[key]));
            }
            info.AddValue("KeyValuePairs", list.ToArray(),
                typeof(KeyValuePair<object, object>[]));
        }

        /// <summary>
        /// 初始化 System.Collections.Generic.Dictionary&lt;TKey,TValue&gt; 类的新实例，该实例可序列化并使用指定的序列化信息和上下文。
        /// </summary>
        /// <param name="info">序列化对象所需的 System.Runtime.Serialization.SerializationInfo。</param>
        /// <param name="context">关联的序列化流的 System.Runtime.Serialization.StreamingContext。</param>
        protected SHashtable(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                // Entries are scanned by name so the constructor accepts either a KeyValuePairs
                // array or a hashDatas entry.
                if (entry.Name.IsEqual("KeyValuePairs"))
                {
                    hashDatas = Hashtable.Synchronized(new Hashtable());
                    KeyValuePair<object, object>[] keyValuePairs =
                        (KeyValuePair<object, object>[])info.GetValue("KeyValuePairs",
                        typeof(KeyValuePair<object, object>[]));
                    // A missing or empty array leaves the new table empty.
                    if (keyValuePairs != null && keyValuePairs.Length != 0)
                    {
                        foreach (var pair in keyValuePairs)
                        {
                            // Keys in the array are already lowercased, so they go in without
                            // calling CalcKey again.
                            hashDatas.Add(pair.Key, pair.Value);
                        }
                    }
                }
                else if (entry.Name.IsEqual("hashDatas"))
                {
                    // An entry named hashDatas is used directly as the table, as whatever
                    // Hashtable the stream holds.
                    hashDatas = entry.Value as Hashtable;
                }
            }
        }

        /// <summary>
        /// 转换为字典类型
        /// </summary>
        /// <returns>字典</returns>
        public Dictionary<string, object> ToDictionary()
        {
            var result = new Dictionary<string, object>();
            foreach (SHashValue val in hashDatas.Values)
            {
                // Keys come out with their stored spelling, and the Dictionary uses the default
                // comparer, so lookups in the result are case-sensitive; different HashKeys always
                // come from differently lowered keys, so no two entries collide here.
                result[val.Key] = val.Value;
            }
            return result;
        }
    }

    /// <summary>
    /// 不区分键名大小写的线程安全的散列表
    /// </summary>
    /// <typeparam name="TValue">值的数据类型</typeparam>
    [Serializable]
    public class SHashtable<TValue> : ISerializable
    {
        /// <summary>
        /// Same storage scheme as the non-generic table, with SHashValue&lt;TValue&gt; entries.
        /// </summary>
        [NonSerialized] private Hashtable hashDatas;

        /// <summary>
        /// 构建SHashtable
        /// </summary>
        public SHashtable()
        {
            hashDatas = Hashtable.Synchronized(new Hashtable());
        }

        /// <summary>
        /// 添加新的键值
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="value">值</param>
        public void Add(string key, TValue value)
        {
            var newVal = new SHashValue<TValue>(key, value);
            // As in the non-generic Add, a key equal to an existing one after lowercasing throws
            // ArgumentException.
            hashDatas.Add(newVal.HashKey, newVal);
        }

        /// <summary>
        /// 根据键名移除已存在的键值
        /// </summary>
        /// <param name="key">键值</param>
        public void Remove(string key)
        {
            string hashKey = SHashUtils.CalcKey(key);
            // A null key throws ArgumentNullException from Hashtable.Remove; an absent key is
            // ignored.
            hashDatas.Remove(hashKey);
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            hashDatas.Clear();
        }

        /// <summary>
        /// 包含指定键
        /// </summary>
        /// <param name="key">键名</param>
        /// <returns>判断结果</returns>
        public bool Contains(string key)
        {
            string hashKey = SHashUtils.CalcKey(key);
            return hashDatas.ContainsKey(hashKey);
        }

        /// <summary>
        /// 元素的个数
        /// </summary>
        public int Count => hashDatas.Count;

        /// <summary>
        /// 返回匹配的值
        /// </summary>
        /// <param name="key">键名</param>
        /// <returns>值</returns>
        public TValue this[string key]
        {
            get
            {
                string hashKey = SHashUtils.CalcKey(key);
                object hValue = hashDatas[hashKey];
                if (hValue != null)
                {
                    return ((SHashValue<TValue>)hValue).Value;
                }
                // A missing key reads as default(TValue), so with TValue int an absent key and a
                // stored 0 both give 0; NamedCollection.MappingIndex calls Contains before
                // reading.
                return default(TValue);
            }
            set
            {
                var newVal = new SHashValue<TValue>(key, value);
                // Overwrites like the non-generic setter, keeping the newest key spelling.
                hashDatas[newVal.HashKey] = newVal;
            }
        }

        /// <summary>
        /// 获取枚举
        /// </summary>
        /// <returns>枚举</returns>
        public IEnumerator<SHashValue<TValue>> GetEnumerator()
        {
            foreach (object hValue in hashDatas.Values)
            {
                // Each stored object is cast back to the entry type it was added as.
                yield return (SHashValue<TValue>)hValue;
            }
        }

        /// <summary>
        /// 调用指定列表的每个元素上的指定操作。
        /// </summary>
        /// <param name="action">
        /// System.Action&lt;SHashValue&lt;T&gt;&gt; 委托，表示要对 SHashtable 的每个元素执行的操作。
        /// </param>
        public void ForEach(Action<SHashValue<TValue>> action)
        {
            if (action == null) Throw.ArguNull("action");
            foreach (var val in this)
            {
                action(val);
            }
        }

        /// <summary>
        /// 实现System.Runtime.Serialization.ISerializable接口，并返回序列化当前System.Runtime.Serialization.ISerializable
        /// 实例所需的数据。
        /// </summary>
        /// <param name="info">要填充数据的 System.Runtime.Serialization.SerializationInfo。</param>
        /// <param name="context">此序列化的目标。</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var list = new List<KeyValuePair<object, object>>();
            foreach (object key in hashDatas.Keys)
            {
                // Written in the same KeyValuePairs shape as the non-generic table, with
                // SHashValue<TValue> objects as the pair values.
                list.Add(new KeyValuePair<object, object>(key, hashDatas[key]));
            }
            info.AddValue("KeyValuePairs", list.ToArray(), 
                typeof(KeyValuePair<object, object>[]));
        }

        /// <summary>
        /// 初始化 System.Collections.Generic.Dictionary&lt;TKey,TValue&gt; 类的新实例，该实例可序列化并使用指定的序列化信息和上下文。
        /// </summary>
        /// <param name="info">序列化对象所需的 System.Runtime.Serialization.SerializationInfo。</param>
        /// <param name="context">关联的序列化流的 System.Runtime.Serialization.StreamingContext。</param>
        protected SHashtable(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                if (entry.Name.IsEqual("KeyValuePairs"))
                {
                    // Rebuilt with the synchronized wrapper, as in the public constructor.
                    hashDatas = Hashtable.Synchronized(new Hashtable());
                    KeyValuePair<object, object>[] keyValuePairs = 
                        (KeyValuePair<object, object>[])info.GetValue("KeyValuePairs", 
                        typeof(KeyValuePair<object, object>[]));
                    if(keyValuePairs != null && keyValuePairs.Length != 0)
                    {
                        foreach(var pair in keyValuePairs)
                        {
                            hashDatas.Add(pair.Key, pair.Value);
                        }
                    }
                }
                else if (entry.Name.IsEqual("hashDatas"))
                {
                    hashDatas = entry.Value as Hashtable;
                }
            }
        }

        /// <summary>
        /// 转换为字典类型
        /// </summary>
        /// <returns>字典</returns>
        public Dictionary<string, TValue> ToDictionary()
        {
            var result = new Dictionary<string, TValue>();
            foreach(SHashValue<TValue> val in hashDatas.Values)
            {
                result[val.Key] = val.Value;
            }
            return result;
        }
    }

    /// <summary>
    /// SHashtable的工具类
    /// </summary>
    class SHashUtils
    {
        /// <summary>
        /// 计算出的散列键值
        /// </summary>
        /// <param name="key">键值</param>
        /// <returns>散列键值</returns>
        public static string CalcKey(string key)
        {
            // Lowercases with string.ToLower, e.g. "UserName" becomes "username"; null and empty
            // strings come back unchanged, so a null key reaches the Hashtable as null.
            string hashKey = key;
            if (!string.IsNullOrEmpty(hashKey))
            {
                return hashKey.ToLower();
            }
            return hashKey;
        }
    }

    /// <summary>
    /// 散列表的值
    /// </summary>
    [Serializable]
    public class SHashValue
    {
        /// <summary>
        /// 构建SHashValue
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="value">值</param>
        public SHashValue(string key, object value)
        {
            this.Key = key;
            this.Value = value;
            // HashKey is computed once here and never changes, since all three properties are
            // get-only.
            this.HashKey = SHashUtils.CalcKey(key);
        }

        #region Value members

        /// <summary>
        /// 键值
        /// </summary>
        public string Key
        {
            get;
        }

        /// <summary>
        /// 值
        /// </summary>
        public object Value
        {
            get;
        }

        /// <summary>
        /// 散列键值
        /// </summary>
        public string HashKey
        {
            get;
        }

        #endregion
    }

    /// <summary>
    /// 散列表的值
    /// </summary>
    /// <typeparam name="TValue">值的数据类型</typeparam>
    [Serializable]
    public class SHashValue<TValue>
    {
        /// <summary>
        /// 构建SHashValue
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="value">值</param>
        public SHashValue(string key, TValue value)
        {
            this.Key = key;
            this.Value = value;
            // Same fixed HashKey rule as the non-generic entry.
            this.HashKey = SHashUtils.CalcKey(key);
        }

        #region Value members

        /// <summary>
        /// 键值
        /// </summary>
        public string Key
        {
            get;
        }

        /// <summary>
        /// 值
        /// </summary>
        public TValue Value
        {
            get;
        }

        /// <summary>
        /// 散列键值
        /// </summary>
        public string HashKey
        {
            get;
        }

        #endregion
    }
}
