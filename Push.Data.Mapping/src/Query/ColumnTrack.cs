using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 列信息追踪
    /// </summary>
    /// <remarks>
    /// 用于关联数据库中的数据列
    /// </remarks>
    [Serializable]
    public class ColumnTrack
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">数据表名</param>
        /// <param name="fieldName">数据列名</param>
        public ColumnTrack(string tableName, string fieldName)
        {
            this.TableName = tableName;
            this.FieldName = fieldName;
        }

        /// <summary>
        /// 数据表名
        /// </summary>
        public string TableName { get; }

        /// <summary>
        /// 数据列名称
        /// </summary>
        public string FieldName { get; }

        /// <summary>
        /// 空值
        /// </summary>
        public static ColumnTrack Empty = new ColumnTrack(string.Empty, string.Empty);
    }
}
