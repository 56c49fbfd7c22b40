/*
 * Stores NamedValue items indexed by case-insensitive name, with Add, Set and Get helpers that
 * build each item from a name, a VType and a value.
 */
namespace Push.Data
{
	using System;
    using Push.Core;

    /// <summary>
    /// 分量的集合
    /// </summary>
    [Serializable]
    public class NamedValueCollection : NamedCollection<NamedValue>
    {
        /// <summary>
        /// 追加值
        /// </summary>
        /// <param name="keyName">名称</param>
        /// <param name="type">类型</param>
        public void Add(string keyName, VType type,object value)
        {
            // A name already present, in any letter case, is rejected by the collection's
            // duplicate check.
            NamedValue iValue = new NamedValue(keyName, type,value);
            Add(iValue);
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="keyName">名称</param>
        /// <param name="type">类型</param>
        public void Set(string keyName,VType type, object value)
        {
            // The item is built before the lookup, so the NamedValue constructor rejects an empty
            // name first.
            NamedValue newValue = new NamedValue(keyName, type, value);
            int index = MappingIndex(keyName);
            if (index != -1)
            {
                this[index] = newValue;
            }
            else Add(newValue);
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="keyName">名称</param>
        /// <returns>值</returns>
        public object Get(string keyName)
        {
            NamedValue theValue = this[keyName];
            if (theValue != null)
            {
                return theValue.Value;
            }
            // Null also comes back when the stored value is itself null, so Get alone cannot tell
            // the two apart.
            return null;
        }
    }
}
