namespace HttpTransport
{
    /// <summary>
    /// 扫描记录（一行）
    /// </summary>
    public class CODE_DATA
    {
        /// <summary>
        /// Every field, including weights, sizes and times, is text; parse it before calculating.
        /// </summary>
        public string strCode { get; set; }
        public string strCarCode { get; set; }
        public string strPreWebPoint { get; set; }
        public string strNextWebPoint { get; set; }
        public string strGetWeight { get; set; }
        public string strVolumnWeight { get; set; }
        public string strLength { get; set; }
        public string strWidth { get; set; }
        public string strHeight { get; set; }
        public string strScanTime { get; set; }
        public string strState { get; set; }
        public string strTip { get; set; }
        public string strInputWeight { get; set; }
        public string strEffectiveTypeCode { get; set; }
        public string strIOType { get; set; }
    }

    /// <summary>
    /// 到车记录
    /// </summary>
    public class CODE_DATA＿ArriveCar
    {
        public string strCarCode { get; set; }
        public string strResolveTime { get; set; }
        public string strState { get; set; }
        public string strTip { get; set; }
    }

    /// <summary>
    /// 发车记录
    /// </summary>
    public class CODE_DATA＿DepartCar
    {
        public string strCarCode { get; set; }
        public string strNextOrgCode { get; set; }
        public string strResolveTime { get; set; }
        public string strState { get; set; }
        public string strTip { get; set; }
    }

    /// <summary>
    /// 解车记录
    /// </summary>
    public class CODE_DATA＿ResolveCar
    {
        public string strCarCode { get; set; }
        public string strState { get; set; }
    }

    /// <summary>
    /// 封车记录
    /// </summary>
    public class CODE_DATA＿SealCarForm
    {
        /// <summary>
        /// index is the only non-string field in these records.
        /// </summary>
        public int index { get; set; }
        public string strCarCode { get; set; }
        public string strCarCodeInfo { get; set; }
        public string strLineNo { get; set; }
        public string strLineFrequency { get; set; }
        public string strLoadingVolume { get; set; }
        public string strBackSigntureCode { get; set; }
        public string strMidSigntureCode { get; set; }
        public string strResolveTime { get; set; }
        public string strState { get; set; }
        public string strTip { get; set; }
    }
}
