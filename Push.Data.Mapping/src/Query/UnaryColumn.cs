/*
 * Represents a unary plus or minus applied to one operand. It renders the operator keyword
 * followed by the operand, adding parentheses around a binary expression. BaseColumn's unary
 * operators and the static factories here, like DQL.Plus and DQL.Minus, create these nodes.
 */
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 一元列
    /// </summary>
    /// <remarks>
    /// 用来表示具体计算公式的项。
    /// </remarks>
    [Serializable]
    public class UnaryColumn : BaseColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">数据值</param>
        /// <param name="op">运算符</param>
        public UnaryColumn(object value, UnaryOperator op)
        {
            // The operand is stored as given and may be a column, parameter, literal or null.
            this.Value = value;
            this.Op = op;
        }

        /// <summary>
        /// 数据值
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// 运算符
        /// </summary>
        public UnaryOperator Op { get; }

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected override BaseColumn AsNew()
        {
            // The clone shares the operand; As sets the alias afterwards.
            return new UnaryColumn(Value, Op);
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
                // The track is taken from the single operand through SqlUtils on each read.
                return SqlUtils.CalcColumnTrack(Value);
            }
        }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        public override ViewColumn ToViewColumn(ITable table)
        {
            // The new view column's name comes from the alias only.
            return new ViewColumn(table,SqlUtils.CalcNewColName(Alias), Track);
        }

        #endregion

        #region ========可用性========

        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                // Availability follows the operand alone.
                return SqlUtils.IsAvailable(this.Value);
            }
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
            string value = fmt.ToValueSql(parameters, this.Value);
            // Only a BinaryColumn operand is wrapped, so Minus(Plus(a, b)) renders as the minus
            // keyword followed by (a + b), and the negation covers the whole sum. Columns and
            // values are emitted unwrapped.
            if (this.Value != null && this.Value is BinaryColumn)
            {
                value = fmt.Parentheses(value);
            }
            // No separator is added between operator and operand; the result is whatever Concat
            // produces from the two pieces.
            return fmt.Concat(fmt.Keys(this.Op), value);
        }

        #endregion

        #region ========运算========

        /// <summary>
        /// 运算: +Value
        /// </summary>
        public static UnaryColumn Plus(object value) { return new UnaryColumn(value, UnaryOperator.Plus); }
        /// <summary>
        /// 运算: -Value
        /// </summary>
        public static UnaryColumn Minus(object value) { return new UnaryColumn(value, UnaryOperator.Minus); }

        #endregion
    }
}
