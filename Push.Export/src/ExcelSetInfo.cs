namespace Push.Export
{
    /// <summary>
    /// Excel设置信息
    /// </summary>
    public class ExcelSetInfo
    {
        /// <summary>
        /// Target location of the Excel output.
        /// </summary>
        public string Path { get; set; }
    }
}
