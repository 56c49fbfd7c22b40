namespace Push.Data
{
    /// <summary>
    /// 适配类型
    /// </summary>
    public enum DFitType
    {
        /// <summary>
        /// 原样
        /// </summary>
        Raw = 0,

        /// <summary>
        /// 适配
        /// </summary>
        Fit = 1,
        Size = Fit
    }
}
