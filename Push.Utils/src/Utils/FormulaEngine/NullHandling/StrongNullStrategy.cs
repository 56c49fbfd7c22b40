/*
 * Gives the result of a binary operation involving null under strong null rules. Any comparison
 * operator yields false, and every other operator, including arithmetic and logical ones, yields
 * null. The operand values themselves are never inspected.
 */
using Push.Utils.FormulaEngine.Evaluation;
using Push.Utils.FormulaEngine.Core;

namespace Push.Utils.FormulaEngine.NullHandling
{
    /// <summary>
    /// 强NULL策略 - 用于 SQLServer/KingBase/Oracle/DM/GBase
    /// NULL 参与的比较运算返回 false，其他运算返回 NULL
    /// </summary>
    public class StrongNullStrategy : INullHandlingStrategy
    {
        /// <summary>
        /// 产生布尔结果的比较运算符（这些运算的结果仍然是布尔值）
        /// </summary>
        private static readonly string[] ComparisonOps = new string[]
        {
            "=", "==", "!=", "<>", ">", ">=", "<", "<="
        };

        public Value Calculate(Value left, Value right, string @operator)
        {
            // Operators are matched by exact, case-sensitive text.
            foreach (var op in ComparisonOps)
            {
                if (op == @operator)
                    return Value.FromBool(false);
            }
            return Value.Null;
        }
    }
}
