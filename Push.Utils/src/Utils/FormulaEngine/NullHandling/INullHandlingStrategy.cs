using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.NullHandling
{
    /// <summary>
    /// 空值处理策略：二元运算任一侧为 NULL 时由策略给出结果
    /// </summary>
    public interface INullHandlingStrategy
    {
        /// <summary>
        /// Receives the operator lexeme, such as "+" or "==". At least one side is NULL.
        /// </summary>
        Value Calculate(Value left, Value right, string @operator);
    }
}
