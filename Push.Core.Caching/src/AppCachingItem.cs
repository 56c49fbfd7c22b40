using System;

namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存登记对象
    /// </summary>
    public class AppCachingItem
    {
        /// <summary>
        /// 创建对象
        /// </summary>
        public AppCachingItem(ICaching caching)
        {
            this.Caching = caching;
            // Format "N" gives 32 hex digits with no hyphens, used as the key in AppCaching's
            // index.
            UniqueID = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string UniqueID { get; private set; }

        /// <summary>
        /// 缓存对象
        /// </summary>
        public ICaching Caching { get; private set; }
    }
}
