/*
 * Represents a column seen through a derived table, such as a subquery, union or join source. It
 * holds the target table, a column name within it and the track of the underlying database column.
 * Other columns produce these through ToViewColumn. A ViewColumn can itself be re-based onto a
 * further table, and its track is passed through unchanged, so the original database column stays
 * known across any number of levels.
 */
using Push.Core;
using Push.Utils;
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 视图列
    /// </summary>
    /// <remarks>
    /// 相对于指定表时，都将被转换为视图列，它们的转换会将相对于原底层表的关系转换为相对指定表的关系，此过程会产生新的视图列。
    /// <br>使用:</br>
    /// 1.不需要手动创建ViewColumn对象。
    /// </remarks>
    [Serializable]
    public class ViewColumn : BaseColumn, INamedItem
    {
        #region ========构造函数========

        //列信息追踪
        private ColumnTrack track;

        /// <summary>
        /// 构造函数(内部使用)
        /// </summary>
        internal ViewColumn(ITable table, string name, ColumnTrack track)
        {
            this.Table = table;
            this.Name = name;
            // The track is stored as given, without copying.
            this.track = track;
        }
        #endregion

        /// <summary>
        /// 视图表
        /// </summary>
        public ITable Table { get; }

        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; }

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected override BaseColumn AsNew()
        {
            // The clone keeps table, name and track; As then sets the alias.
            return new ViewColumn(Table, Name, Track);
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
                return track;
            }
        }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        public override ViewColumn ToViewColumn(ITable table)
        {
            // Re-basing moves the column to the given table, names it from the alias and the
            // current name, and carries the same track forward.
            return new ViewColumn(table, SqlUtils.CalcNewColName(Alias, Name), Track);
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
            string alias = fmt.Naming.GetAlias(this.Table);
            // With a table alias the output is alias, separator and name. Without one, only the
            // formatted name is emitted, with no table qualifier.
            if (!String.IsNullOrWhiteSpace(alias))
            {
                return fmt.Concat(
                    fmt.IdFormat(alias),
                    fmt.Separator.Table_Column,
                    fmt.IdFormat(Name));
            }
            else
            {
                return fmt.IdFormat(Name);
            }
        }

        #endregion

        #region ========toString========
        /// <summary>
        /// toString
        /// </summary>
        public override string ToString()
        {
            INamedItem item = this as INamedItem;
            // The display text is built from a resource template and the column name read through
            // INamedItem.
            return Fmt.Format(R.G(105001001, ""), item.Name);
        }
        #endregion
    }
}
