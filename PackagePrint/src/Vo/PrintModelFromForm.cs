namespace PackagePrint.Vo
{
    /// <summary>
    /// 页面提交的一行打印数据
    /// </summary>
    public class PrintModelFromForm
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string UnpackOrgCode { get; set; }
        public string UnpackOrgName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// countNum is a string like the rest; parse it before using it as a number.
        /// </summary>
        public string countNum { get; set; }
    }
}
