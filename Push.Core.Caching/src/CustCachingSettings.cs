namespace Push.Core.Caching
{
    /// <summary>
    /// 缓存设定
    /// </summary>
    public class CustCachingSettings
    {
        /// <summary>
        /// 构建设定
        /// </summary>
        public CustCachingSettings()
        {
            // Defaults: version check every 5 seconds, forced refresh after 18000 seconds, which
            // is 5 hours.
            Checking = 5;
            Timeout = 18000;
            Mode = CustCachingMode.Normal;
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string UniqueID { get; set; }

        /// <summary>
        /// 异步检测间隔（单位：秒）
        /// </summary>
        public int Checking { get; set; }

        /// <summary>
        /// 缓存超时值（单位：秒）- 强制更新
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// 缓存模式
        /// </summary>
        public CustCachingMode Mode { get; set; }

        /// <summary>
        /// 版本计算
        /// </summary>
        public ICachingVersion IVersion { get; set; }

        /// <summary>
        /// 管理描述
        /// </summary>
        public string Description { get; set; }
    }
}
