/*
 * Stores values converted with Convert.ToDateTime and writes them to SQL as quoted literals whose
 * format depends on whether a time of day is present.
 */
namespace Push.Data
{
	using System;

    /// <summary>
    /// 数据值
    /// </summary>
    [Serializable]
    class DDateTime : BaseDValue
    {
        /// <summary>
        /// 值类型
        /// </summary>
        public override DType Type => DType.DateTime;

        /// <summary>
        /// 转换非空值的值的类型 
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>新值</returns>
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToDateTime(value);
        }

        /// <summary>
        /// 转换非空值的值SQL字符串
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>SQL字符串</returns>
        protected override string NotNullValueToSql(object value)
        {
            DateTime valDateTime = (DateTime)value;
            // A value exactly at midnight prints as 'yyyy-MM-dd'; any other value prints to whole
            // seconds, so milliseconds do not appear in the literal.
            if (valDateTime.Date != valDateTime)
            {
                return $"'{valDateTime.ToString("yyyy-MM-dd HH:mm:ss")}'";
            }
            else return $"'{valDateTime.ToString("yyyy-MM-dd")}'";
        }
    }
}
