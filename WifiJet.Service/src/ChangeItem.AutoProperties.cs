namespace WifiJet.Service
{
    /// <summary>
    /// Before and after amounts are strings; "-1" marks an absent amount, not a negative level.
    /// </summary>
    public class ChangeItem
    {
        /// <summary>
        /// 更换前剩余液量(-1表示没有）
        /// </summary>
        public string ChangeBeforeLeft { get; set; }

        /// <summary>
        /// 更换后剩余液量(-1表示没有）
        /// </summary>
        public string ChangeAfterLeft { get; set; }

        /// <summary>
        /// 更换时间
        /// </summary>
        public long ChangeTime { get; set; }
    }
}
