namespace Push.Data.Query
{
    /// <summary>
    /// 二元比较
    /// </summary>
    public enum BinaryCompare
    {
        /// <summary>
        /// Comparison operators that ISqlKeysFormatter renders as SQL text.
        /// </summary>
        Equal,
        NotEqual,
        Greater,
        GreaterEqual,
        Less,
        LessEqual
    }
}
