/*
 * Gathers the sources used to resolve macros: table readers for row-based data and value readers
 * for single named values. GetTable finds a table reader by its TableID, and Clone copies both
 * lists so either copy can gain or lose readers without touching the other.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Push.Utils
{
    /// <summary>宏数据</summary>
    public class MacroData
    {
        /// <summary>构造函数</summary>
        public MacroData()
        {
            Tables = new List<IMacroTableReader>();
            Values = new List<IMacroValueReader>();
        }

        /// <summary>表名读取器集合</summary>
        public List<IMacroTableReader> Tables { get; private set; }

        /// <summary>值读取器集合</summary>
        public List<IMacroValueReader> Values { get; private set; }

        /// <summary>匹配表名读取器</summary>
        /// <param name="tableId">表名</param>
        /// <returns>返回匹配项</returns>
        public IMacroTableReader? GetTable(string tableId)
        {
            // Returns the first table reader whose TableID matches by IsEqual, or whatever
            // FindItem returns when none matches.
            return Tables.FindItem(t => t.TableID.IsEqual(tableId));
        }

        /// <summary>克隆宏数据</summary>
        /// <returns>返回宏数据</returns>
        public MacroData Clone()
        {
            // The copy is shallow: the lists are new, but they hold the same reader instances.
            var data = new MacroData();

            data.Tables.AddRange(Tables);
            data.Values.AddRange(Values);

            return data;
        }
    }
}
