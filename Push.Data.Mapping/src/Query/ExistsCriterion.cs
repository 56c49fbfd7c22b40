using System;

namespace Push.Data.Query
{
    /// <summary>
    /// Exists查询条件器
    /// </summary>
    /// <remarks>
    /// 用于表示条件 [NOT]EXISTS [SELECT]。
    /// </remarks>
    [Serializable]
    public class ExistsCriterion : BaseCriterion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="not">取反</param>
        /// <param name="query">Select查询</param>
        public ExistsCriterion(SqlKeys.Not not, SelectQuery query)
        {
            this.Not = not;
            this.Query = query;
        }

        /// <summary>
        /// 取反
        /// </summary>
        public SqlKeys.Not Not { get; }

        /// <summary>
        /// Select查询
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
            SqlKeys.DQL exists = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.NotExists : SqlKeys.DQL.Exists;

            return fmt.Concat(
                fmt.KeysSpaceR(exists),
                query);
        }

        #endregion
    }
}
