using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 成对值条件器
    /// </summary>
    /// <remarks>
    /// 用于表示 Value1 = Value2 的条件。
    /// 例如:WHERE TABLE1.COL1=TABLE2.COL2.
    /// </remarks>
    [Serializable]
    public class BinaryCriterion : BaseCriterion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value1">值1</param>
        /// <param name="value2">值2</param>
        /// <param name="op">成对比较符号</param>
        public BinaryCriterion(object value1, object value2, BinaryCompare op)
        {
            this.Value1 = value1;
            this.Value2 = value2;
            this.Op = op;
        }
        /// <summary>
        /// 值1
        /// </summary>
        public object Value1 { get; }

        /// <summary>
        /// 值2
        /// </summary>
        public object Value2 { get; }

        /// <summary>
        /// 成对比较符号
        /// </summary>
        public BinaryCompare Op { get; }

        #region ========可用性========
        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                return SqlUtils.AllAvailable(this.Value1, this.Value2);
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
            return fmt.Concat(
                fmt.ToValueSql(parameters, this.Value1),
                fmt.KeysSpaceLR(Op),
                fmt.ToValueSql(parameters, this.Value2));
        }

        #endregion
    }
}
