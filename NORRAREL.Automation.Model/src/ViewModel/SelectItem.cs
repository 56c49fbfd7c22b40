namespace NORRAREL.Automation.Model.ViewModel
{
    /// <summary>
    /// Text/value pair for drop-down lists.
    /// </summary>
    public class SelectItem
    {
        /// <summary>
        /// 下拉文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 下拉值
        /// </summary>
        public string Value { get; set; }
    }
}
