using System;
using System.Text.RegularExpressions;

namespace Push
{
    /// <summary>
    /// 字符串对象扩展方法
    /// </summary>   
    public static class StringExternsions
    {
        /// <summary>
        /// 设置一个字符串的比较规则，忽略大小写
        /// </summary>
        public const StringComparison Comparison = StringComparison.CurrentCultureIgnoreCase;

        /// <summary>
        /// 忽略大小写比较，判断两个字符串是否相等
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        public static Boolean IsEqual(this String str1, String str2)
        {
            // Comparison is culture-sensitive and case-insensitive; two nulls are equal, and null
            // never equals a non-null string.
            return String.Equals(str1, str2, Comparison);
        }

        /// <summary>
        /// 忽略大小写比较，判断两个字符串是否不等
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        public static Boolean IsNotEqual(this String str1, String str2)
        {
            return !String.Equals(str1, str2, Comparison);
        }

        /// <summary>
        /// 判断字符串是否为 null 或为 Empty
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean IsEmpty(this String str)
        {
            return String.IsNullOrEmpty(str);
        }

        /// <summary>
        /// 判断字符串是否不为 null 且不为 Empty
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean IsNotEmpty(this String str)
        {
            return !String.IsNullOrEmpty(str);
        }

        /// <summary>
        /// 判断字符串是否为 null 或为 Empty或全空格
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean IsBlank(this String str)
        {
            return String.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// 判断字符串是否不为 null、不为 Empty且不全为空格
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean IsNotBlank(this String str)
        {
            return !String.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// 判断字符为是
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean IsYes(this String str)
        {
            // Matches "Y" or "y" only; null and "Yes" are false.
            return String.Equals(str, "Y", Comparison);
        }

        /// <summary>
        /// 判断字符为否
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean IsNo(this String str)
        {
            return String.Equals(str, "N", Comparison);
        }

        /// <summary>
        /// 判断对象是否其中之一
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="strList"></param>
        /// <returns></returns>
        public static Boolean In(this String str1, params String[] strList)
        {
            if (strList.IsNotEmpty())
            {
                foreach (String str in strList)
                {
                    // A null str1 matches a null entry in the list.
                    if (str1.IsEqual(str)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断对象是否都不等
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="strList"></param>
        /// <returns></returns>
        public static Boolean NotIn(this String str1, params String[] strList)
        {
            if (strList.IsNotEmpty())
            {
                foreach (String str in strList)
                {
                    if (str1.IsEqual(str)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断字符串是否匹配指定表达式
        /// </summary>
        /// <param name="input"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static Boolean IsMatch(this String input, String pattern)
        {
            // The match must span the whole input, e.g. "12a" fails IsInteger although "12"
            // matches. A null input or pattern throws.
            Match match = Regex.Match(input, pattern, RegexOptions.IgnoreCase);
            return match.Success && match.Index == 0 && match.Length == input.Length;
        }

        /// <summary>
        /// 判断字符串是否匹配为整数表达式
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsInteger(this String input)
        {
            // Only ASCII-style digits are not enforced: \d also accepts other Unicode decimal
            // digits.
            return input.IsMatch(@"(\-|\+)?\d+");
        }

        /// <summary>
        /// 判断字符串是否匹配为小数表达式
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsDecimal(this String input)
        {
            // A bare point is rejected: "1." and ".5" do not match.
            return input.IsMatch(@"(\-|\+)?\d+(\.\d+)?");
        }

        /// <summary>
        /// 判断字符串是否匹配为日期格式 yyyy-M-d
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsDate(this String input)
        {
            // Only the shape is checked, so "2023-13-45" passes.
            return input.IsMatch(@"\d{4}-\d{1,2}-\d{1,2}");
        }

        /// <summary>
        /// 判断字符串是否匹配为(16进制GUID格式)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsGuid(this String input)
        {
            // IgnoreCase lets upper-case hex pass; braces or parentheses around the GUID do not.
            return input.IsMatch(@"[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}");
        }

        /// <summary>
        /// 获取字符串对应的枚举对象
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="input"></param>
        /// <returns></returns>
        public static TEnum ToEnum<TEnum>(this String input)
        {
            // Case-insensitive; an unknown name throws ArgumentException, and a numeric string is
            // accepted even if no member has that value.
            return (TEnum)Enum.Parse(typeof(TEnum), input, true);
        }

        /// <summary>
        /// 按分隔字符串进行分隔
        /// </summary>
        /// <param name="input"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static String[] SplitBy(this String input, params String[] separator)
        {
            if (!input.IsEmpty())
            {
                // Empty pieces are dropped, e.g. "a,,b" split by "," gives [a, b].
                return input.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            }
            return new String[0];
        }

        /// <summary>
        /// 按分隔字符进行分隔
        /// </summary>
        /// <param name="input"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static String[] SplitBy(this String input, params Char[] separator)
        {
            if (!input.IsEmpty())
            {
                return input.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            }
            return new String[0];
        }

        /// <summary>
        /// 字符串转十六进制字符串
        /// </summary>
        /// <returns></returns>
        public static String ToHex(this String strVal)
        {
            return Utils.Hex.ToHex(strVal);
        }

        /// <summary>
        /// 从十六进制字符串获取字符串
        /// </summary>
        /// <param name="hexStr"></param>
        /// <returns></returns>
        public static String FromHex(this String hexStr)
        {
            return Utils.Hex.FromHex(hexStr);
        }

        /// <summary>
        /// 获取UTF8字符数组
        /// </summary>
        /// <param name="strVal"></param>
        /// <returns></returns>
        public static Byte[] ToUTF8Bytes(this String strVal)
        {
            if (strVal == null) return null;
            return System.Text.Encoding.UTF8.GetBytes(strVal);
        }

        /// <summary>
        /// 获取ASCII字符数组
        /// </summary>
        /// <param name="strVal"></param>
        /// <returns></returns>
        public static Byte[] ToASCIIBytes(this String strVal)
        {
            if (strVal == null) return null;
            return System.Text.Encoding.ASCII.GetBytes(strVal);
        }

        /// <summary>
        /// 获取Base64字节数组
        /// </summary>
        /// <param name="strVal"></param>
        /// <returns></returns>
        public static Byte[] ToBase64Bytes(this String strVal)
        {
            if (strVal == null) return null;
            // Invalid Base64 throws FormatException rather than returning null.
            return Convert.FromBase64String(strVal);
        }

        /// <summary>
        /// 判断字符串是否属于ASCII字符
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsASCII(this String input)
        {
            if (!String.IsNullOrEmpty(input))
            {
                //判断每个字符的ASCII码是否在0到127之间
                foreach (Char c in input)
                {
                    //判断当前字符是否属于ASCII字符
                    if (c > 127) return false;
                }
            }
            // An empty or null string counts as ASCII.
            return true;
        }
    }
}
