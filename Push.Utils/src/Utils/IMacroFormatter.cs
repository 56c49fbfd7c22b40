namespace Push.Utils
{
    /// <summary>宏格式化接口</summary>
    public interface IMacroFormatter
    {
        /// <summary>
        /// Both the value and the format may be null.
        /// </summary>
        string Format(object? value, string? format);
    }
}
