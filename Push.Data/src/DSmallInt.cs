namespace Push.Data
{
	using System;

    /// <summary>
    /// 数据值
    /// </summary>
    [Serializable]
    class DSmallInt : BaseDValue
    {
        /// <summary>
        /// 值类型
        /// </summary>
        public override DType Type => DType.SmallInt;

        /// <summary>
        /// 转换非空值的值的类型 
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>新值</returns>
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToInt16(value);
        }
    }
}
