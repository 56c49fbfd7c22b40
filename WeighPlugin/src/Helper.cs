using System;

namespace WeighPlugin
{
    public class Helper
    {
        /// <summary>
        /// 忽略大小写比较
        /// </summary>
        public static bool AreEqual(string value1, string value2)
        {
            return string.Equals(value1, value2, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// 重量显示文本，保留两位小数
        /// </summary>
        public static string ToWeighStr(decimal value)
        {
            // Rounds half away from zero and uses the current culture's separator, e.g. 12.345
            // gives "12.35", or "12,35" on a comma locale.
            return value.ToString("0.00");
        }
    }
}
