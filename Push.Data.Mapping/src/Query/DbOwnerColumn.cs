/*
 * Wraps a mapped database column so it can take part in queries. It tracks the column's table and
 * field name and renders it as a table-qualified identifier.
 */
using Push.Data.Mapping;
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 默认列
    /// </summary>
    /// <remarks>
    /// 直接引用数据库表中的一个列，与具体数据表相关。
    /// </remarks>
    [Serializable]
    public class DbOwnerColumn : BaseColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="column">数据库列</param>
        public DbOwnerColumn(DbColumn column)
        {
            this.Column = column;
        }

        /// <summary>
        /// 数据库列
        /// </summary>
        public DbColumn Column { get; }

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected override BaseColumn AsNew()
        {
            // The clone wraps the same DbColumn; As then gives it its own alias.
            return new DbOwnerColumn(Column);
        }

        #endregion

        #region ========列信息追踪========

        /// <summary>
        /// 列信息追踪
        /// </summary>
        /// <remarks>
        /// 用于关联数据库中的数据列
        /// </remarks>
        public override ColumnTrack Track
        {
            get
            {
                // A new ColumnTrack is built on every read from the wrapped column's table name
                // and column name.
                return new ColumnTrack(Column.Table.Name, Column.Name);
            }
        }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        public override ViewColumn ToViewColumn(ITable table)
        {
            // Unlike the computed columns, the field name is passed to CalcNewColName along with
            // the alias.
            return new ViewColumn(table, SqlUtils.CalcNewColName(this.Alias, Column.Name), Track);
        }

        #endregion

        #region ========可用性========

        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available { get { return true; } }

        #endregion

        #region ========生成SQL语句========

        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>列的SQL语句</returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // A query alias for the table, if the formatter's naming assigned one, takes priority
            // over the table name. Either way the output is qualifier, table-column separator and
            // column name, each identifier passed through IdFormat.
            string alias = fmt.Naming.GetAlias(Column.Table);
            if (!String.IsNullOrWhiteSpace(alias))
            {
                return fmt.Concat(
                    fmt.IdFormat(alias),
                    fmt.Separator.Table_Column,
                    fmt.IdFormat(Column.Name));
            }
            else
            {
                // Without an alias the real table name qualifies the column, so this type never
                // renders a bare column name, unlike ViewColumn.
                return fmt.Concat(
                    fmt.IdFormat(Column.Table.Name),
                    fmt.Separator.Table_Column,
                    fmt.IdFormat(Column.Name));
            }
        }

        #endregion
    }
}
