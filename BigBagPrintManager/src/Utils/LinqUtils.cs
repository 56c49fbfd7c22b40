/*
 * Adds a LINQ extension that removes items whose key repeats, keeping the first item seen for each
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BigBagPrintManager.Utils
{
    public static class LinqUtils
    {
        /// <summary>
        /// 去掉list重复
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) =>
         source.GroupBy(keySelector).Select(g => g.First());

    }
}
