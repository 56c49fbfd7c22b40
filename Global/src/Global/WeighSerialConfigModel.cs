using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Global
{
    /// <summary>
    /// Defaults apply when a field is absent from the parsed settings.
    /// </summary>
    public class WeighSerialConfigModel
    {
        /// <summary>
        /// 是否开启静态方差重量获取
        /// </summary>
        public bool On { get; set; }
        /// <summary>
        /// 串口名称
        /// </summary>
        public string PortName { get; set; }
        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate { get; set; }
        /// <summary>
        /// 最小阈值
        /// </summary>
        public decimal MinValue { get; set; }
        /// <summary>
        /// 静态 方差
        /// </summary>
        public decimal VarianceThreshold { get; set; } = 0.5m;
        /// <summary>
        /// 取几个最近有效数据
        /// </summary>
        public int VarianceRange { get; set; } = 5;
        /// <summary>
        /// 获取重量时等待时间
        /// </summary>
        public int WaitTime { get; set; } = 500;
        /// <summary>
        /// 获取次数
        /// </summary>
        public int SampleCount { get; set; } = 10;
    }
}
