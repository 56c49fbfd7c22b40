namespace Push.Api2.Core
{
    /// <summary>
    /// 上传文件
    /// </summary>
    public class ApiPostedFile
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] FileBytes { get; set; }
    }
}
