/*
 * Holds weighing serial-port settings as attribute-marked properties and exposes one shared
 * instance that is created on first use.
 */
namespace SerialPortHelper
{
    public class WeightConfig
    {
        public const string Key = nameof(WeightConfig);
        private static WeightConfig _default;

        /// <summary>
        /// Created on first read and reused afterwards; its properties stay 0 or null until they
        /// are assigned.
        /// </summary>
        internal static WeightConfig Default => _default ?? (_default = new WeightConfig());

        [common.NorrarelSetting]
        public int Parity { get; set; }//奇偶校验
        [common.NorrarelSetting]
        public int DataBits { get; set; }//数据位
        [common.NorrarelSetting]
        public int StopBits { get; set; }//停止位
        [common.NorrarelSetting]
        public string WeightRegex { get; set; }//称重数据解析规则
        [common.NorrarelSetting]
        public string SkipFirst { get; set; }//跳过开头字符
        [common.NorrarelSetting]
        public string ReverseWeight { get; set; }//重量反算法
    }
}
