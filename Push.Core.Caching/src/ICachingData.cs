namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存项目
    /// </summary>
    public interface ICachingData
    {
        /// <summary>
        /// 获取标识
        /// </summary>
        string GetKey();
    }
}
