/*
 * Projects, visits and groups the rows of a DataTable through its Rows collection. None of the
 * methods checks the table for null, so a null table fails on the first access to Rows.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Push
{
    /// <summary>
    /// 数据表扩展方法
    /// </summary> 
    public static class DataTableExternsions
    {
        /// <summary>
        /// 把数据表中每行转换为其它对象
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public static TResult[] Exec<TResult>(this DataTable dataTable, Func<DataRow, TResult> func)
        {
            // The result always has one slot per row; with a null func it is returned full of
            // default values.
            TResult[] results = new TResult[dataTable.Rows.Count];
            if (func != null)
            {
                for (Int32 i = 0; i < dataTable.Rows.Count; i++)
                {
                    results[i] = func(dataTable.Rows[i]);
                }
            }
            return results;
        }

        /// <summary>
        /// 枚举数据表中每行数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="action"></param>
        public static void ForEach(this DataTable dataTable, Action<DataRow> action)
        {
            // A null action skips the loop entirely.
            if (action != null)
            {
                for (Int32 i = 0; i < dataTable.Rows.Count; i++)
                {
                    action(dataTable.Rows[i]);
                }
            }
        }

        /// <summary>
        /// 将数据表转换为Map对象，同一键值集合
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="calcKey"></param>
        /// <returns></returns>
        public static Dictionary<TKey, List<DataRow>> AsMapList<TKey>(this DataTable dataTable, Func<DataRow, TKey> calcKey)
        {
            Dictionary<TKey, List<DataRow>> map = new Dictionary<TKey, List<DataRow>>();
            foreach (DataRow row in dataTable.Rows)
            {
                // calcKey is called once per row and must be non-null; rows with equal keys land
                // in one list in table order, so keys [1, 2, 1] give 1 -> [row0, row2] and 2 ->
                // [row1].
                TKey key = calcKey(row);
                if (!map.ContainsKey(key))
                {
                    map.Add(key, new List<DataRow>());
                }
                map[key].Add(row);
            }
            return map;
        }
    }
}
