namespace Push.Data
{
	using System;
    using Push.Core;
    using Push.Utils;

    /// <summary>
    /// 数据库参数
    /// </summary>
    [Serializable]
    public class DbParameter : INamedItem
	{
		private IDValue iValue;

        /// <summary>
        /// 构建DbParameter
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="type">类型</param>
        public DbParameter(string name,DType type) : this(name,type,DBNull.Value)
		{
		}

		/// <summary>
		/// 构建DbParameter
		/// </summary>
		/// <param name="name">名字</param>
		/// <param name="type">类型</param>
		/// <param name="value">值</param>
		public DbParameter(string name,DType type,object value)
		{
			if (name.IsEmpty()) Throw.ArguNull("name");
			Name = name;
			iValue = DHelper.NewVal(type);
			iValue.UseRaw();
			Value = value;
			Direction = DbParameterDirection.Input;
		}

        /// <summary>
        /// 构建DbParameter
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="type">类型</param>
        /// <param name="size">设定类型</param>
        /// <param name="value">值</param>
        public DbParameter(string name, DType type,int size, object value)
        {
            if (name.IsEmpty()) Throw.ArguNull("name");
            Name = name;
            iValue = DHelper.NewVal(type);
            iValue.UseFit(size);
            Value = value;
            Direction = DbParameterDirection.Input;
        }

        #region Value members

        /// <summary>
        /// 名字
        /// </summary>
        public string Name
		{
			get;
		}

        /// <summary>
        /// iValue
        /// </summary>
        public IDValue IValue => iValue;

        /// <summary>
        /// 类型
        /// </summary>
        public DType Type => iValue.Type;

        /// <summary>
        /// FitType
        /// </summary>
        public DFitType FitType => iValue.FitType;

        /// <summary>
        /// Size
        /// </summary>
        public int Size => iValue.Size;

        /// <summary>
        /// 值
        /// </summary>
        public object Value
		{
			get=>iValue.Value;
			set=>iValue.Value=value;
		}

        /// <summary>
        /// 参数方向
        /// </summary>
        public DbParameterDirection Direction
        {
            get;
            set;
        }

        /// <summary>
        /// 是入参
        /// </summary>
        public bool IsInput
        {
            get => Direction==DbParameterDirection.Input || Direction == DbParameterDirection.InputOutput;
        }

        /// <summary>
        /// 是出参
        /// </summary>
        public bool IsOutput
        {
            get => Direction == DbParameterDirection.Output || Direction == DbParameterDirection.InputOutput;
        }

        /// <summary>
        /// 是返回值
        /// </summary>
        public bool IsReturn
        {
            get => Direction == DbParameterDirection.ReturnValue;
        }

        #endregion

        /// <summary>
        /// 参数名=值
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(102002001),Name,iValue);
        }

        /// <summary>
        /// 用于Sql的字符串(含参数名)
        /// </summary>
        /// <returns>字符串</returns>
        public string ToSqlString()
        {
            return $"{Name} = {iValue.ToSqlString()}";
        }
    }
}
