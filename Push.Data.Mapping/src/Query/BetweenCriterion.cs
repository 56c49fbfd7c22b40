using System;

namespace Push.Data.Query
{
    /// <summary>
    /// BETWEEN查询区间条件器
    /// </summary>
    /// <remarks>
    /// 用于表示 Value [NOT] BETWEEN Begin AND End。
    /// </remarks>
    [Serializable]
    public class BetweenCriterion : BaseCriterion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="not">取反</param>
        /// <param name="value">值</param>
        /// <param name="begin">值下限</param>
        /// <param name="end">值上限</param>
        public BetweenCriterion(SqlKeys.Not not, object value, object begin, object end)
        {
            this.Not = not;
            this.Value = value;
            this.Begin = begin;
            this.End = end;
        }

        /// <summary>
        /// 取反
        /// </summary>
        public SqlKeys.Not Not { get; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// 值下限
        /// </summary>
        public object Begin { get; }

        /// <summary>
        /// 值上限
        /// </summary>
        public object End { get; }

        #region ========可用性========
        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                return SqlUtils.AllAvailable(Value, Begin, End);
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
            SqlKeys.DQL between = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.NotBetween : SqlKeys.DQL.Between;
            return fmt.Concat(
                fmt.ToValueSql(parameters, this.Value),
                fmt.KeysSpaceLR(between),
                fmt.ToValueSql(parameters, Begin),
                fmt.KeysSpaceLR(SqlKeys.DQL.And),
                fmt.ToValueSql(parameters, End));
        }

        #endregion

        
    }
}
