namespace Push.Data
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using Push.Utils;

    /// <summary>
    /// 命名的定长集合类
    /// </summary>
    /// <typeparam name="T">项目类型</typeparam>
    [Serializable]
    public class NamedFixedCollection<T> : ReadOnlyCollection<T> where T:INamedItem
    {
        /// <summary>
        /// 构建NamedFixedCollection{T}
        /// </summary>
        /// <param name="list">项目列表</param>
        public NamedFixedCollection(T[] list) : base(list)
        {
            if (list == null) Throw.ArguNull("list");
            hashIndex = CalcIndex(list);
        }

        /// <summary>
        /// 计算索引
        /// </summary>
        protected SHashtable<int> CalcIndex(T[] list)
        {
            SHashtable<int> hashTable = new SHashtable<int>();

            for(int i = 0;i < list.Length;i++)
            {
                hashTable.Add(list[i].Name, i);
            }
            return hashTable;
        }

        /// <summary>
        /// 转换为数组
        /// </summary>
        /// <returns>数组</returns>
        public T[] ToArray()
        {
            T[] result = new T[Count];
            for (int i = 0; i < Count; i++)
            {
                result[i] = this[i];
            }
            return result;
        }

        /// <summary>
        /// 调用指定列表的每个元素上的指定操作。
        /// </summary>
        /// <param name="action">
        /// System.Action&lt;T&gt; 委托，表示要对 System.Collections.Generic.List&lt;T&gt; 的每个元素执行的操作。
        /// </param>
        public void ForEach(Action<T> action)
        {
            if (action == null) Throw.ArguNull("action");
            for (int i = 0; i < Count; i++)
            {
                action(this[i]);
            }
        }

        /// <summary>
        /// ：搜索与指定谓词所定义的条件相匹配的元素，并返回整个列表中的第一个匹配元素。
        /// </summary>
        /// <param name="match">
        /// System.Predicate&lt;T&gt; 委托，定义要搜索的元素应满足的条件。
        /// </param>
        /// <returns>
        /// 如果找到，则为与指定谓词所定义的条件相匹配的列表中的第一个元素，否则为类型 T 的默认值。
        /// </returns>
        public T Find(Predicate<T> match)
        {
            int index = FindIndex(match);
            if (index != -1) return this[index];
            return default(T);
        }

        /// <summary>
        /// 搜索与指定谓词所定义的条件相匹配的所有元素，并返回一个包含所有匹配项的 System.Collections.Generic.List&lt;T&gt;。
        /// </summary>
        /// <param name="match">
        /// System.Predicate&lt;T&gt; 委托，定义要搜索的元素应满足的条件。
        /// </param>
        /// <returns>
        /// 一个包含出现在 System.Collections.Generic.List&lt;T&gt; 集合中的所有与由指定谓词定义的条件
        /// 匹配的元素的 System.Collections.Generic.List&lt;T&gt;(在 System.Collections.Generic.List&lt;T&gt;
        /// 集合中找不到任何匹配的元素，则为空）。
        /// </returns>
        public List<T> FindAll(Predicate<T> match)
        {
            if (match == null) Throw.ArguNull("match");
            List<T> result = new List<T>();
            for (int i = 0; i < Count; i++)
            {
                if (match(this[i]))
                {
                    result.Add(this[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// 搜索与指定谓词所定义的条件相匹配的元素，并返回整个 System.Collections.Generic.List&lt;T&gt; 中
        /// 第一个匹配元素的从零开始的索引。
        /// </summary>
        /// <param name="match">
        /// System.Predicate&lt;T&gt; 委托，定义要搜索的元素应满足的条件。
        /// </param>
        /// <returns>
        /// 如果找到，则为整个 System.Collections.Generic.List&lt;T&gt; 中的第一个匹配元素的从零开始的索引，
        /// 否则为 -1。
        /// </returns>
        public int FindIndex(Predicate<T> match)
        {
            if (match == null) Throw.ArguNull("match");
            for (int i = 0; i < Count; i++)
            {
                if (match(this[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 确定 System.Collections.Generic.List&lt;T&gt; 是否包含与指定谓词所定义的条件匹配的元素。
        /// </summary>
        /// <param name="match">定义要搜索的元素应满足的条件的谓词。</param>
        /// <returns>
        /// 如果 System.Collections.Generic.List&lt;T&gt; 包含一个或多个与指定谓词所定义的条件匹配的元素，
        /// 则为 true，否则为 false。
        /// </returns>
        public bool Exists(Predicate<T> match)
        {
            return FindIndex(match) != -1;
        }

        /// <summary>
        /// 返回匹配的值
        /// </summary>
        /// <param name="name">键名</param>
        /// <returns>值</returns>
        public T this[string name]
        {
            get
            {
                int i = MappingIndex(name);
                if (i != -1)
                {
                    return this[i];
                }
                return default(T);
            }
        }

        /// <summary>
        /// 映射的索引
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>索引值</returns>
        public int MappingIndex(string name)
        {
            if (name.IsEmpty()) Throw.ArguNull("name");
            if (hashIndex.Contains(name))
            {
                return hashIndex[name];
            }
            return -1;
        }

        /// <summary>
        /// 具有指定名称的键值是否存在
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>判断结果</returns>
        public bool Exists(string name)
        {
            return MappingIndex(name) != -1;
        }

        private readonly SHashtable<int> hashIndex;
    }
}
