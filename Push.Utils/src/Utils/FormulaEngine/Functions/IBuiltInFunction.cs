using System.Collections.Generic;
using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.Functions
{
    /// <summary>
    /// 内置函数接口
    /// </summary>
    public interface IBuiltInFunction
    {
        /// <summary>函数名（不区分大小写）</summary>
        string Name { get; }

        /// <summary>最少参数个数</summary>
        int MinArgs { get; }

        /// <summary>最多参数个数，-1 表示不限</summary>
        int MaxArgs { get; }

        /// <summary>
        /// Receives already-evaluated arguments, whose count the evaluator has checked against
        /// MinArgs and MaxArgs. Elements may be NULL values.
        /// </summary>
        Value Evaluate(List<Value> args);
    }
}
