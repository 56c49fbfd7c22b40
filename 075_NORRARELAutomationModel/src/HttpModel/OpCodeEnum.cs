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
    }
}
