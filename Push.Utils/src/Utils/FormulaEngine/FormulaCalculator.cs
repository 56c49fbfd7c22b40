/*
 * Front door to the formula engine. A formula string is tokenized by the Lexer, parsed into an
 * expression, and evaluated against an EvaluationContext that holds parameters, a null-handling
 * strategy and a function table. Every Evaluate overload forwards to the four-argument one and
 * fills the missing arguments with null. Every EvaluateBool overload evaluates the formula and
 * then collapses the Value to a bool. ExtractParameters reuses the same tokens but hands them to a
 * separate parser that collects names instead of computing anything. A fresh context is built on
 * each Evaluate call.
 */
using Push.Utils.FormulaEngine.Core;
using Push.Utils.FormulaEngine.Evaluation;
using Push.Utils.FormulaEngine.Functions;
using Push.Utils.FormulaEngine.NullHandling;
using Push.Utils.FormulaEngine.Parameters;
using System.Collections.Generic;

namespace Push.Utils.FormulaEngine
{
    /// <summary>
    /// 公式计算器
    /// </summary>
    public static class FormulaCalculator
    {

        /// <summary>
        /// 提取公式中的参数（字段名）
        /// </summary>
        /// <param name="formula">公式字符串</param>
        /// <returns>参数名列表</returns>
        public static List<string> ExtractParameters(string formula)
        {
            var lexer = new Push.Utils.FormulaEngine.Core.Lexer(formula);
            var tokens = lexer.Tokenize();
            // No evaluation happens here, so no parameter values are needed to list the names.
            var extractor = new ParameterExtractorParser(tokens);
            return extractor.Extract();
        }

        /// <summary>
        /// 计算公式
        /// </summary>
        /// <param name="formula">公式字符串</param>
        /// <returns>计算结果</returns>
        public static Value Evaluate(string formula)
        {
            return Evaluate(formula, null, null, null);
        }
        /// <summary>
        /// 计算公式
        /// </summary>
        /// <param name="formula">公式字符串</param>
        /// <param name="parameters">参数字典</param>
        public static Value Evaluate(string formula, Dictionary<string, object> parameters)
        {
            return Evaluate(formula, parameters, null, null);
        }

        /// <summary>
        /// 计算公式
        /// </summary>
        /// <param name="formula">公式字符串</param> 
        /// <param name="parameters">参数字典</param>
        /// <param name="nullStrategy">空值处理策略</param>
        public static Value Evaluate(string formula, Dictionary<string, object> parameters, INullHandlingStrategy nullStrategy)
        {
            return Evaluate(formula, parameters, nullStrategy, null);
        }
        /// <summary>
        /// 计算公式
        /// </summary>
        public static Value Evaluate(string formula, INullHandlingStrategy nullStrategy)
        {
            return Evaluate(formula, null, nullStrategy, null);
        }
        /// <summary>
        /// 计算复杂公式
        /// </summary>
        /// <param name="formula">公式字符串</param>
        /// <param name="parameters">参数字典</param>
        /// <param name="nullStrategy">空值处理策略</param>
        /// <param name="functions">内置函数</param>
        public static Value Evaluate(string formula, Dictionary<string, object> parameters, INullHandlingStrategy nullStrategy, IBuiltInFunction[] functions)
        {
            // 1. 词法分析
            var lexer = new Push.Utils.FormulaEngine.Core.Lexer(formula);
            var tokens = lexer.Tokenize();

            // 2. 语法分析
            var parser = new Parser(tokens);
            var expr = parser.Parse();

            // 3. 创建求值上下文
            var context = new EvaluationContext
            {
                Parameters = new DictionaryParameterProvider(parameters, true),
                NullStrategy = nullStrategy ?? new StrongNullStrategy()
            };

            // 4. 注册内置函数
            BuiltinFunctions.RegisterAll(context.Functions);
            // 注册定制函数
            if (functions != null)
            {
                // Custom functions go into the same table after the built-ins.
                functions.ForEach(f => context.Functions.Register(f));
            }
            // 5. 求值
            var evaluator = new ExpressionEvaluator(context);
            return evaluator.Evaluate(expr);
        }
        /// <summary>
        /// 计算布尔值公式（快捷方法）
        /// </summary>
        public static bool EvaluateBool(string formula)
        {

            var result = Evaluate(formula);
            return ToBool(result);

        }
        /// <summary>
        /// 计算布尔值公式（快捷方法）
        /// </summary>
        public static bool EvaluateBool(string formula, Dictionary<string, object> parameters)
        {
            var result = Evaluate(formula, parameters);
            return ToBool(result);
        }
        /// <summary>
        /// 计算布尔值公式（快捷方法）
        /// </summary>
        public static bool EvaluateBool(string formula, Dictionary<string, object> parameters, INullHandlingStrategy nullStrategy)
        {
            var result = Evaluate(formula, parameters, nullStrategy);
            return ToBool(result);
        }
        /// <summary>
        /// Value转换成Bool
        /// </summary>
        private static bool ToBool(Value result)
        {
            // Null is false and a boolean keeps its value. A number is true when it is non-zero,
            // so 0.5 gives true. Anything else is true only for a non-empty string.
            if (result.IsNull)
                return false;
            if (result.IsBoolean)
                return result.Bool;
            if (result.IsNumber)
                return result.Number != 0;
            return !string.IsNullOrEmpty(result.Str);
        }
    }
}
