/*
 * Abstract base for every query column. Subclasses supply cloning, origin tracking, re-basing onto
 * another table, availability and SQL rendering. This class adds aliasing and operator overloads
 * that turn C# expressions into expression trees. Arithmetic operators build UnaryColumn or
 * BinaryColumn nodes and comparison operators build BinaryCriterion nodes, so (a + 1) * b > 10
 * becomes a tree that is rendered later through ToSqlString with a parameter collection and an
 * ISqlFormatter. Nothing is evaluated in C#: operands are stored as given, and literal objects may
 * sit on either side.
 */
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 基础列
    /// </summary>
    [Serializable]
    public abstract class BaseColumn : IColumn
    {
        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected abstract BaseColumn AsNew();

        #endregion

        #region ========列信息追踪========

        /// <summary>
        /// 列信息追踪
        /// </summary>
        /// <remarks>
        /// 用于关联数据库中的数据列
        /// </remarks>
        public abstract ColumnTrack Track { get; }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        /// <remarks>
        /// 转换为相对于目标表的新的列，可能会结合参数alias指定的别名。
        /// <br>用途：</br>
        /// 1、合并、链接及子查询作为查询基础时，用于处理列的逻辑关系。
        /// </remarks>
        public abstract ViewColumn ToViewColumn(ITable table);

        #endregion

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
        /// <returns>列的SQL语句</returns>
        public abstract string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt);

        #endregion

        #region ========别名========

        /// <summary>
        /// SQL别名
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// 使用SQL别名克隆一个新的列。
        /// </summary>
        /// <param name="alias">SQL别名</param>
        public BaseColumn As(string alias)
        {
            // AsNew builds a copy without an alias and the alias is set on the copy only, so the
            // receiver keeps its own alias and can be reused. Subclasses whose AsNew throws
            // NotSupportedException, such as ALLColumns and TableColumns, cannot be aliased this
            // way.
            BaseColumn cloned = AsNew();
            // Alias has a private setter, so As is the only place in this hierarchy that assigns
            // it; subclasses only read it when computing view-column names.
            cloned.Alias = alias;
            return cloned;
        }

        #endregion

        #region ========运算符重载========

        /// <summary>
        /// 运算符重载 +
        /// </summary>
        public static UnaryColumn operator +(BaseColumn column)
        {
            // Unary plus and unary minus both produce a UnaryColumn, which parenthesizes a
            // BinaryColumn operand when rendered.
            return UnaryColumn.Plus(column);
        }
        /// <summary>
        /// 运算符重载 -
        /// </summary>
        public static UnaryColumn operator -(BaseColumn column)
        {
            return UnaryColumn.Minus(column);
        }

        /// <summary>
        /// 运算符重载 +
        /// </summary>
        public static BinaryColumn operator +(BaseColumn column1, BaseColumn column2)
        {
            // When both sides are columns this overload is chosen, and mixed cases fall to the
            // object overloads below. The result is a new node that references both operands, not
            // a computed value. If either operand is text, BinaryColumn renders a string
            // concatenation instead of a plus sign.
            return BinaryColumn.Plus(column1, column2);
        }
        /// <summary>
        /// 运算符重载 +
        /// </summary>
        public static BinaryColumn operator +(BaseColumn column, object value)
        {
            // The object overloads let a literal or parameter appear on either side while keeping
            // operand order, so col + 1 stores (col, 1) and 1 + col stores (1, col).
            return BinaryColumn.Plus(column, value);
        }
        /// <summary>
        /// 运算符重载 +
        /// </summary>
        public static BinaryColumn operator +(object value, BaseColumn column)
        {
            return BinaryColumn.Plus(value, column);
        }

        /// <summary>
        /// 运算符重载 -
        /// </summary>
        public static BinaryColumn operator -(BaseColumn column1, BaseColumn column2)
        {
            // Operand order matters for minus: 5 - col builds Minus(5, col), which is rendered as
            // 5 - col and never as col - 5.
            return BinaryColumn.Minus(column1, column2);
        }
        /// <summary>
        /// 运算符重载 -
        /// </summary>
        public static BinaryColumn operator -(BaseColumn column, object value)
        {
            return BinaryColumn.Minus(column, value);
        }
        /// <summary>
        /// 运算符重载 -
        /// </summary>
        public static BinaryColumn operator -(object value, BaseColumn column)
        {
            return BinaryColumn.Minus(value, column);
        }

        /// <summary>
        /// 运算符重载 *
        /// </summary>
        public static BinaryColumn operator *(BaseColumn column1, BaseColumn column2)
        {
            // Multiplication parenthesizes a BinaryColumn operand that is not itself a
            // multiplication, so (a + b) * c keeps its grouping in the SQL text.
            return BinaryColumn.Multiply(column1, column2);
        }
        /// <summary>
        /// 运算符重载 *
        /// </summary>
        public static BinaryColumn operator *(BaseColumn column, object value)
        {
            return BinaryColumn.Multiply(column, value);
        }
        /// <summary>
        /// 运算符重载 *
        /// </summary>
        public static BinaryColumn operator *(object value, BaseColumn column)
        {
            return BinaryColumn.Multiply(value, column);
        }

        /// <summary>
        /// 运算符重载 /
        /// </summary>
        public static BinaryColumn operator /(BaseColumn column1, BaseColumn column2)
        {
            // Division and modulus parenthesize any BinaryColumn operand, so a / (b * c) keeps its
            // grouping.
            return BinaryColumn.Divide(column1, column2);
        }
        /// <summary>
        /// 运算符重载 /
        /// </summary>
        public static BinaryColumn operator /(BaseColumn column, object value)
        {
            return BinaryColumn.Divide(column, value);
        }
        /// <summary>
        /// 运算符重载 /
        /// </summary>
        public static BinaryColumn operator /(object value, BaseColumn column)
        {
            return BinaryColumn.Divide(value, column);
        }

        /// <summary>
        /// 运算符重载 %
        /// </summary>
        public static BinaryColumn operator %(BaseColumn column1, BaseColumn column2)
        {
            return BinaryColumn.Modulus(column1, column2);
        }
        /// <summary>
        /// 运算符重载 %
        /// </summary>
        public static BinaryColumn operator %(BaseColumn column, object value)
        {
            return BinaryColumn.Modulus(column, value);
        }
        /// <summary>
        /// 运算符重载 %
        /// </summary>
        public static BinaryColumn operator %(object value, BaseColumn column)
        {
            return BinaryColumn.Modulus(value, column);
        }

        /// <summary>
        /// 运算符重载 =
        /// </summary>
        public static BinaryCriterion operator ==(BaseColumn column1, BaseColumn column2)
        {
            // Equality does not compare columns in C#. It returns a BinaryCriterion with
            // BinaryCompare.Equal, which later renders as a SQL comparison. Code that needs
            // reference identity between columns must use Equals or object.ReferenceEquals instead
            // of ==.
            return new BinaryCriterion(column1, column2, BinaryCompare.Equal);
        }
        /// <summary>
        /// 运算符重载 =
        /// </summary>
        public static BinaryCriterion operator ==(BaseColumn column, object value)
        {
            return new BinaryCriterion(column, value, BinaryCompare.Equal);
        }
        /// <summary>
        /// 运算符重载 =
        /// </summary>
        public static BinaryCriterion operator ==(object value, BaseColumn column)
        {
            return new BinaryCriterion(value, column, BinaryCompare.Equal);
        }

        /// <summary>
        /// 运算符重载 !=
        /// </summary>
        public static BinaryCriterion operator !=(BaseColumn column1, BaseColumn column2)
        {
            // != builds a NotEqual criterion. C# requires it to be defined together with ==, and
            // like == it never yields a bool.
            return new BinaryCriterion(column1, column2, BinaryCompare.NotEqual);
        }
        /// <summary>
        /// 运算符重载 !=
        /// </summary>
        public static BinaryCriterion operator !=(BaseColumn column, object value)
        {
            return new BinaryCriterion(column, value, BinaryCompare.NotEqual);
        }
        /// <summary>
        /// 运算符重载 !=
        /// </summary>
        public static BinaryCriterion operator !=(object value, BaseColumn column)
        {
            return new BinaryCriterion(value, column, BinaryCompare.NotEqual);
        }

        /// <summary>
        /// 运算符重载 >
        /// </summary>
        public static BinaryCriterion operator >(BaseColumn column1, BaseColumn column2)
        {
            // The ordering comparisons come in the pairs C# requires (> with <, >= with <=). Each
            // form only records the operands and the comparison kind, e.g. col > 10 becomes
            // BinaryCriterion(col, 10, Greater).
            return new BinaryCriterion(column1, column2, BinaryCompare.Greater);
        }
        /// <summary>
        /// 运算符重载 >
        /// </summary>
        public static BinaryCriterion operator >(BaseColumn column, object value)
        {
            return new BinaryCriterion(column, value, BinaryCompare.Greater);
        }
        /// <summary>
        /// 运算符重载 >
        /// </summary>
        public static BinaryCriterion operator >(object value, BaseColumn column)
        {
            // With the literal on the left, 10 > col keeps that order and stores (10, col,
            // Greater) rather than flipping to col < 10.
            return new BinaryCriterion(value, column, BinaryCompare.Greater);
        }

        /// <summary>
        /// 运算符重载 >=
        /// </summary>
        public static BinaryCriterion operator >=(BaseColumn column1, BaseColumn column2)
        {
            return new BinaryCriterion(column1, column2, BinaryCompare.GreaterEqual);
        }
        /// <summary>
        /// 运算符重载 >=
        /// </summary>
        public static BinaryCriterion operator >=(BaseColumn column, object value)
        {
            return new BinaryCriterion(column, value, BinaryCompare.GreaterEqual);
        }
        /// <summary>
        /// 运算符重载 >=
        /// </summary>
        public static BinaryCriterion operator >=(object value, BaseColumn column)
        {
            return new BinaryCriterion(value, column, BinaryCompare.GreaterEqual);
        }

        /// <summary>
        /// 运算符重载 &lt;
        /// </summary>
        public static BinaryCriterion operator <(BaseColumn column1, BaseColumn column2)
        {
            return new BinaryCriterion(column1, column2, BinaryCompare.Less);
        }
        /// <summary>
        /// 运算符重载 &lt;
        /// </summary>
        public static BinaryCriterion operator <(BaseColumn column, object value)
        {
            return new BinaryCriterion(column, value, BinaryCompare.Less);
        }
        /// <summary>
        /// 运算符重载 &lt;
        /// </summary>
        public static BinaryCriterion operator <(object value, BaseColumn column)
        {
            return new BinaryCriterion(value, column, BinaryCompare.Less);
        }

        /// <summary>
        /// 运算符重载 &lt;=
        /// </summary>
        public static BinaryCriterion operator <=(BaseColumn column1, BaseColumn column2)
        {
            return new BinaryCriterion(column1, column2, BinaryCompare.LessEqual);
        }
        /// <summary>
        /// 运算符重载 &lt;=
        /// </summary>
        public static BinaryCriterion operator <=(BaseColumn column, object value)
        {
            return new BinaryCriterion(column, value, BinaryCompare.LessEqual);
        }
        /// <summary>
        /// 运算符重载 &lt;=
        /// </summary>
        public static BinaryCriterion operator <=(object value, BaseColumn column)
        {
            return new BinaryCriterion(value, column, BinaryCompare.LessEqual);
        }

        #endregion

        #region ========虚OBJECT方法========

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj">obj</param>
        public override bool Equals(object obj)
        {
            // Equals and GetHashCode keep object's reference-based behavior, because the
            // overloaded == and != build criteria instead of testing equality. Columns used as
            // keys in hash-based collections are therefore matched by instance.
            return base.Equals(obj);
        }
        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
