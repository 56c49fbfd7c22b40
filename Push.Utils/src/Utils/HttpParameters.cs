/*
 * An ordered collection of HttpParameter items with a case-insensitive name index. Every insert,
 * replace, remove and clear goes through the Collection overrides, which reject duplicate names
 * and keep hashIndex aligned with list positions. The List-style helpers and the string indexer
 * read through that index or scan the items in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Push.Utils
{
    /// <summary>URL/Http参数集合</summary>
    /// <remarks>参考ArrayList、List{T}</remarks>
    public class HttpParameters : Collection<HttpParameter>
    {
        /// <summary>
        /// Maps a lower-cased name to the item's position in the list. Every mutation must keep
        /// this map equal to the list order.
        /// </summary>
        private readonly Dictionary<string, int> hashIndex;

        /// <summary>构造函数</summary>
        public HttpParameters()
        {
            hashIndex = new Dictionary<string, int>();
        }

        #region Collection<HttpParameter>

        /// <summary>指定位置插入项</summary>
        /// <param name="index">json下标，-1不指定</param>
        /// <param name="item">json项，HttpParameter实例</param>
        protected override void InsertItem(int index, HttpParameter item)
        {
            if (item == null) Throw.ArguNull(nameof(item));
            // The duplicate check ignores case because keys are lower-cased, so "Token" and
            // "token" count as the same name.
            if (!(MappingIndex(item.Name) == -1)) Throw.Repeat(item);

            base.InsertItem(index, item);

            // When the item lands at the end, only its own key is needed. Otherwise later items
            // have shifted: inserting c at 0 into [a,b] gives index 0 and Count 3, so the index is
            // rebuilt as c→0, a→1, b→2.
            if (index == Count - 1) //追加处理
                hashIndex.Add(item.Name.ToLower(), index);
            else //插入处理
                CalcIndex();
        }

        /// <summary>移除项</summary>
        /// <param name="index">下标</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            // Removing an item shifts every later position down by one, so the whole index is
            // rebuilt.
            CalcIndex();
        }

        /// <summary>设置某下标的项，没有则新增</summary>
        /// <param name="index">项位置指定，-1不指定</param>
        /// <param name="item">参数项，HttpParameter实例</param>
        protected override void SetItem(int index, HttpParameter item)
        {
            if (item == null) Throw.ArguNull(nameof(item));

            var mapIndex = MappingIndex(item.Name);
            // The same name is allowed only when it already sits at the slot being replaced. A
            // name held at any other position is rejected.
            if (mapIndex != -1 && mapIndex != index) Throw.Repeat(item);

            base.SetItem(index, item);

            // If the new name was not indexed, the old item's name is still in the map, so a
            // rebuild drops it. Replacing an item with the same name keeps the same key and
            // position, so nothing changes.
            if (mapIndex == -1) CalcIndex();
        }

        /// <summary>清除所有项</summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            hashIndex.Clear();
        }

        /// <summary>计算下标</summary>
        protected void CalcIndex()
        {
            // Rebuilds the map from scratch in list order, giving each item its current position.
            int index = 0;

            hashIndex.Clear();

            foreach (var param in this)
            {
                hashIndex.Add(param.Name.ToLower(), index++);
            }
        }

        #endregion

        #region List<HttpParameter>

        /// <summary>追加参数项</summary>
        /// <param name="name">名称</param>
        /// <param name="value">值</param>
        public void Add(string name, string? value)
        {
            // Goes through base.Add and then InsertItem, so an empty name or a duplicate name is
            // checked there.
            base.Add(new HttpParameter(name, value));
        }

        /// <summary>追加类型行为的项集合</summary>
        /// <param name="list">项集合</param>
        public void AddRange(IEnumerable<HttpParameter> list)
        {
            if (list == null) Throw.ArguNull(nameof(list));

            // Each item is added separately through InsertItem, one after another, with the same
            // null and duplicate checks.
            foreach (var param in list)
                base.Add(param);
        }

        /// <summary>转为数组</summary>
        /// <returns>返回数组</returns>
        public HttpParameter[] ToArray()
        {
            var array = new HttpParameter[Count];

            for (int i = 0; i < Count; i++)
                array[i] = base[i];

            return array;
        }

        /// <summary>对集合的每个成员执行指定的 Action 操作</summary>
        /// <param name="action">对 List<T> 的每个成员都要执行的 Action<T> 委托</param>
        public void ForEach(Action<HttpParameter> action)
        {
            if (action == null) Throw.ArguNull(nameof(action));

            for (int i = 0; i < Count; i++)
                action(base[i]);
        }

        /// <summary>查找第一个匹配项</summary>
        /// <param name="match">项断言条件，参数：项</param>
        /// <returns>返回项</returns>
        public HttpParameter? Find(Predicate<HttpParameter> match)
        {
            // The null check on match happens inside FindIndex.
            int index = FindIndex(match);
            if (index != -1)
                return base[index];

            return default(HttpParameter);
        }

        /// <summary>查找所有匹配项</summary>
        /// <param name="match">项断言条件，参数：项</param>
        /// <returns>返回项集合</returns>
        public List<HttpParameter> FindAll(Predicate<HttpParameter> match)
        {
            if (match == null) Throw.ArguNull(nameof(match));

            var list = new List<HttpParameter>();

            for (int i = 0; i < Count; i++)
            {
                if (match(base[i]))
                {
                    list.Add(base[i]);
                }
            }

            return list;
        }
        
        /// <summary>确定观察顺序的匹配项位置</summary>
        /// <param name="match">项断言条件，参数：项</param>
        /// <returns>返回匹配项位置，-1为不存在</returns>
        public int FindIndex(Predicate<HttpParameter> match)
        {
            if (match == null) Throw.ArguNull(nameof(match));

            for (int i = 0; i < Count; i++)
            {
                if (match(base[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>确定观察顺序是否存在匹配项</summary>
        /// <param name="match">项断言条件，参数：项</param>
        /// <returns>返回是否存在</returns>
        public bool Exists(Predicate<HttpParameter> match)
        {
            return FindIndex(match) != -1;
        }

        /// <summary>移除指定键名的项</summary>
        /// <param name="name">参数名称</param>
        /// <returns>返回是否已移除，true=已经移除，false=去出失败，未曾存在</returns>
        public bool Remove(string name)
        {
            // The lookup ignores case, so Remove("TOKEN") removes an item named "token".
            int index = MappingIndex(name);
            if (index != -1)
            {
                RemoveAt(index);
                return true;
            }

            return false;
        }

        #endregion

        #region 公共

        /// <summary>索引器[名称字符串] 杰森项实例</summary>
        /// <param name="name">json键名</param>
        /// <returns>返回json值</returns>
        public string? this[string name]
        {
            get
            {
                // Returns null both for a missing name and for a stored null Value; use Exists to
                // tell the two apart.
                int index = MappingIndex(name);
                if (index != -1)
                {
                    return base[index].Value;
                }

                return default(string);
            }

            set
            {
                // An existing name has its Value replaced in place, keeping the item's position. A
                // new name is appended at the end: ["a"]="1" on an empty collection adds a at
                // position 0.
                int index = MappingIndex(name);
                if (index != -1)
                {
                    base[index].Value = value;
                }
                else
                {
                    base.Add(new HttpParameter(name, value));
                }
            }
        }

        /// <summary>获取参数项下标</summary>
        /// <param name="name">json键名</param>
        /// <returns>返回下标，-1未曾存在</returns>
        public int MappingIndex(string name)
        {
            if (name.IsEmpty()) Throw.ArguNull(nameof(name));

            // The lower-cased name is the lookup key, matching how InsertItem and CalcIndex store
            // it.
            if (hashIndex.ContainsKey(name.ToLower()))
            {
                return hashIndex[name.ToLower()];
            }

            return -1;
        }

        /// <summary>是否存在参数</summary>
        /// <param name="name">json键名</param>
        /// <returns>返回是否存在，true=已经存在</returns>
        public bool Exists(string name)
        {
            return MappingIndex(name) != -1;
        }

        #endregion
    }
}
