namespace Push.Api2.Core
{
    /// <summary>
    /// 接口文件
    /// </summary>
    public class ApiAsyncFile : IApiFile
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
        /// 文件流
        /// </summary>
        public IFileAsyncReader FileReader { get; set; }
    }
}
