/*
 * Holds fixed-length ANSI text: in Fit mode every non-null value is trimmed and then cut or
 * right-padded to exactly Size characters, and the SQL form is a single-quoted literal.
 */
namespace Push.Data
{
	using System;

    /// <summary>
    /// 数据值
    /// </summary>
    [Serializable]
    class DChar : BaseDValue
    {
        /// <summary>
        /// 值类型
        /// </summary>
        public override DType Type => DType.Char;

        /// <summary>
        /// 转换非空值的值的类型 
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>新值</returns>
        protected override object ChangeNotNullValueType(object value)
        {
            string strVal = Convert.ToString(value);
            // In Raw mode the string is kept as converted; in Fit mode with Size 4, " ab " becomes
            // "ab  " and "abcdef" becomes "abcd".
            if(FitType == DFitType.Fit)
            {
                strVal = strVal.Trim();
                if (strVal.Length > Size)
                {
                    strVal = strVal.Substring(0,Size);
                }
                else if(strVal.Length < Size)
                {
                    strVal = strVal.PadRight(Size,' ');
                }
            }
            return strVal;
        }

        /// <summary>
        /// 转换非空值的值SQL字符串
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>SQL字符串</returns>
        protected override string NotNullValueToSql(object value)
        {
            // The cast holds because ChangeNotNullValueType always stores a string.
            return StringToSql((string)value);
        }
    }
}
