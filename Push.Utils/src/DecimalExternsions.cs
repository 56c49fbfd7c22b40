using System;
using System.Globalization;

namespace Push
{
    /// <summary>
    /// High-precision floating-point decimal
    /// </summary>    
    public static class DecimalExternsions
    {
        /// <summary>
        /// 数字精度
        /// </summary>
        public const int DIGITS = 9;

        /// <summary>
        /// This is the maximum value for a high-precision floating-point decimal.
        /// </summary>
        public const decimal MaxValue = 9999999999999999999.999999999M;

        /// <summary>
        /// This is the minimum value for a high-precision floating-point decimal.
        /// </summary>
        public const decimal MinValue = -9999999999999999999.999999999M;

        /// <summary>
        /// 判断是否溢出
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsOverflow(this Decimal value)
        {
            // Bounds are 19 integer digits and 9 fraction digits, well inside the range of Decimal
            // itself.
            return value > DecimalExternsions.MaxValue || value < DecimalExternsions.MinValue;
        }

        /// <summary>
        /// 安全四舍五入
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Decimal Round(this Decimal value)
        {
            // Uses 9 digits, matching DIGITS; halves round away from zero, e.g. 0.0000000005
            // becomes 0.000000001.
            return Math.Round(value, 9, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 安全四舍五入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="digits">保留小数位数精度</param>
        /// <returns></returns>
        public static Decimal Round(this Decimal value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 安全进行某种方式的四舍五入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="roundType">处理类型</param>
        /// <param name="digits">保留小数位数精度</param>
        /// <returns></returns>
        public static Decimal Round(this Decimal value, string roundType, int digits)
        {
            // "N" (any case) returns the value untouched; "U" rounds up away from zero, "Y" rounds
            // half away from zero, any other code just truncates.
            if (roundType.IsNotEqual("N"))
            {
                Decimal beiShu = Decimal.One;
                if (digits < 0)
                {
                    // A negative digits value rounds to tens, hundreds and so on: digits -2
                    // divides by 100, rounds to 0 places, then multiplies back, e.g. 1234 becomes
                    // 1200 with "Y".
                    beiShu = (decimal)Math.Pow(10, -digits);
                    value = value / beiShu;
                }

                // Formatting to 10 decimal places gives a digit past the 9 kept at most, so "Y"
                // always has a digit to inspect.
                String s1 = String.Format(CultureInfo.InvariantCulture, "{0:0.0000000000}", value);
                Int32 s1LenDec = s1.IndexOf(".");

                Decimal increment = default(decimal);

                if (digits > 9)
                    digits = 9;
                if (digits < 0)
                    digits = 0;

                //保留小数点后digits位,抛弃其它位
                String result = s1.Substring(0, s1LenDec + digits + 1);

                if (roundType.IsEqual("U"))	//Up:向上进
                {
                    //进位Up
                    for (Int32 i = s1LenDec + digits + 1; i < s1.Length; i++)
                    {
                        // Any non-zero discarded digit adds one unit in the last kept place, e.g.
                        // 1.201 with 2 digits gives 1.21.
                        if (s1[i] > '0')
                            increment = (decimal)Math.Pow(10, -digits);
                    }
                }
                if (roundType.IsEqual("Y"))
                {
                    //四舍五入
                    if (s1[s1LenDec + digits + 1] > '4')
                        increment = (decimal)Math.Pow(10, -digits);
                }

                // The increment follows the sign, so negative values move away from zero, e.g.
                // -1.205 with "Y" and 2 digits gives -1.21.
                return beiShu * (Convert.ToDecimal(result, CultureInfo.InvariantCulture) + increment * Math.Sign(value));
            }
            return value;
        }
    }
}
