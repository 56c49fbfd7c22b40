using System;

namespace WifiJet.Service
{
    /// <summary>
    /// 卡带更换记录
    /// </summary>
    public class ConsumablesItem
    {
        /// <summary>
        /// 更换前
        /// </summary>
        public int Before { get; set; }
        /// <summary>
        /// 更换后
        /// </summary>
        public int After { get; set; }
        /// <summary>
        /// 类型 0 清洗液 1 墨水
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 更换时间
        /// </summary>
        public DateTime TimeMap { get; set; }
    }
}
