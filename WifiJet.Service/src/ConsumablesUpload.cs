/*
 * Collects one consumables report: start and end times as raw longs, start and end remaining
 * amounts for solvent and ink, and two lists of ConsumablesItem entries. The fields are
 * independent of each other, and nothing here checks that the end time follows the start or that
 * the lists match the totals.
 */
using System.Collections.Generic;

namespace WifiJet.Service
{
    public class ConsumablesUpload
    {
        /// <summary>
        /// Times here are longs, unlike the DateTime in ConsumablesItem, so the report and its
        /// entries use different time types.
        /// </summary>
        private long inkSupplyStartTime;
        private long downTime;
        private int startSolventRemaining;
        private int downSolventRemaining;
        private int startInkRemaining;
        private int downInkRemaining;
        /// <summary>
        /// Both lists start as null and the class never creates them, so assign a list before
        /// adding items.
        /// </summary>
        private List<ConsumablesItem> solventItems;
        private List<ConsumablesItem> inkItems;

        /// <summary>
        /// 供墨开始时间
        /// </summary>
        public long InkSupplyStartTime { get => inkSupplyStartTime; set => inkSupplyStartTime = value; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public long DownTime { get => downTime; set => downTime = value; }
        /// <summary>
        /// 开始溶剂剩余
        /// </summary>
        public int StartSolventRemaining { get => startSolventRemaining; set => startSolventRemaining = value; }
        /// <summary>
        /// 结束溶剂剩余
        /// </summary>
        public int DownSolventRemaining { get => downSolventRemaining; set => downSolventRemaining = value; }
        /// <summary>
        /// 开始墨水剩余
        /// </summary>
        public int StartInkRemaining { get => startInkRemaining; set => startInkRemaining = value; }
        /// <summary>
        /// 结束墨水剩余
        /// </summary>
        public int DownInkRemaining { get => downInkRemaining; set => downInkRemaining = value; }
        /// <summary>
        /// 溶剂使用
        /// </summary>
        public List<ConsumablesItem> SolventItems { get => solventItems; set => solventItems = value; }
        /// <summary>
        /// 墨水使用
        /// </summary>
        public List<ConsumablesItem> InkItems { get => inkItems; set => inkItems = value; }
    }
}
