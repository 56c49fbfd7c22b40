namespace Push.Utils
{
    /// <summary>宏值读取器接口</summary>
    public interface IMacroValueReader
    {
        /// <summary>分类（宏项的前缀名，空为无前缀）</summary>
        string? Category { get; }

        /// <summary>
        /// Check this before calling Parse. Parse may still return null.
        /// </summary>
        bool CanParse(MacroItem macro);

        object? Parse(MacroItem macro);
    }
}
