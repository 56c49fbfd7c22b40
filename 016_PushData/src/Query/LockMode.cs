namespace Push.Data.Query
{
    /// <summary>
    /// 锁定类型
    /// </summary>
    public enum LockMode
    {
        /// <summary>
        /// Row locking requested for a query.
        /// </summary>
        None,
        Share,
        Update
    }
}
