using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Push.Core;
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// 表示一系列列名及其值。
    /// </summary>
    [Serializable]
    public class KeyValueCollection : Collection<KeyValue>
    {
        /// <summary>
        ///将 System.Collections.Generic.Collection`1 中指定索引处插入一个元素。
        /// </summary>
        /// <param name="index">索引值。</param>
        /// <param name="item">要插入的元素。</param>
        /// <exception cref="InvalidOperationException">指定的元素的 Key 属性的值已存在。</exception>
        protected override void InsertItem(int index, KeyValue item)
        {
            if (item == null)
                Throw.ArguNull("item");
            if (IndexOf(item.Key) != -1)
                Throw.Repeat(item);

            base.InsertItem(index, item);
        }

        /// <summary>
        /// 将<paramref name="index"/>处的元素替换为指定的元素。
        /// </summary>
        /// <param name="index">要替换的指定索引从零开始。</param>
        /// <param name="item">该元素替换。</param>
        /// <exception cref="InvalidOperationException">Key 属性为<paramref name="item"/>的值已经存在集合中，而不是在索引的位置<paramref name="index"/>。</exception>
        protected override void SetItem(int index, KeyValue item)
        {
            if (item == null)
                Throw.ArguNull("item");
            int idxKeyVal = IndexOf(item.Key);
            if (idxKeyVal != -1 && idxKeyVal != index)
                Throw.Repeat(item);

            base.SetItem(index, item);
        }

        /// <summary>
        /// 根据提供的列名获取该列的索引。
        /// </summary>
        /// <param name="key">列名。如果大小写不同将被视同一个列名。</param>
        /// <returns>列的索引值。如果未找到则为 -1。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> 为 空引用。</exception>
        public int IndexOf(string key)
        {
            if (key.IsEmpty())
                Throw.ArguNull("key");

            for (int i = 0; i < Count; i++)
            {
                if (this[i].Key.IsEqual(key))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 根据提供的字段移除列。
        /// </summary>
        /// <param name="key">字段名。</param>
        /// <returns><paramref name="key"/>存在返回<see langword="true"/>，否则返回<see langword="false"/>。</returns>
        public bool Remove(string key)
        {
            int idx = IndexOf(key);
            if (idx != -1)
            {
                RemoveAt(idx);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据提供的列名访问列值。
        /// </summary>
        /// <param name="field">列名。</param>
        /// <returns>列的值。如找不到列名时返回 <see langword="null" />。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> 为 空引用。</exception>
        public object this[string field]
        {
            get
            {
                int idx = IndexOf(field);
                return idx != -1 ? this[idx].Value : null;
            }
            set
            {
                int idx = IndexOf(field);
                if (idx != -1)
                    this[idx].Value = value;
                else
                    Add(new KeyValue(field, value));
            }
        }
    }
}
