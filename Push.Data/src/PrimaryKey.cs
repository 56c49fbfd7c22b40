/*
 * A key-column collection built on KeyValueCollection. The base class rejects duplicate names,
 * using IsEqual comparison, and the indexer set adds or overwrites an entry. PrimaryKey adds
 * builders for single- and multi-column keys and two text forms: KeyString serializes the whole
 * collection through SString, and KeyDesc joins only the non-empty values.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// 表示数据记录主键。
    /// </summary>
    [Serializable]
    public class PrimaryKey : KeyValueCollection
    {
        /// <summary>
        /// 构建单值的主键。
        /// </summary>
        /// <param name="keyName">主键名。</param>
        /// <param name="keyValue">主键值。</param>
        /// <returns>单值的主键。</returns>
        public static PrimaryKey Build(string keyName, object keyValue)
        {
            PrimaryKey pkey = new PrimaryKey();
            // An empty keyName throws ArgumentNullException from IndexOf in the indexer.
            pkey[keyName] = keyValue;
            return pkey;
        }

        /// <summary>
        /// 构建多值的主键。
        /// </summary>
        /// <param name="keyNames">主键名数组。</param>
        /// <param name="keyValues">主键值数组。</param>
        /// <returns>多值的主键。</returns>
        public static PrimaryKey Build(string[] keyNames, object[] keyValues)
        {
            PrimaryKey pkey = new PrimaryKey();
            // A null or empty name array yields an empty key.
            if (keyNames.IsNotEmpty())
            {
                for (int i = 0; i < keyNames.Length; i++)
                {
                    // Missing values become null and extra values are ignored; example: names A,
                    // B, C with values 1, 2 give A=1, B=2, C=null.
                    if (keyValues.IsNotEmpty() && i < keyValues.Length)
                        pkey[keyNames[i]] = keyValues[i];
                    else
                        pkey[keyNames[i]] = null;
                }
            }
            return pkey;
        }

        /// <summary>
        /// 将对象转换为字符串形式的主键。
        /// </summary>
        public string KeyString
        {
            get { return SString.Serialize(this); }
        }

        /// <summary>
        /// 返回主键值的字符串形式。
        /// </summary>
        /// <returns>主键值的字符串表示，逗号分隔。</returns>
        public virtual string KeyDesc
        {
            get
            {
                List<string> listKeys = new List<string>();
                foreach (KeyValue keyVal in this)
                {
                    string key = Convert.ToString(keyVal.Value);
                    // Null values convert to an empty string and are skipped, just as
                    // InfoHelper.GetKeyDesc skips them.
                    if (!key.IsEmpty())
                        listKeys.Add(key);
                }
                return string.Join(", ", listKeys.ToArray());
            }
        }
    }
}
