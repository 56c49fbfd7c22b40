/*
 * Implements IVDataProvider without doing anything. GetSettings returns Timeout and Checking of
 * -1, CalcVersion returns an empty string and Reload ignores its argument. Default is a shared
 * instance.
 */
namespace Push.Core
{
    public class NothingVDataProvider : IVDataProvider
    {
        public static NothingVDataProvider Default = new NothingVDataProvider();

        /// <summary>
        /// 获取缓存配置
        /// </summary>
        /// <returns></returns>
        public VDataSettings GetSettings()
        {
            VDataSettings settings = new VDataSettings();
            settings.Timeout = -1;
            settings.Checking = -1;
            return settings;
        }

        /// <summary>
        /// 计算版本号
        /// </summary>
        /// <returns></returns>
        public string CalcVersion() => string.Empty;

        public void Reload(VData vData)
        {
        }
    }
}
