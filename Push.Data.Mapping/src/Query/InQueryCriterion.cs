using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 子查询条件器
    /// </summary>
    /// <remarks>
    /// 用于表示 Value [NOT] IN(查询语句)。
    /// </remarks>
    [Serializable]
    public class InQueryCriterion : BaseCriterion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="not">取反</param>
        /// <param name="value">值</param>
        /// <param name="query">值范围查询语句</param>
        public InQueryCriterion(SqlKeys.Not not, object value, SelectQuery query)
        {
            this.Not = not;
            this.Value = value;
            this.Query = query;
        }

        /// <summary>
        /// 取反
        /// </summary>
        public SqlKeys.Not Not { get; }
        /// <summary>
        /// value
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// 值范围查询语句
        /// </summary>
        public SelectQuery Query { get; }

        #region ========可用性========
        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region ========生成SQL语句========

        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>条件器的SQL语句</returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            string query = this.Query.ToInnerSql(parameters, fmt, fmt.Separator.NewLine, string.Empty);

            SqlKeys.DQL inKey = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.NotIn : SqlKeys.DQL.In;
            return fmt.Concat(
                fmt.ToValueSql(parameters, this.Value),
                fmt.KeysSpaceLR(inKey),
                query);
        }
        #endregion
    }
}
