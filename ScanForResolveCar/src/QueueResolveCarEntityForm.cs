namespace ScanForResolveCar
{
    /// <summary>
    /// 解车记录（表格一行）
    /// </summary>
    public class QueueResolveCarEntityForm
    {
        /// <summary>
        /// Plain row number; nothing here keeps it unique or in sequence.
        /// </summary>
        public int index { get; set; }
        public string strCarCode { get; set; }
        public string strBackSigntureCode { get; set; }
        public string strMidSigntureCode { get; set; }
        public string strSigntureStatus { get; set; }
        public string strReasonForSigntureStatus { get; set; }
        /// <summary>
        /// The time is kept as text, so whoever fills the row decides its format.
        /// </summary>
        public string strResolveTime { get; set; }
        public string strState { get; set; }
        public string strTip { get; set; }
    }
}
