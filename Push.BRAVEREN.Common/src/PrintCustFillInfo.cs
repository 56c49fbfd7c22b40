/*
 * Lists form field names grouped by the kind of value to fill in when printing, and every list
 * starts as an empty array rather than null.
 */
namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 打印-表单填充调用数据
    /// </summary>
    public class PrintCustFillInfo
    {
        public string[] CountFields { set; get; } = new string[] { };
        public string[] UserSignFields { set; get; } = new string[] { };
        public string[] UserNameFields { set; get; } = new string[] { };
        public string[] DateFields { set; get; } = new string[] { };
        public string[] TimeFields { set; get; } = new string[] { };
    }
}
