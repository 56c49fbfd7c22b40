using System;
using System.Globalization;

namespace ScanForWeighbridge
{
    /// <summary>
    /// 页面传来的重量、日期文本的转换
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 重量文本转数值，空或非数字为0
        /// </summary>
        public static double ToDouble(this string value)
        {
            // Uses the invariant culture, so "12.5" parses the same on any machine locale. Blank
            // or bad text gives 0 instead of throwing.
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static DateTime ToDate(this string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
