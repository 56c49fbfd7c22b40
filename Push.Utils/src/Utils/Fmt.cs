/*
 * Formats decimals with group separators and up to nine decimals in the current culture, and
 * builds desc[name] or desc[name]=value labels.
 */
namespace Push.Utils{
	/// <summary>
	/// 格式化公共方法
	/// </summary>
	public static class Fmt{
		/// <summary>
		/// 数据保留9小数位(非补0计算)
		/// </summary>
		public static string Format(decimal decVal){
			return Format(decVal,0);
		}
		/// <summary>
		/// 数据保留小数位(补0计算)[decVal 要保留的数,fixedDigit用0补未的位数]
		/// </summary>
		public static string Format(decimal decVal,int fixedDigit){
			// The fixedDigit zeros are padded with # to nine places. For example, 2 gives the
			// pattern #,##0.00#######, so 1234.5 prints 1,234.50, while 0 prints 1,234.5.
			string sRes = string.Empty.PadRight(fixedDigit,'0');
			sRes = sRes.PadRight(9,'#');
			return string.Format("{0:#,##0." + sRes + "}",decVal);
		}
        /// <summary>
        /// 带Value的ToString
        /// </summary>
        public static string Format(string desc, object name) {
            return string.Format("{0}[{1}]", desc, name);
        }
        /// <summary>
        /// 带Value的ToString
        /// </summary>
        public static string Format(string desc, object name, object value) {
            return string.Format("{0}[{1}]={2}", desc,name, value);
        }
	}
}
