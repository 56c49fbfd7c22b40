using System;

namespace Push.Core.Caching
{
    /// <summary>
    /// 自定义的缓存机制 
    /// 原理：按设定的检测间隔检查最新的版本是否发生了变化
    /// 另外：超时后无条件的刷新缓存数据
    /// </summary>
    public interface ICustCaching : ICaching
    {
        /// <summary>
        /// 缓存设定
        /// </summary>
        CustCachingSettings Settings { get; }

        /// <summary>
        /// 缓存中获取指定类型的缓存，如果不存在，则自动创建
        /// </summary>
        /// <typeparam name="TData">缓存数据类型</typeparam>
        /// <param name="cacheKey">缓存标识</param>
        /// <param name="funcData">数据构建方法</param>
        /// <returns></returns>
        TData GetOrCreate<TData>(string cacheKey, Func<TData> funcData);
    }
}
