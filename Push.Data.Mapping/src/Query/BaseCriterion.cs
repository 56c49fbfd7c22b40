using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 基础条件器
    /// </summary>
    [Serializable]
    public abstract class BaseCriterion : ICriterion
    {
        #region ========可用性========

        /// <summary>
        /// 可用性判断
        /// </summary>
        public abstract bool Available { get; }

        #endregion

        #region ========生成SQL语句========

        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>条件器的SQL语句</returns>
        public abstract string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt);

        #endregion

        #region ========运算符重载========

        /// <summary>
        /// 运算符重载 AND
        /// </summary>
        public static JunctionCriterion operator &(BaseCriterion c1, BaseCriterion c2)
        {
            return DQL.And(c1, c2);
        }

        /// <summary>
        /// 运算符重载 OR
        /// </summary>
        public static JunctionCriterion operator |(BaseCriterion c1, BaseCriterion c2)
        {
            return DQL.Or(c1, c2);
        }

        /// <summary>
        /// 运算符重载 NOT
        /// </summary>
        public static NotCriterion operator !(BaseCriterion c1)
        {
            return DQL.Not(c1);
        }

        #endregion
    }
}
