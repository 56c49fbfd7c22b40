namespace WifiJet.Service
{
    /// <summary>
    /// Request form for one device's consumables report. Levels and change amounts are strings
    /// rather than numbers, so a value may be empty or non-numeric and must be parsed before use.
    /// The change arrays may be null or empty when nothing was replaced. CompMac, SerialNo, Brand,
    /// Ip and ModelNo identify the reporting device.
    /// </summary>
    public class ConsumablesReq
    {
        #region 属性

        /// <summary>
        /// 开机时间
        /// </summary>
        public long PowerOnTime { get; set; }

        /// <summary>
        /// 关机时间
        /// </summary>
        public long PowerOffTime { get; set; }
        /// <summary>
        /// 开机清洗液
        /// </summary>
        public string PowerOnSolutionLeft { get; set; }

        /// <summary>
        /// 关机清洗液
        /// </summary>
        public string PowerOffSolutionLeft { get; set; }

        /// <summary>
        /// 开机墨水
        /// </summary>
        public string PowerOnInkLeft { get; set; }
        /// <summary>
        /// 关机墨水
        /// </summary>
        public string PowerOffInkLeft { get; set; }
        /// <summary>
        /// 清洗液更换
        /// </summary>
        public ChangeItem[] ChangeSolution { get; set; }
        /// <summary>
        /// 墨水更换记录
        /// </summary>
        public ChangeItem[] ChangeInk { get; set; }

        /// <summary>
        /// MAC地址
        /// </summary>
        public string CompMac { get; set; }

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 绑定IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 机型
        /// </summary>
        public string ModelNo { get; set; }

        #endregion
    }
}
