/*
 * Regular-expression tests that classify parsed fragments as integers, numbers, @parameters,
 * function calls, double-quoted or N-prefixed strings, and t.* column lists.
 */
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.MySql
{
    public class MySqlRegex
    {
        public static bool IsInt(string express) => express.IsMatch(@"\d+");
        public static bool IsNumber(string express) => express.IsMatch(@"[1-9]\d*\.\d*|0\.\d*|\d+");
        public static bool IsParameter(string express) => express.IsMatch(@"@[a-zA-Z0-9_]+");
        public static bool IsFunction(string express) => express.IsMatch(@"[a-zA-Z0-9_\.]+\([\s\S]*\)");
        public static bool IsString(string express) => express.IsMatch(@"""[\s\S]*""");
        public static bool IsNString(string express) => express.IsMatch(@"N""[\s\S]*""");
        /// <summary>
        /// Accepts a plain or [bracketed] table name followed by .*, such as u.* or [u].*.
        /// </summary>
        public static bool IsTableX(string column) => column.IsMatch(@"([a-zA-Z0-9_]+|\[[a-zA-Z0-9_]+\])\.\*");
    }
}
