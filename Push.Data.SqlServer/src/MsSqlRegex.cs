using Push;

namespace Push.Data.SqlServer
{
    /// <summary>
    /// MsSqlServer正则表达式集合
    /// </summary>
    public class MsSqlRegex
    {
        /// <summary>
        /// 是否整数
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static bool IsInt(string express)
        {
            return express.IsMatch(@"\d+");
        }
        /// <summary>
        /// 是否数字
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static bool IsNumber(string express)
        {
            return express.IsMatch(@"[1-9]\d*\.\d*|0\.\d*|\d+");
        }
        /// <summary>
        /// 是否变量
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static bool IsParameter(string express)
        {
            return express.IsMatch(@"@[a-zA-Z0-9_]+");
        }
        /// <summary>
        /// 是否函数
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static bool IsFunction(string express)
        {
            return express.IsMatch(@"[a-zA-Z0-9_\.]+\([\s\S]*\)");
        }
        /// <summary>
        /// 是否字符串
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static bool IsString(string express)
        {
            return express.IsMatch(@"""[\s\S]*""");
        }
        /// <summary>
        /// 是否NVarchar
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static bool IsNString(string express)
        {
            return express.IsMatch(@"N""[\s\S]*""");
        }
        /// <summary>
        /// 是否所有列
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static bool IsTableX(string column)
        {
            return column.IsMatch(@"([a-zA-Z0-9_]+|\[[a-zA-Z0-9_]+\])\.\*");
        }
    }
}
