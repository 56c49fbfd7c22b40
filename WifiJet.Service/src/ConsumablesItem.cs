/*
 * A plain mutable record of one consumable reading: an index, two remaining amounts and a
 * DateTime, with no validation or JSON attributes, so serializers use the property names as
 * written.
 */
using System;

namespace WifiJet.Service
{
    public class ConsumablesItem
    {
        private int before;
        private int after;
        private int index;
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        private DateTime timeMap;

        /// <summary>
        /// 之前剩余
        /// </summary>
        public int Before { get => before; set => before = value; }
        /// <summary>
        /// 之后剩余
        /// </summary>
        public int After { get => after; set => after = value; }
        /// <summary>
        /// 索引号
        /// </summary>
        public int Index { get => index; set => index = value; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime TimeMap { get => timeMap; set => timeMap = value; }
    }
}
