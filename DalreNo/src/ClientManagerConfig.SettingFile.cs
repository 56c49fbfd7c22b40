/*
 * Holds the client manager's brand and brand-in-use settings, read from client_manager.config into
 * one static instance.
 */
using FenbeviaConfig;

namespace DalreNo
{
    [NorrarelSetting("client_manager.config")]
    public sealed class ClientManagerConfig : NorrarelSettingBase
    {
        public static new ClientManagerConfig Default { get; } = LoadConfig(); //单例

        //字段声明
        /// <summary>品牌</summary>
        public string Brand { get; set; }
        /// <summary>使用品牌</summary>
        public string UseBrand { get; set; }
    }
}
