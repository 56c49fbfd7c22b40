namespace Push.Utils
{
    /// <summary>除零处理方式</summary>
    public enum DevideByZeroMode
    {
        /// <summary>
        /// The only mode defined; division by zero raises an error.
        /// </summary>
        ThrowError
    }
}
