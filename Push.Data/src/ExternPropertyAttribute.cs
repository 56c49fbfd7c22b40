namespace Push.Data
{
	using System;

    /// <summary>
    /// 调用外部(关联,级联)的数据表的字段来实现相关属性
    /// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class ExternPropertyAttribute:Attribute
	{
        /// <summary>
        /// 构建ExternPropertyAttribute
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="alias">别名</param>
        /// <param name="column">列名</param>
        public ExternPropertyAttribute(string table,string alias,string column)
        {
            Table = table;
            Alias = alias;
            Column = column;
        }

        /// <summary>
        /// 构建ExternPropertyAttribute
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="column">列名</param>
		public ExternPropertyAttribute(string table,string column):this(table,string.Empty,column)
        {
        }

        /// <summary>
        /// 构建ExternPropertyAttribute
        /// </summary>
        /// <param name="table">表名</param>
		public ExternPropertyAttribute(string table):this(table,string.Empty,string.Empty)
        {
        }

        #region Value members

        /// <summary>
        /// 表名
        /// </summary>
        public string Table
        {
            get;
        }

        /// <summary>
        /// 别名
        /// </summary>
        public string Alias
        {
            get;
        }

        /// <summary>
        /// 字段
        /// </summary>
        public string Column
        {
            get;
        }

        #endregion
    }
}
