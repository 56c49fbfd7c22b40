/*
 * Resolves macros from a dictionary by ignoring case in the key. At construction it copies the
 * entries into an upper-cased map, and CanParse and Parse look only at that map. Later changes to
 * Dictionary therefore have no effect on lookups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Push.Utils
{
    /// <summary>字典键值对读取器</summary>
    public class MacroDictionaryReader : IMacroValueReader
    {
        /// <summary>
        /// An upper-cased snapshot of Dictionary taken in the constructor, used for every lookup.
        /// </summary>
        private readonly Dictionary<string, object?> hashUppers;

        /// <summary>构造函数</summary>
        /// <param name="dictionary">大写字典集合</param>
        public MacroDictionaryReader(Dictionary<string, object?> dictionary)
            : this(null, dictionary)
        {
        }

        /// <summary>构造函数</summary>
        /// <param name="category">分类</param>
        /// <param name="dictionary">大写字典集合</param>
        public MacroDictionaryReader(string? category, Dictionary<string, object?> dictionary)
        {
            Category = category;
            Dictionary = dictionary;

            hashUppers = new Dictionary<string, object?>();
            if (Dictionary is not null)
            {
                Dictionary.ForEach(kv =>
                {
                    var key = ToUpper(kv.Key);
                    // Keys that become equal after upper-casing keep the value of whichever one is
                    // met first, and the rest are dropped.
                    if (!hashUppers.ContainsKey(key)) hashUppers.Add(key, kv.Value);
                });
            }
        }

        /// <summary>字典键值对</summary>
        public Dictionary<string, object?> Dictionary { get; private set; }

        /// <summary>分类</summary>
        public string? Category { get; private set; }

        /// <summary>是否可解析</summary>
        /// <param name="macro">宏项</param>
        /// <returns>返回可解析？</returns>
        public bool CanParse(MacroItem macro)
        {
            string key = ToUpper(macro.Name);

            return hashUppers.ContainsKey(key);
        }

        /// <summary>解析宏项</summary>
        /// <param name="macro">宏项</param>
        /// <returns>返回值</returns>
        public object? Parse(MacroItem macro)
        {
            string key = ToUpper(macro.Name);

            // Call only after CanParse is true; a missing key makes the indexer throw
            // KeyNotFoundException.
            return hashUppers[key];
        }

        /// <summary>获取转大写的键</summary>
        /// <param name="key">键名</param>
        /// <returns>返回大写的键</returns>
        protected string ToUpper(string key)
        {
            // string.Format turns a null key into "", so a macro with a null Name looks up the ""
            // key.
            return string.Format("{0}", key).ToUpper();
        }
    }
}
