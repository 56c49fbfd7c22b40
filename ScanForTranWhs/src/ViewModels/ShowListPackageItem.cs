namespace ScanForTranWhs.ViewModels
{
    /// <summary>
    /// Only NorrarelCode and ScanTime are filled when a scan is shown.
    /// </summary>
    public class ShowListPackageItem
    {
        public string NorrarelCode { get; set; }
        public string ScanTime { get; set; }
        /// <summary>
        /// 上传状态  空，SUCCESS
        /// </summary>
        public string UploadStatus { get; set; }
        public string UploadMsg { get; set; }
    }
}
