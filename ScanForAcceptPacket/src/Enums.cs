namespace ScanForAcceptPacket
{
    // Chosen values (README): the numbers behind these names did not come with the code. 8 is the audit device,
    // the one the screen compares as CurrentDeviceType == 8 in TS mode.

    /// <summary>
    /// 设备类型（GlobalConfig.CurrentDeviceType）
    /// </summary>
    public enum DevTypeEnum
    {
        NormalSorting = 2,
        BigQRScanSorting = 7,
        audit = 8,
        化工复核 = 12,
    }

    /// <summary>
    /// 揽收设备类型
    /// </summary>
    public enum DeviceType
    {
        区域揽件 = 1,
        普通揽收 = 11,
    }

    /// <summary>
    /// 当前模式（附加模式）
    /// </summary>
    public enum ModeEnum
    {
        AcceptPacket = 0,
    }

    /// <summary>
    /// 包裹校验状态：1 通过，2 禁止准入，3 无格口
    /// </summary>
    public enum ValidStateEnum
    {
        重量校验 = 4,
    }

    /// <summary>
    /// 单号拦截级别：0 无，取格口被拦截时记 1
    /// </summary>
    public enum CodeCheckInterceptionLevelEnum
    {
        black_list = 1,
        route_unbind = 2,
    }
}
