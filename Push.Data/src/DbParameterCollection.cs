namespace Push.Data
{
	using System;

    /// <summary>
    /// 数据库参数命令的集合
    /// </summary>
    [Serializable]
    public class DbParameterCollection : NamedCollection<DbParameter>
    {
        /// <summary>
        /// 构建DbParameterCollection
        /// </summary>
        public DbParameterCollection()
        {
        }
    }
}
