/*
 * Extension helpers over non-generic and generic collections that test emptiness, iterate, search,
 * project, concatenate and build dictionaries. Every helper except Exec treats a null source as
 * empty instead of throwing. The searching and building methods walk the source once with foreach,
 * so their results follow the collection's own enumeration order. No state is shared between
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Push
{
    public static class ArrayExternsions
    {
        /// <summary>
        /// 判断集合是否为空
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Boolean IsEmpty(this ICollection list)
        {
            // A null list counts as empty, so callers need no separate null check; IsNotEmpty
            // below is its exact negation.
            return list == null || list.Count <= 0;
        }

        /// <summary>
        /// 判断集合是否为不空
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Boolean IsNotEmpty(this ICollection list)
        {
            return list != null && list.Count > 0;
        }

        /// <summary>
        /// 循环，对集合里的每个对象作相同的操作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array">要操作的集合</param>
        /// <param name="action">要执行的操作</param>
        public static void ForEach<T>(this ICollection<T> array, Action<T> action)
        {
            // A null collection does nothing; a null action still enumerates the items but does
            // nothing with them.
            if (array != null)
            {
                foreach (T t in array)
                {
                    action?.Invoke(t);
                }
            }
        }

        /// <summary>
        /// 查找满足条件的第一个对象的序列号，找不到返回 -1
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array">要查找的集合</param>
        /// <param name="predicate">查找条件</param>
        /// <returns>要查找的对象位置，从0开始</returns>
        public static Int32 FindIndex<T>(this ICollection<T> array, Predicate<T> predicate)
        {
            if (array != null && predicate != null)
            {
                // The index counts items in enumeration order, so for {5, 8, 9} with x => x > 6
                // the result is 1; for unordered collections it is only a position in that
                // enumeration.
                Int32 index = 0;
                foreach (T t in array)
                {
                    if (predicate(t))
                    {
                        return index;
                    }
                    ++index;
                }
            }
            // Reached for a null collection, a null predicate and no match alike, so -1 does not
            // tell these cases apart.
            return -1;
        }

        /// <summary>
        /// 查找第一个满足条件的对象，找不到返回 null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array">要查找的集合</param>
        /// <param name="predicate">查找条件</param>
        /// <returns></returns>
        public static T FindItem<T>(this ICollection<T> array, Predicate<T> predicate)
        {
            if (array != null && predicate != null)
            {
                foreach (T t in array)
                {
                    if (predicate(t)) return t;
                }
            }
            // For value types default(T) is a real value such as 0, so a miss cannot be told from
            // a matching default item.
            return default(T);
        }

        /// <summary>
        /// 查找满足条件的对象列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array">要查找的集合</param>
        /// <param name="predicate">查找条件</param>
        /// <returns></returns>
        public static List<T> FindList<T>(this ICollection<T> array, Predicate<T> predicate)
        {
            // The list is created before any checks, so the caller always gets a non-null,
            // possibly empty, list.
            List<T> list = new List<T>();
            if (array != null && predicate != null)
            {
                foreach (T t in array)
                {
                    if (predicate(t)) list.Add(t);
                }
            }
            return list;
        }

        /// <summary>
        /// 将集合中的每个对象转换为目标对象，并把转换后的多个目标对象放在一个数组中返回
        /// </summary>
        /// <typeparam name="T">原始对象的类型</typeparam>
        /// <typeparam name="TResult">目标对象的类型</typeparam>
        /// <param name="array">原始对象集合</param>
        /// <param name="func">转换方法</param>
        /// <returns>转换后的对象数组</returns>
        public static TResult[] Exec<T, TResult>(this ICollection<T> array, Func<T, TResult> func)
        {
            if (array != null)
            {
                Int32 i = 0;
                // The array is sized from Count before enumerating, and slot i holds the
                // projection of the i-th enumerated item.
                TResult[] results = new TResult[array.Count];
                foreach (T t in array)
                {
                    // With a null func every slot gets default(TResult) instead of throwing.
                    results[i++] = func != null ? func(t) : default(TResult);
                }
                return results;
            }
            // Unlike the other helpers here, a null source yields null, not an empty array.
            return null;
        }

        /// <summary>
        /// 把两个集合拼接为一个集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <returns></returns>
        public static T[] Concat<T>(this ICollection<T> array1, ICollection<T> array2)
        {
            // Items of array1 come first, then those of array2, with duplicates kept; either may
            // be null, and both null give an empty array.
            List<T> list = new List<T>();
            if (array1 != null)
            {
                foreach (T t in array1)
                {
                    list.Add(t);
                }
            }
            if (array2 != null)
            {
                foreach (T t in array2)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 将集合转换为Map对象
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="calcKey"></param>
        /// <returns></returns>
        public static Dictionary<TKey, T> AsMap<TKey, T>(this ICollection<T> array, Func<T, TKey> calcKey)
        {
            Dictionary<TKey, T> map = new Dictionary<TKey, T>();
            if (array != null)
            {
                foreach (T t in array)
                {
                    TKey key = calcKey(t);
                    // Dictionary.Add throws on a repeated key, so two items with the same computed
                    // key abort the whole conversion; a null key also throws.
                    map.Add(key, t);
                }
            }
            return map;
        }

        /// <summary>
        /// 将集合转换为Map对象，同一键值集合
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="calcKey"></param>
        /// <returns></returns>
        public static Dictionary<TKey, List<T>> AsMapList<TKey, T>(this ICollection<T> array, Func<T, TKey> calcKey)
        {
            Dictionary<TKey, List<T>> map = new Dictionary<TKey, List<T>>();
            if (array != null)
            {
                foreach (T t in array)
                {
                    TKey key = calcKey(t);
                    // The first occurrence of a key creates its list and later items append to it,
                    // so items keyed [a, b, a] give a -> [item1, item3] and b -> [item2], each
                    // list in source order.
                    if (!map.ContainsKey(key))
                    {
                        map.Add(key, new List<T>());
                    }
                    map[key].Add(t);
                }
            }
            return map;
        }
    }
}
