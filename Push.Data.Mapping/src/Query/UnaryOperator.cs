namespace Push.Data.Query
{
    /// <summary>
    /// 一元操作符
    /// </summary>
    public enum UnaryOperator
    {
        /// <summary>
        /// Sign operators that ISqlKeysFormatter renders as SQL text.
        /// </summary>
        Plus,
        Minus,
    }
}
