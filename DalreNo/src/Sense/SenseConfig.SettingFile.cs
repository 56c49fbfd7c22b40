/*
 * Holds the reader settings that SenseRfidClient.Connect passes into ReaderParam, read from
 * sense.config into one static instance created on first use.
 */
using FenbeviaConfig;

namespace DalreNo.Sense
{
    [NorrarelSetting("sense.config")]
    public sealed class SenseConfig : NorrarelSettingBase
    {
        public static new SenseConfig Default { get; } = LoadConfig(); //单例

        //字段声明
        public bool IsPower { get; set; }
        public int ReaderPower { get; set; }
        public int ClearTime { get; set; }
        public int ReadTimeMax { get; set; }
        public int ReadMode { get; set; }
        public int ReadCount { get; set; }
        public bool IsLog { get; set; }
    }
}
