/*
 * Gives the result of a binary operation involving null under weak null rules, checked in this
 * order: two nulls give null, comparisons give false, and logical operators give null. After that,
 * a one-sided null acts as zero in addition and subtraction, while multiplication, division,
 * modulo and unlisted operators give null.
 */
using Push.Utils.FormulaEngine.Evaluation;
using Push.Utils.FormulaEngine.Core;

namespace Push.Utils.FormulaEngine.NullHandling
{
    /// <summary>
    /// 弱NULL策略 - 用于 MySQL
    /// 单侧NULL在加减法中被视为 0，乘除取模返回 NULL
    /// </summary>
    public class WeakNullStrategy : INullHandlingStrategy
    {
        private static readonly string[] ComparisonOps = new string[]
        {
            "=", "==", "!=", "<>", ">", ">=", "<", "<="
        };

        private static readonly string[] LogicalOps = new string[]
        {
            "||", "&&"
        };

        public Value Calculate(Value left, Value right, string @operator)
        {
            bool leftNull = left.IsNull;
            bool rightNull = right.IsNull;

            // 两者都是null
            if (leftNull && rightNull)
                return Value.Null;

            // 比较运算返回false
            foreach (var op in ComparisonOps)
            {
                // Both-null is handled first, so NULL = NULL gives null here rather than false.
                if (op == @operator)
                    return Value.FromBool(false);
            }

            // 逻辑运算返回null
            foreach (var op in LogicalOps)
            {
                if (op == @operator)
                    return Value.Null;
            }

            // 单侧NULL：弱化为 0（加减）或保持 NULL（乘除取模）
            if (leftNull)
            {
                switch (@operator)
                {
                    // NULL + x returns x unchanged, even when x is a string.
                    case "+":   return right;
                    case "-":
                        if (right.IsNumber)
                            return Value.FromNumber(-right.Number);
                        // NULL - 5 gives -5. A non-numeric right side throws instead of returning
                        // null.
                        throw new FormulaParseException("表达式错误：NULL - 非数字");
                    case "*":
                    case "/":
                    case "%":   return Value.Null;
                }
            }
            if (rightNull)
            {
                switch (@operator)
                {
                    case "+":
                    // x + NULL and x - NULL both return x, so 5 - NULL gives 5.
                    case "-":   return left;
                    case "*":
                    case "/":
                    case "%":   return Value.Null;
                }
            }

            return Value.Null;
        }
    }
}
