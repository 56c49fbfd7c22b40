using Push.Utils.FormulaEngine.Functions;
using Push.Utils.FormulaEngine.NullHandling;
using Push.Utils.FormulaEngine.Parameters;

namespace Push.Utils.FormulaEngine.Evaluation
{
    /// <summary>
    /// 求值上下文：参数、空值策略、函数
    /// </summary>
    public class EvaluationContext
    {
        /// <summary>
        /// Parameters and NullStrategy start null. NullStrategy must be set before any binary
        /// operation with a NULL operand.
        /// </summary>
        public EvaluationContext()
        {
            Functions = new FunctionRegistry();
        }

        public IParameterProvider Parameters { get; set; }

        public INullHandlingStrategy NullStrategy { get; set; }

        public FunctionRegistry Functions { get; private set; }
    }
}
