namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// The camera SDK that prints the OSD text (GlobalConfig.DeviceMonitorType). Chosen values, in the
    /// order of GlobalConfig.MonitorTypeList {0, 1} (see README).
    /// </summary>
    public enum DeviceMonitorTypeEnum
    {
        /// <summary>
        /// 海康SDK
        /// </summary>
        HaiKangSDK = 0,
        /// <summary>
        /// 大华SDK
        /// </summary>
        MelnoNexSDK = 1
    }
}
