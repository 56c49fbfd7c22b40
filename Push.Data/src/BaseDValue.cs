namespace Push.Data
{
	using System;

    /// <summary>
    /// 数据值
    /// </summary>
    [Serializable]
    abstract class BaseDValue : IDValue
	{
        private object value;

        /// <summary>
        /// 值类型
        /// </summary>
        public abstract DType Type { get; }

        /// <summary>
        /// 转换非空值的值的类型 
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>新值</returns>
        protected abstract object ChangeNotNullValueType(object value);

        /// <summary>
        /// 构建BaseValue
        /// </summary>
        public BaseDValue()
		{
            Size = 0;
            FitType = DFitType.Raw;
            value = DBNull.Value;
		}

        #region Value members

        /// <summary>
        /// 数据精度
        /// </summary>
        public DFitType FitType
        {
            get;
            private set;
        }

        /// <summary>
        /// 文本的长度
        /// </summary>
        public int Size
        {
            get;
            private set;
        }

        /// <summary>
        /// 使用原始的转换
        /// </summary>
        public void UseRaw()
        {
            Size = 0;
            FitType = DFitType.Raw;
        }

        /// <summary>
        /// 使用考虑精度的转换
        /// </summary>
        /// <param name="size">精度</param>
        public void UseFit(int size)
        {
            Size = (size <= 0)
                ? 0
                : size;

            FitType = DFitType.Fit;
            value = ChangeType(value);
        }

        /// <summary>
        /// 值
        /// </summary>
        public object Value
		{
			get=>value;
			set=>this.value = ChangeType(value);
		}

        /// <summary>
        /// 根据当前的值状态特征来转换
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>新值</returns>
        public object ChangeType(object value)
        {
            if (value.IsNotNull())
            {
                return ChangeNotNullValueType(value);
            }
            return DBNull.Value;
        }

        #endregion

        /// <summary>
        /// 转换非空值的值SQL字符串
        /// </summary>
        /// <param name="value">数值</param>
        /// <returns>SQL字符串</returns>
        protected virtual string NotNullValueToSql(object value)
        {
            return Convert.ToString(Value);
        }

        /// <summary>
        /// 转换字符串的值为SQL字符串
        /// </summary>
        /// <param name="strVal">字符串的值</param>
        /// <returns>SQL字符串</returns>
        protected string StringToSql(string strVal)
        {
            if (strVal != null)
            {
                return $"'{strVal.Replace("'", "''")}'";
            }
            else return "NULL";
        }

        /// <summary>
        /// 用于Sql的字符串
        /// </summary>
        /// <returns>字符串</returns>
        public string ToSqlString()
        {
            if (Value.IsNotNull())
            {
                return NotNullValueToSql(Value);
            }
            else return "NULL";
        }

        /// <summary>
        /// 返回一个 System.String，它表示当前的 object。
        /// </summary>
        /// <returns>
        /// System.String，表示当前的 object。
        /// </returns>
        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }
}
