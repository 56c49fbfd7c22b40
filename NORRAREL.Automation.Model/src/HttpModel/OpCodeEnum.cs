namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Values are the numeric operation codes; collectandabord joins 310 and 131 into 310131.
    /// </summary>
    public enum OpCodeEnum
    {
        /// <summary>
        /// Changing a number changes what is stored and sent for that operation.
        /// </summary>
        aboard = 131,
        debus = 171,
        collect = 310,
        collectandabord = 310131,
        backflow = 334,
        bdfm = 5,
        /// <summary>
        /// 转运货站出发
        /// </summary>
        TranWhs = 137,

        // The business layer and the screens name the same op codes their own way; each name
        // below shares the number of the op code it stands for.
        /// <summary>
        /// 上车
        /// </summary>
        Loading = aboard,
        GetOn = aboard,
        上车 = aboard,
        CKQR_131 = aboard,
        /// <summary>
        /// 下车; the 064 screen files its exception reports under the same op code.
        /// </summary>
        Unloading = debus,
        OpCode171 = debus,
        _171 = debus,
        下车_16进制 = debus,
        异常上传 = debus,
        SendException = debus,
        ReadInBarCode_1 = debus,
        /// <summary>
        /// 揽收
        /// </summary>
        Collect = collect,
        揽收扫描 = collect,
        ReceivePieces = collect,
        _310 = collect,
        FJ_310 = collect,
        /// <summary>
        /// 揽发合一
        /// </summary>
        AbordWithCollect = collectandabord,
        OWL_CODE_310131 = collectandabord,
        FJ_310131 = collectandabord,
        SetCodeCheck = collectandabord,
        /// <summary>
        /// Uploaded through the cloud-press endpoint and counted under 334.
        /// </summary>
        CloudPress = backflow,
        TransportCardExpWayBillCheck = TranWhs,
        ScanForTran = TranWhs,
        /// <summary>
        /// Chosen values (no number for these is given anywhere; see README).
        /// </summary>
        ScaleRecord = 9001,
        UnLoadingInPaiche = 9002,
    }
}
