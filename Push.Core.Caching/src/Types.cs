using System;
using System.Collections.Concurrent;

namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存模式
    /// </summary>
    public enum CustCachingMode
    {
        /// <summary>
        /// 普通模式
        /// 进程：当前
        /// 版本：同步（消耗Redis性能 不少）
        /// </summary>
        Normal = 10,

        /// <summary>
        /// 节约模式
        /// 进程：当前
        /// 版本：异步（消耗Redis性能 适中）
        /// </summary>
        Economy = 20,

        /// <summary>
        /// 内存模式
        /// 进程：当前
        /// 版本：无（是否启用异步无关紧要）
        /// </summary>
        Memory = 30,

        /// <summary>
        /// 空间模式（在Web项目中HttpContext.Session中保存一份数据，共所有页面访问）
        /// 进程：访问用户
        /// 版本：异步（消耗Redis性能 不少）
        /// </summary>
        Speed = 90
    }

    /// <summary>
    /// 缓存使用的Redis跟踪
    /// </summary>
    public interface IRedisCachingProvider
    {
        /// <summary>
        /// 是否记录缓存数据库访问情况
        /// </summary>
        bool IsTraceEnabled { get; }

        /// <summary>
        /// 跟踪执行
        /// </summary>
        void Trace(string redisKey, string op, TimeSpan elapsed);

        /// <summary>
        /// 数据序列化
        /// </summary>
        string Serialize<T>(T data);

        /// <summary>
        /// 数据反序列化
        /// </summary>
        T Deserialize<T>(string str);
    }
}
