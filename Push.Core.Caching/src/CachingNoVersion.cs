namespace Push.Core.Caching
{
    /// <summary>
    /// 不使用版本号功能
    /// </summary>
    public class CachingNoVersion : ICachingVersion
    {
        /// <summary>
        /// 是否使用版本
        /// </summary>
        public bool IsUsed => false;

        /// <summary>
        /// 计算版本信息
        /// </summary>

        public string CalcVersion<TData>() => string.Empty;
    }
}
