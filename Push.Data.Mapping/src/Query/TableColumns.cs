/*
 * Stands for all columns of one table. In SQL it renders as qualifier.*, and when re-based onto
 * another table it expands into one view column per column of the wrapped table. Tracking,
 * aliasing and single view-column conversion throw NotSupportedException, so callers must test for
 * this type and use ToViewColumns instead.
 */
using Push.Core;
using Push.Utils;
using System;
using System.Collections.Generic;

namespace Push.Data.Query
{
    /// <summary>
    /// 多个表列
    /// </summary>
    /// <remarks>
    /// 用于查询时表的全部列、合并时添加表。
    /// </remarks>
    [Serializable]
    public class TableColumns : BaseColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="table">指定的表</param>
        public TableColumns(ITable table)
        {
            this.Table = table;
        }

        /// <summary>
        /// 指定的表
        /// </summary>
        public ITable Table { get; }

        #region ========列信息追踪========

        /// <summary>
        /// 列信息追踪
        /// </summary>
        /// <remarks>
        /// 用于关联数据库中的数据列
        /// </remarks>
        /// <exception cref="System.NotSupportedException"></exception>
        public override ColumnTrack Track { get { throw new NotSupportedException(); } }

        #endregion

        #region ========可用性========

        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available { get { return true; } }

        #endregion

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        protected override BaseColumn AsNew()
        {
            // Because AsNew throws, BaseColumn.As also throws for this type, so it cannot be given
            // an alias.
            throw new NotSupportedException();
        }

        #endregion

        #region ========转换========

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public override ViewColumn ToViewColumn(ITable table)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 转换为对应的视图列集合
        /// </summary>
        /// <param name="table">指定的表</param>
        public ViewColumn[] ToViewColumns(ITable table)
        {
            List<ViewColumn> columns = new List<ViewColumn>();

            // Nested TableColumns entries are expanded recursively, so the result is a flat array.
            // Other columns convert one to one in the table's column order.
            foreach (IColumn column in this.Table.Columns)
            {
                if (column is TableColumns tableColumns)
                {
                    columns.AddRange(tableColumns.ToViewColumns(table));
                }
                else
                {
                    columns.Add(column.ToViewColumn(table));
                }
            }

            return columns.ToArray();
        }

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
            // The qualifier comes first from the formatter's naming, then from the Name of a
            // VirtualTable or DbTable. Other ITable implementations have no fallback.
            string alias = fmt.Naming.GetAlias(this.Table);
            if (String.IsNullOrWhiteSpace(alias))
            {
                if (this.Table is VirtualTable) alias = ((VirtualTable)this.Table).Name;
                else if (this.Table is Mapping.DbTable) alias = ((Mapping.DbTable)this.Table).Name;
            }
            // If no qualifier is found, a WarnException is thrown rather than rendering an
            // unqualified *.
            if (String.IsNullOrWhiteSpace(alias)) throw new WarnException(1050007, R.G(105007001, ""));
            // Only the qualifier goes through IdFormat and the star is appended literally, e.g.
            // alias T1 gives the formatted T1, the separator, then *.
            return fmt.Concat(fmt.IdFormat(alias), fmt.Separator.Table_Column, "*");
        }

        #endregion
    }
}
