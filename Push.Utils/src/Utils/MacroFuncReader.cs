/*
 * Resolves macros through two caller-supplied delegates: one decides whether a macro name is known
 * and the other returns its value. CanParse guards against missing delegates and empty names
 * before calling the first delegate.
 */
using System;

namespace Push.Utils
{
    /// <summary>委托的键值对读取器</summary>
    public class MacroFuncReader : IMacroValueReader
    {
        /// <summary>构造函数</summary>
        /// <param name="hasKeyFunc">是否存在键</param>
        /// <param name="getValFunc">获取键对应的值</param>
        public MacroFuncReader(Func<MacroItem, bool> hasKeyFunc, Func<MacroItem, object?> getValFunc)
            : this(null, hasKeyFunc, getValFunc)
        {
        }

        /// <summary>构造函数</summary>
        /// <param name="category">分类</param>
        /// <param name="hasKeyFunc">是否存在键</param>
        /// <param name="getValFunc">获取键对应的值</param>
        public MacroFuncReader(string? category, Func<MacroItem, bool> hasKeyFunc, Func<MacroItem, object?> getValFunc)
        {
            Category = category;
            HasKeyFunc = hasKeyFunc;
            GetValFunc = getValFunc;
        }

        /// <summary>分类</summary>
        public string? Category { get; private set; }

        /// <summary>是否存在键</summary>
        public Func<MacroItem, bool> HasKeyFunc { get; private set; }

        /// <summary>获取键对应的值</summary>
        public Func<MacroItem, object?> GetValFunc { get; private set; }

        /// <summary>是否可解析</summary>
        /// <param name="macro">宏项</param>
        /// <returns>返回可解析？</returns>
        public bool CanParse(MacroItem macro)
        {
            // Both delegates must be present and the name non-empty before HasKeyFunc runs, so a
            // missing GetValFunc makes CanParse false rather than letting Parse fail later.
            return HasKeyFunc is not null
                && GetValFunc is not null && macro.Name.IsNotEmpty()
                && HasKeyFunc(macro);
        }

        /// <summary>解析宏项</summary>
        /// <param name="macro">宏项</param>
        /// <returns>返回值</returns>
        public object? Parse(MacroItem macro)
        {
            // Calls GetValFunc with no checks, so it relies on CanParse having returned true.
            return GetValFunc(macro);
        }
    }
}
