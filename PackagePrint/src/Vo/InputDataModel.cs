namespace PackagePrint.Vo
{
    /// <summary>
    /// 页面查询/打印条件
    /// </summary>
    public class InputDataModel
    {
        /// <summary>
        /// No JsonProperty attributes, so a name-based serialiser uses these names as written,
        /// input_ prefix included.
        /// </summary>
        public string input_ProductType { get; set; }
        public string input_UnpackOrgName { get; set; }
        public string input_PackageName { get; set; }
        public string input_PackageType { get; set; }
        public string input_PrinterName { get; set; }
    }
}
