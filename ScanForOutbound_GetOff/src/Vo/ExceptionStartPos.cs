namespace ScanForOutbound_GetOff.Vo
{
    /// <summary>
    /// Values are explicit and non-contiguous, so persisted or transmitted codes must not be
    /// renumbered.
    /// </summary>
    public enum ExceptionStartPos
    {
        StartAndStop=0,//开机防砸

        //3PL称重
        ScanAndThrough=2,//往筐里投包裹时

        CrashStop=4,//防砸停

        #region//3PL拉袋
        PullBagLightElectricityTouch=12,//拉袋光电触发
        PullBagStop = 22,//拉袋时急停
        #endregion//3PL拉袋

        //称重包错分口停止时维修
        RepairCode=28//维修条码
    }
}
