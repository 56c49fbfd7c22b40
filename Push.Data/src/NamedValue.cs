namespace Push.Data
{
	using System;
    using Push.Core;
    using Push.Utils;

    /// <summary>
    /// 分量
    /// </summary>
    [Serializable]
    public class NamedValue:INamedItem
	{
        private IValue iValue;

        /// <summary>
        /// 构建NamedValue
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="type">类型</param>
        /// <param name="value">值</param>
        public NamedValue(string name,VType type,object value)
		{
			if (name.IsEmpty()) Throw.ArguNull("name");
			Name = name;
            iValue = VHelper.NewVal(type,value);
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
        /// 类型
        /// </summary>
        public VType Type => iValue.Type;

        /// <summary>
        /// 值
        /// </summary>
        public object Value
		{
            get=>iValue.Value;
			set=>iValue.Value=value;
		}

        #endregion

        /// <summary>
        /// 返回一个表示当前对象的字符串。
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(102003001),Name,iValue);
        }
    }
}
