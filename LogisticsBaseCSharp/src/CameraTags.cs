namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 相机用户设置的用户ID和Key
    /// </summary>
    public class CameraTags
    {
        /// <summary>
        /// Set true only when the native isOnline value is exactly 1.
        /// </summary>
        public bool isOnline { get; set; }
        /// <summary>
        /// 相机key
        /// </summary>
        public string key
        {
            get;
            set;
        }

        /// <summary>
        /// 相机用户名
        /// </summary>
        public string deviceUserID
        {
            get;
            set;
        }
    }
}
