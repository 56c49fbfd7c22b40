using System;


namespace Push.Data.Query
{
    /// <summary>
    /// 查询列
    /// </summary>
    /// <remarks>
    /// 通过子查询获取一个列，用来表示查询的结果。
    /// </remarks>
    [Serializable]
    public class QueryColumn : BaseColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="query">Select查询</param>
        public QueryColumn(SelectQuery query)
        {
            this.Query = query;
        }

        /// <summary>
        /// Select查询
        /// </summary>
        public SelectQuery Query { get; }

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected override BaseColumn AsNew()
        {
            return new QueryColumn(Query);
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
                return Query.Columns.IsNotEmpty() ? Query.Columns[0].Track : ColumnTrack.Empty;
            }
        }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        public override ViewColumn ToViewColumn(ITable table)
        {
            return new ViewColumn(table, SqlUtils.CalcNewColName(Alias), Track);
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
            return Query.ToInnerSql(parameters, fmt, fmt.Separator.NewLine, string.Empty);
        }

        #endregion
    }
}
