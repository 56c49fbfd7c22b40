using System;
using System.Collections.Generic;
using Push.Utils.FormulaEngine.Core;
using Push.Utils.FormulaEngine.Functions;

namespace Push.Utils.FormulaEngine.Evaluation
{
    /// <summary>
    /// 表达式求值器：任一操作数为 NULL 的二元运算交给上下文的空值策略
    /// </summary>
    public class ExpressionEvaluator
    {
        private readonly EvaluationContext _context;

        public ExpressionEvaluator(EvaluationContext context)
        {
            _context = context;
        }

        public Value Evaluate(Expression expr)
        {
            if (expr is LiteralExpression literal)
                return literal.Value;
            if (expr is ParameterExpression parameter)
                return _context.Parameters != null ? _context.Parameters.GetParameter(parameter.Name) : Value.Null;
            if (expr is UnaryExpression unary)
                return EvaluateUnary(unary.Operator, Evaluate(unary.Operand));
            if (expr is BinaryExpression binary)
                return EvaluateBinary(Evaluate(binary.Left), binary.Operator, Evaluate(binary.Right));
            if (expr is FunctionCallExpression call)
                return EvaluateCall(call);
            throw new FormulaParseException("表达式错误：未知的表达式节点");
        }

        private Value EvaluateUnary(string op, Value operand)
        {
            // Unary operators on NULL give NULL without consulting the strategy.
            if (operand.IsNull)
                return Value.Null;
            if (op == "!")
                return Value.FromBool(!ToBool(operand));
            // Unary "+" also requires a number: +"a" throws.
            if (!operand.IsNumber)
                throw new FormulaParseException(string.Format("表达式错误：{0} 非数字", op));
            return Value.FromNumber(op == "-" ? -operand.Number : operand.Number);
        }

        private Value EvaluateBinary(Value left, string op, Value right)
        {
            // Any binary operator with a NULL side, comparisons included, is delegated. A null
            // NullStrategy throws NullReferenceException here.
            if (left.IsNull || right.IsNull)
                return _context.NullStrategy.Calculate(left, right, op);

            switch (op)
            {
                case "+":
                    if (left.IsNumber && right.IsNumber)
                        return Value.FromNumber(left.Number + right.Number);
                    // If either side is not a number, "+" concatenates text: 1+"a" gives "1a", and
                    // true+1 gives "true1".
                    return Value.FromString(left.ToString() + right.ToString());
                case "-":
                    return Value.FromNumber(ToNumber(left, op) - ToNumber(right, op));
                case "*":
                    return Value.FromNumber(ToNumber(left, op) * ToNumber(right, op));
                case "/":
                    // Decimal division by zero throws DivideByZeroException rather than
                    // FormulaParseException. So does "%".
                    return Value.FromNumber(ToNumber(left, op) / ToNumber(right, op));
                case "%":
                    return Value.FromNumber(ToNumber(left, op) % ToNumber(right, op));
                case "=":
                case "==":
                    return Value.FromBool(Compare(left, right) == 0);
                case "!=":
                case "<>":
                    return Value.FromBool(Compare(left, right) != 0);
                case ">":
                    return Value.FromBool(Compare(left, right) > 0);
                case ">=":
                    return Value.FromBool(Compare(left, right) >= 0);
                case "<":
                    return Value.FromBool(Compare(left, right) < 0);
                case "<=":
                    return Value.FromBool(Compare(left, right) <= 0);
                case "&&":
                    return Value.FromBool(ToBool(left) && ToBool(right));
                case "||":
                    return Value.FromBool(ToBool(left) || ToBool(right));
            }
            throw new FormulaParseException(string.Format("表达式错误：未知运算符 {0}", op));
        }

        private Value EvaluateCall(FunctionCallExpression call)
        {
            IBuiltInFunction func;
            if (!_context.Functions.TryGet(call.Name, out func))
                throw new FormulaParseException(string.Format("表达式错误：未知函数 {0}", call.Name));

            int count = call.Arguments.Count;
            // MaxArgs -1 means no upper limit. The count is checked before any argument is
            // evaluated.
            if (count < func.MinArgs || (func.MaxArgs >= 0 && count > func.MaxArgs))
                throw new FormulaParseException(string.Format("表达式错误：函数 {0} 的参数个数 {1} 不正确", call.Name, count));

            var args = new List<Value>();
            foreach (Expression arg in call.Arguments)
                args.Add(Evaluate(arg));
            return func.Evaluate(args);
        }

        private static decimal ToNumber(Value value, string op)
        {
            if (!value.IsNumber)
                throw new FormulaParseException(string.Format("表达式错误：{0} 非数字", op));
            return value.Number;
        }

        private static int Compare(Value left, Value right)
        {
            if (left.IsNumber && right.IsNumber)
                return left.Number.CompareTo(right.Number);
            // If either side is a date, both sides go through ResolveDate before comparing.
            if (left.IsDate || right.IsDate)
                return BuiltinFunctions.ResolveDate(left).CompareTo(BuiltinFunctions.ResolveDate(right));
            if (left.IsBoolean && right.IsBoolean)
                return left.Bool.CompareTo(right.Bool);
            // Mixed kinds fall back to ordinal text comparison: 10 vs "9" compares "10" with "9",
            // so 10 is less.
            return string.CompareOrdinal(left.ToString(), right.ToString());
        }

        private static bool ToBool(Value value)
        {
            if (value.IsBoolean)
                return value.Bool;
            if (value.IsNumber)
                return value.Number != 0;
            // Any non-empty string is true, including "false". Dates are always true.
            return !string.IsNullOrEmpty(value.ToString());
        }
    }
}
