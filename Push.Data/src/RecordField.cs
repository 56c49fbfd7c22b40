using System;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
	/// <summary>
	/// 字段属性
	/// </summary>
    [Serializable]
	public class FieldProperties
	{
		// 构造函数
		public FieldProperties()
		{
			this.Digits = 9;
			this.CanNull = true;
            this.NotNull = false;
            this.NotClone = false;
		}

		/// <summary>
		/// 是否允许空
		/// </summary>
		public bool CanNull { get; set; }

		/// <summary>
		/// 缺省值
		/// </summary>
		public object DefValue { get; set; }

		/// <summary>
		/// 保留位数
		/// </summary>
		public int Digits { get; set; }

		/// <summary>
		/// 是否非空
		/// </summary>
		public bool NotNull { get; set; }

		/// <summary>
		/// 是否不克隆
		/// </summary>
		public bool NotClone { get; set; }

		/// <summary>
		/// 计算字段
		/// </summary>
		public string ExprCalc { get; set; }

		/// <summary>
		/// 有效性检查
		/// </summary>
		public string ExprCheck { get; set; }

		/// <summary>
		/// 有效性检查错误信息
		/// </summary>
		public string ExprCheckMsg { get; set; }
	}

    /// <summary>
    /// 动态结构
    /// </summary>
    [Serializable]
    public class RecordCustomSchema : NamedCollection<RecordField>
    {
        // 转换为固定结构
        public RecordSchema AsFixed()
        {
            RecordSchema rtnObj = new RecordSchema(this.ToArray());
            rtnObj.Description = this.Description;
            return rtnObj;
        }

        /// <summary>
        /// 字段集合说明
        /// </summary>
        public string Description { get; set; }

        public override string ToString() => this.Description;
    }

    /// <summary>
	/// 记录字段
	/// </summary>
    [Serializable]
	public class RecordField : INamedItem
	{
		// 构造函数
		public RecordField(string name, VType type)
		{
			if (name.IsEmpty()) Throw.ArguNull(nameof(name));

			this.Name = name;
			this.Type = type;
			this.Properties = new FieldProperties();
		}

		/// <summary>
		/// 字段名
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// 数据类型
		/// </summary>
		public VType Type { get; }

		/// <summary>
		/// 字段属性
		/// </summary>
		public FieldProperties Properties { get; }

        /// <summary>
        /// 字段说明
        /// </summary>
        public string Description { get; set; }

        public override string ToString()
        {
            return Fmt.Format(R.G(102004001, ""), this.Name) + this.Description;
        }
	}
}
