using System;

namespace Push.Data.Query
{
    /// <summary>
    /// NULL查询条件器
    /// </summary>
    /// <remarks>
    /// 用于表示 Value IS [NOT] NULL。
    /// </remarks>
    [Serializable]
    public class IsNullCriterion : BaseCriterion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="not">取反</param>
        /// <param name="value">值</param>
        public IsNullCriterion(SqlKeys.Not not, object value)
        {
            this.Not = not;
            this.Value = value;
        }

        /// <summary>
        /// 取反
        /// </summary>
        public SqlKeys.Not Not { get; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }

        #region ========可用性========
        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                return SqlUtils.IsAvailable(Value);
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
            SqlKeys.DQL isNull = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.IsNotNull : SqlKeys.DQL.IsNull;

            return fmt.Concat(
                fmt.ToValueSql(parameters, this.Value),
                fmt.KeysSpaceL(isNull));
        }

        #endregion
    }
}
