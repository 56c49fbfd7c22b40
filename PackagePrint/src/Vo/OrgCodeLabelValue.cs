namespace PackagePrint.Vo
{
    /// <summary>
    /// 站点下拉项
    /// </summary>
    public class OrgCodeLabelValue
    {
        /// <summary>
        /// Lower-case names with no attributes, so the serialised keys are value and label.
        /// </summary>
        public string value { get; set; }
        public string label { get; set; }
    }
}
