namespace Push.Data
{
	using System;

    /// <summary>
    /// 外部的数据字典的列
    /// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class ExternDDColumnAttribute : Attribute
	{
		/// <summary>
		/// 构建ExternDDColumnAttribute
		/// </summary>
		/// <param name="column">字段</param>
		public ExternDDColumnAttribute(string column)
		{
			Column = column;
		}

		/// <summary>
		/// 字段
		/// </summary>
		public string Column
		{
			get;
		}
	}
}
