namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存管理
    /// </summary>
    public interface ICaching
    {
        /// <summary>
        /// 获取缓存描述
        /// </summary>
        string GetDisp();

        /// <summary>
        /// 移除指定的缓存数据
        /// </summary>
        /// <param name="cacheKey"></param>
        void Remove(string cacheKey);

        /// <summary>
        /// 移除全部的缓存数据
        /// </summary>
        void RemoveAll();
    }
}
