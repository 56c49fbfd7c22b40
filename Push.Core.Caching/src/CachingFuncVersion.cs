/*
 * Version source that always reports versioning as on and derives the version string from a
 * caller-supplied function of the cached data's type.
 */
using System;

namespace Push.Core.Caching
{
    /// <summary>
    /// 自定义函数计算版本号
    /// </summary>
    public class CachingFuncVersion : ICachingVersion
    {
        /// <summary>
        /// 构建对象
        /// </summary>
        public CachingFuncVersion(Func<Type, string> funcVersion)
        {
            FuncVersion = funcVersion;
        }

        /// <summary>
        /// 是否使用版本
        /// </summary>
        public bool IsUsed => true;

        /// <summary>
        /// 计算缓存版本的方法
        /// </summary>
        public Func<Type, string> FuncVersion { get; private set; }

        /// <summary>
        /// 计算版本信息
        /// </summary>

        public string CalcVersion<TData>()
        {
            if (FuncVersion != null)
            {
                return FuncVersion(typeof(TData));
            }
            // With no function the version is always empty, so in CustCaching the stored and
            // current versions compare equal and no version-triggered reload occurs.
            return string.Empty;
        }

    }
}
