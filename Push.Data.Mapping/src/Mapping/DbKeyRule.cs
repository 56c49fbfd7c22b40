namespace Push.Data.Mapping
{
    /// <summary>
    /// 键规则（低优先级的自带的键设定规则）
    /// </summary>
    public enum DbKeyRule
    {
        /// <summary>
        /// 客户端自主设定
        /// </summary>
        Customer = 0,

        /// <summary>
        /// 自动增长
        /// </summary>
        Identity = 1,

        /// <summary>
        /// 自动增长，并返回给客户端
        /// </summary>
        IdentityRead = 2,
        Default = Customer
    }
}
