/*
 * Represents one arithmetic operation on two operands, which may be columns, parameters or plain
 * values, and renders it as SQL. The BaseColumn operator overloads and the static factories here
 * create the nodes, and nested BinaryColumn instances form expression trees. ToSqlString renders
 * both operands first, then adds parentheses only where operator precedence would otherwise change
 * the meaning. A plus whose operands include text is rendered as a string concatenation through
 * the formatter.
 */
using Push.Core;
using Push.Data.Mapping;
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 二元列
    /// </summary>
    /// <remarks>
    /// 用来表示具体计算公式的项。
    /// </remarks>
    [Serializable]
    public class BinaryColumn : BaseColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value1">值1</param>
        /// <param name="value2">值2</param>
        /// <param name="op">运算符</param>
        public BinaryColumn(object value1, object value2, BinaryOperator op)
        {
            // Operands are kept by reference without validation. Null operands are accepted;
            // IsStrConact and the parenthesis checks skip them.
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
        /// 运算符
        /// </summary>
        public BinaryOperator Op { get; }

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected override BaseColumn AsNew()
        {
            // The clone shares the same operand objects; only the alias differs after As sets it.
            return new BinaryColumn(this.Value1, this.Value2, this.Op);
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
                // The track is computed on each read from both operands by SqlUtils and is not
                // cached.
                return SqlUtils.CalcColumnTrack(Value1, Value2);
            }
        }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        public override ViewColumn ToViewColumn(ITable table)
        {
            // Only the alias is passed to CalcNewColName, because a computed column has no field
            // name of its own.
            return new ViewColumn(table, SqlUtils.CalcNewColName(this.Alias), Track);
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
                // Uses AnyAvailable over the two operands, unlike BinaryCriterion, which uses
                // AllAvailable.
                return SqlUtils.AnyAvailable(Value1, Value2);
            }
        }

        #endregion

        #region ========生成SQL语句========

        /// <summary>
        /// 是否字符串链接
        /// </summary>
        public bool IsStrConact
        {
            get
            {
                // Only a Plus can become a string concatenation; every other operator returns
                // false.
                if (this.Op == BinaryOperator.Plus)
                {
                    foreach (object obj in new object[] { Value1, Value2 })
                    {
                        if (obj != null)
                        {
                            // An operand counts as text when it is a string literal, a DbColumn of
                            // a character type, a string-typed ValueParameter, or a nested
                            // BinaryColumn that is itself a concatenation. Through that recursion,
                            // ('a' + x) + y is treated as text at every level. Any other operand
                            // kind counts as non-text.
                            if (obj.GetType() == typeof(string)) return true;
                            if (obj is DbColumn dc)
                            {
                                if (dc.Type == DType.Text || dc.Type == DType.VarChar || dc.Type == DType.NText || dc.Type == DType.NVarChar || dc.Type == DType.Char || dc.Type == DType.NChar) return true;
                            }
                            if (obj is ValueParameter vp)
                            {
                                if (vp.Type == VType.String) return true;
                            }
                            if (obj is BinaryColumn bc)
                            {
                                if (bc.IsStrConact) return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>列的SQL语句</returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // Both operands are rendered before the branch, so their parameters are added to the
            // collection left to right whichever form is chosen.
            string value1 = fmt.ToValueSql(parameters, this.Value1);
            string value2 = fmt.ToValueSql(parameters, this.Value2);

            if (!IsStrConact)
            {
                // Minus guards only the right side. a - (b + c) must keep its parentheses, while
                // (a + b) - c renders as a + b - c, which means the same.
                if (this.Op == BinaryOperator.Minus)
                {
                    if (this.Value2 != null && this.Value2 is BinaryColumn)
                    {
                        BinaryColumn v2 = this.Value2 as BinaryColumn;
                        if (v2.Op == BinaryOperator.Minus || v2.Op == BinaryOperator.Plus) value2 = fmt.Parentheses(value2);
                    }
                }
                else if (this.Op == BinaryOperator.Multiply)
                {
                    // For multiplication, a nested operand other than a multiplication is wrapped,
                    // e.g. Multiply(Plus(a, b), c) renders as (a + b) * c. A nested division is
                    // wrapped as well.
                    if (this.Value1 != null && this.Value1 is BinaryColumn)
                    {
                        BinaryColumn v1 = this.Value1 as BinaryColumn;
                        if (v1.Op != BinaryOperator.Multiply) value1 = fmt.Parentheses(value1);
                    }
                    if (this.Value2 != null && this.Value2 is BinaryColumn)
                    {
                        BinaryColumn v2 = this.Value2 as BinaryColumn;
                        if (v2.Op != BinaryOperator.Multiply) value2 = fmt.Parentheses(value2);
                    }
                }
                else if (this.Op == BinaryOperator.Divide || this.Op == BinaryOperator.Modulus)
                {
                    // Division and modulus wrap every nested BinaryColumn on both sides, so
                    // Divide(a, Divide(b, c)) keeps a / (b / c).
                    if (this.Value1 != null && this.Value1 is BinaryColumn)
                    {
                        value1 = fmt.Parentheses(value1);
                    }
                    if (this.Value2 != null && this.Value2 is BinaryColumn)
                    {
                        value2 = fmt.Parentheses(value2);
                    }
                }
                // Plus adds no parentheses, since a + (b - c) equals a + b - c. UnaryColumn
                // operands are never wrapped here.
                return fmt.Concat(value1, fmt.KeysSpaceLR(Op), value2);
            }
            // The concatenation path skips all parenthesis rules and leaves the concatenation
            // syntax to StrConcat.
            return fmt.StrConcat(value1, value2);
        }

        #endregion

        #region ========运算========

        /// <summary>
        /// 运算: Value1 Plus(+) Value2
        /// </summary>
        public static BinaryColumn Plus(object value1, object value2)
        {
            // These factories back the BaseColumn operator overloads and build the same nodes as
            // DQL.Plus, DQL.Minus, DQL.Mul, DQL.Div and DQL.Mod.
            return new BinaryColumn(value1, value2, BinaryOperator.Plus);
        }
        /// <summary>
        /// 运算: Value1 Minus(-) Value2
        /// </summary>
        public static BinaryColumn Minus(object value1, object value2)
        {
            return new BinaryColumn(value1, value2, BinaryOperator.Minus);
        }
        /// <summary>
        /// 运算: Value1 Multiply(*) Value2
        /// </summary>
        public static BinaryColumn Multiply(object value1, object value2)
        {
            return new BinaryColumn(value1, value2, BinaryOperator.Multiply);
        }
        /// <summary>
        /// 运算: Value1 Divide(/) Value2
        /// </summary>
        public static BinaryColumn Divide(object value1, object value2)
        {
            return new BinaryColumn(value1, value2, BinaryOperator.Divide);
        }
        /// <summary>
        /// 运算: Value1 Modulus(%) Value2
        /// </summary>
        public static BinaryColumn Modulus(object value1, object value2)
        {
            return new BinaryColumn(value1, value2, BinaryOperator.Modulus);
        }

        #endregion
    }
}
