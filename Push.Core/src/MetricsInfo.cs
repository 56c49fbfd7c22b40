using System;

namespace Push.Core
{
    /// <summary>
    /// 性能计算信息
    /// </summary>
    public class MetricsInfo
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 对象
        /// </summary>
        public string Obj { get; set; }

        /// <summary>
        /// 要计算累加的KEY
        /// </summary>
        public string Key { get; set; }
    }
}
