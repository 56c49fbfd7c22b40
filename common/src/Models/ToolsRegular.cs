namespace common.Models
{
    /// <summary>
    /// 统一验码：按本站的条码规则判断条码类型（CODE0001运单、CODE0002包号…）
    /// </summary>
    public static class ToolsRegular
    {
        /// <summary>
        /// Sets codeType when a rule recognises the code and leaves it as it is otherwise. The rules did not come
        /// with the code, so none recognises a code and the page goes on to the gateway's check.
        /// </summary>
        public static void CheckCode(string code, ref string codeType)
        {
        }
    }
}
