using System.Collections.Generic;

namespace WifiJet.Service
{
    /// <summary>
    /// Power-on and power-off readings for one session, plus cartridge changes. Times are long
    /// values while ConsumablesItem.TimeMap is a DateTime, so any mapping between the two must
    /// convert the time form. Levels here are int.
    /// </summary>
    public class ConsumablesUpload
    {
        /// <summary>
        /// 墨盒常亮时间,  开机时间
        /// </summary>
        public long InkSupplyStartTime { get; set; }
        /// <summary>
        /// 关机时间
        /// </summary>
        public long DownTime { get; set; }
        /// <summary>
        /// 开机清洗液
        /// </summary>
        public int StartSolventRemaining { get; set; }
        /// <summary>
        /// 关机清洗液
        /// </summary>
        public int DownSolventRemaining { get; set; }
        /// <summary>
        /// 开机墨水
        /// </summary>
        public int StartInkRemaining { get; set; }
        /// <summary>
        /// 关机墨水
        /// </summary>
        public int DownInkRemaining { get; set; }
        /// <summary>
        /// 清洗液更换记录
        /// </summary>
        public List<ConsumablesItem> SolventItems { get; set; }
        /// <summary>
        /// 墨盒更换记录
        /// </summary>
        public List<ConsumablesItem> InkItems { get; set; }
    }
}
