namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存计校验版本
    /// </summary>
    public interface ICachingVersion
    {
        /// <summary>
        /// 是否使用版本
        /// </summary>
        bool IsUsed { get; }

        /// <summary>
        /// 计算版本信息
        /// </summary>
        string CalcVersion<TData>();
    }
}
