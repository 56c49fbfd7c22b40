using System.Collections.Generic;
using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.Core
{
    /// <summary>
    /// 表达式树节点
    /// </summary>
    public abstract class Expression
    {
    }

    /// <summary>字面量</summary>
    public class LiteralExpression : Expression
    {
        /// <summary>
        /// Number, string, boolean and NULL literals all become this node. Keywords are matched
        /// case-insensitively in the parser.
        /// </summary>
        public LiteralExpression(Value value) { Value = value; }

        public Value Value { get; private set; }
    }

    /// <summary>参数（标识符或 [参数名]）</summary>
    public class ParameterExpression : Expression
    {
        /// <summary>
        /// Holds the identifier text or the trimmed bracket content. "[ a ]" and "a" give the same
        /// name.
        /// </summary>
        public ParameterExpression(string name) { Name = name; }

        public string Name { get; private set; }
    }

    /// <summary>一元运算（! - +）</summary>
    public class UnaryExpression : Expression
    {
        /// <summary>
        /// The parser only produces "!", "-" or "+" here. Nesting, as in "--1", yields nested
        /// nodes.
        /// </summary>
        public UnaryExpression(string @operator, Expression operand)
        {
            Operator = @operator;
            Operand = operand;
        }

        public string Operator { get; private set; }

        public Expression Operand { get; private set; }
    }

    /// <summary>二元运算</summary>
    public class BinaryExpression : Expression
    {
        /// <summary>
        /// Chains are built left-associatively: "a-b-c" gives ((a-b)-c), so 10-3-2 is 5, not 9.
        /// </summary>
        public BinaryExpression(Expression left, string @operator, Expression right)
        {
            Left = left;
            Operator = @operator;
            Right = right;
        }

        public Expression Left { get; private set; }

        public string Operator { get; private set; }

        public Expression Right { get; private set; }
    }

    /// <summary>函数调用</summary>
    public class FunctionCallExpression : Expression
    {
        /// <summary>
        /// Arguments is empty for "f()". Argument count is checked at evaluation, not here.
        /// </summary>
        public FunctionCallExpression(string name, List<Expression> arguments)
        {
            Name = name;
            Arguments = arguments;
        }

        public string Name { get; private set; }

        public List<Expression> Arguments { get; private set; }
    }
}
