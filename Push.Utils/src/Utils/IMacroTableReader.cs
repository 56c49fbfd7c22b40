namespace Push.Utils
{
    /// <summary>宏表读取器接口</summary>
    public interface IMacroTableReader
    {
        string TableID { get; }

        bool CanParse(string field);

        int GetCount();

        /// <summary>
        /// The result is nullable, so callers must handle a missing row reader.
        /// </summary>
        IMacroValueReader? GetReader(int rowIndex);

        /// <summary>
        /// The aggregates are nullable.
        /// </summary>
        object? Max(string field);

        object? Min(string field);

        object? Sum(string field);

        object? Avg(string field);
    }
}
