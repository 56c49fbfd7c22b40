/*
 * Holds service settings as string properties marked NorrarelSetting, reached through one shared,
 * lazily created instance.
 */
using common;

namespace WifiJet.Service
{
    /// <summary>
    /// 服务配置
    /// </summary>
    public class YtCodeServiceConfig
    {
        private static YtCodeServiceConfig _default;
        /// <summary>
        /// Creates the instance on first access, then returns that same instance afterwards.
        /// </summary>
        internal static YtCodeServiceConfig Default => _default ?? (_default = new YtCodeServiceConfig());

        [NorrarelSetting]
        public string TaskInterval { get; set; }
        [NorrarelSetting]
        public string CloseUpValue { get; set; }
    }
}
