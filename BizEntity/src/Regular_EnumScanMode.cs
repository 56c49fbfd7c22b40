using System.Xml.Serialization;

namespace BizEntity
{
    /// <summary>
    /// 表示当前采集机的模式信息，可以多个同时存在，如果传空表示切换为默认，对应表blackwhite定时器更新
    /// </summary>
    public enum ModeType
    {
        /// <summary>
        /// 针扫快递单号输出
        /// </summary>
        FastHandOutputType = 1,
        /// <summary>
        /// 动态称模式
        /// </summary>
        DWSOutputType = 2,
        /// <summary>
        /// 扫描枪快递单号输出
        /// </summary>
        CrazeScanOutputType = 3,
        /// <summary>
        /// 手工输入单号
        /// </summary>
        ManualScanOutputType = 4,
        /// <summary>
        /// 动态称（条码枪联动模式）
        /// </summary>
        [XmlEnum("DWSOnlyCode")]
        DWSOnlyCode = 2,
        /// <summary>
        /// 动态称(扫描研称联动)
        /// </summary>
        [XmlEnum("DWSCodeAndWeight")]
        DWSCodeAndWeight = 2,
        /// <summary>
        /// 动态称（扫描研称量方）
        /// </summary>
        [XmlEnum("DWSCodeAndWeightVol")]
        DWSCodeAndWeightVol = 2,
        /// <summary>
        /// 推分机
        /// </summary>
        TunnelMechineType = 5,
        /// <summary>
        /// 动态称六面扫模式
        /// </summary>
        SixScan = 6,
        // Modes the screens read from the config that the list above lacks; chosen values (README).
        /// <summary>
        /// 疯狂模式 (high-throughput sorting), under each screen's spelling
        /// </summary>
        Crazy = 7,
        Crazy_Sort = Crazy,
        HIGH_PERFORMANCE = Crazy,
        ModeType_Super = Crazy,
        疯狂模式 = Crazy,
        Total = 8,
        Server = 9,
        Compare = 10,
        BatchCodeMode = 11,
        NoCheckMode = 12,
        风暴卡 = 13,
        brCarScan = 14,
        其它模式 = 15,
        离线模式 = 16,
        Model2 = 17,
        Model3 = 18
    }
    /// <summary>
    /// 附加模式命令码
    /// </summary>
    public enum ModeAddType
    {
        /// <summary>
        /// No extra sorter attached.
        /// </summary>
        None = 0,
        /// <summary>
        /// Cross-belt sorter.
        /// </summary>
        Cross = 1,  //交叉带
        /// <summary>
        /// Swing-wheel sorter.
        /// </summary>
        Swing = 2,  //摆轮机
        /// <summary>
        /// Balance-wheel sorter.
        /// </summary>
        BalanceWheelSorter = 3, //平衡轮分拣
        /// <summary>
        /// Turns the roller scale module on as a whole.
        /// </summary>
        ControlWeight = 4,  //溜棍控制称整个模块的开启
        Roll = ControlWeight,
        RollMode = ControlWeight,
        // Chosen values (README).
        EAngle = 5,
        EDot = 6,
        EFormer = 7,
        直联动态地磅 = 8,
    }
    /// <summary>
    /// 提示音类型
    /// </summary>
    public enum NoticeVoiceType
    {
        /// <summary>
        /// Values index the configured notice voices; keep the numbers stable, because saved
        /// configs store them.
        /// </summary>
        OperSuccessVoice = 0,
        /// <summary>
        /// Operation failure sound.
        /// </summary>
        OperFailVoice = 1,
        /// <summary>
        /// Routing failure sound.
        /// </summary>
        RouteFailVoice = 2,
        /// <summary>
        /// General warning sound.
        /// </summary>
        WarnVoice = 3,
        /// <summary>
        /// Package-full prompt sound.
        /// </summary>
        PackFillVoice = 4,
        /// <summary>
        /// Wanted-package alert sound.
        /// </summary>
        WantedPackVoice = 5,
        /// <summary>
        /// Pause prompt sound.
        /// </summary>
        PauseVoice = 6,
        /// <summary>
        /// Start prompt sound.
        /// </summary>
        StartByDVoice = 7,
        Successful = OperSuccessVoice,
        Fail = OperFailVoice,
        Cuofang = RouteFailVoice,
        Wanted = WantedPackVoice,
    }
}
