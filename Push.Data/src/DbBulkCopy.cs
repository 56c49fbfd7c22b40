namespace Push.Data
{
    using System;
    using System.Data;

    /// <summary>
    /// 数据库大批量复制
    /// </summary>
    [Serializable]
    public class DbBulkCopy
    {
        /// <summary>
        /// 构建DbBulkCopy
        /// </summary>
        public DbBulkCopy()
        {
            TimeOut = 100;
        }

        /// <summary>
        /// 构建DbBulkCopy
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="dataTable">数据表</param>
        public DbBulkCopy(string tableName,DataTable dataTable) : this()
        {
            this.DataTable = dataTable;
            this.TableName = tableName;
            this.KeepIdentity = false;
            this.KeepNulls = false;
        }

        #region Value members

        /// <summary>
        /// 超时
        /// </summary>
        public int TimeOut
        {
            get;
            set;
        }

        /// <summary>
        /// 数据表
        /// </summary>
        public DataTable DataTable
        {
            get;
            set;
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get;
            set;
        }

        /// <summary>
        /// 保留标识列
        /// </summary>
        public bool KeepIdentity
        {
            get;
            set;
        }

        /// <summary>
        /// 保留空值
        /// </summary>
        public bool KeepNulls
        {
            get;
            set;
        }

        #endregion
    }
}
