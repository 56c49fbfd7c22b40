namespace ScanForGetOn
{
    /// <summary>
    /// 上车自检方式（配置 ModeInfo.Mode_Type 的值；高于 Spot_SelfInspect 的按 API_SelfInspect）
    /// </summary>
    public enum Mode
    {
        ZXTH_SelfInspect = 1,
        API_SelfInspect = 2,
        Spot_SelfInspect = 3
    }

    /// <summary>
    /// 附加方式（配置 ModeInfo.ModeAdd_Type 的值）
    /// </summary>
    public enum ModeAdd
    {
        None = 0,
        Package = 1,
        LineUpFor = 2
    }

    /// <summary>
    /// 上车设备类型（自检方式与附加方式合成）
    /// </summary>
    public enum DeviceTypeAllInfo
    {
        packageGet = 11,
        APIReadPackagegetOn = 12,
        waitGetOn = 13,
        APIReadPackageCarWaitGetOn = 14
    }
}
