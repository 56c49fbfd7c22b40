/*
 * Holds a variable-length byte array: Fit mode cuts arrays longer than Size down to their first
 * Size bytes, and SQL output is a 0x hexadecimal literal.
 */
namespace Push.Data
{
    using System;
    using System.Text;

    /// <summary>
    /// 数据值
    /// </summary>
    [Serializable]
    class DVarBinary : BaseDValue
    {
        /// <summary>
        /// 值类型
        /// </summary>
        public override DType Type => DType.VarBinary;

        /// <summary>
        /// 转换非空值的值的类型 
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>新值</returns>
        protected override object ChangeNotNullValueType(object value)
        {
            byte[] bytes = (byte[])value;
            if (FitType == DFitType.Fit)
            {
                // An array of length Size or shorter is returned as the same instance; only a
                // longer one is copied, e.g. 10 bytes with Size 4 yields a new 4-byte array.
                if (bytes.Length > Size)
                {
                    byte[] result = new byte[Size];
                    Array.Copy(bytes, 0, result, 0, Size);
                    bytes = result;
                }
            }
            return bytes;
        }

        /// <summary>
        /// 转换非空值的值SQL字符串
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>SQL字符串</returns>
        protected override string NotNullValueToSql(object value)
        {
            StringBuilder result = new StringBuilder();
            result.Append("0x");
            // Each byte appends two uppercase hex digits, so a 3-byte array gives an 8-character
            // literal.
            foreach (byte theByte in (byte[])value)
            {
                result.Append(theByte.ToString("X2"));
            }
            return result.ToString();
        }
    }
}
