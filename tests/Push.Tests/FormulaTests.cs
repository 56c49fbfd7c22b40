using System.Collections.Generic;
using Push.Utils;
using Push.Utils.FormulaEngine;
using Push.Utils.FormulaEngine.Core;
using Push.Utils.FormulaEngine.NullHandling;
using Xunit;

namespace Push.Tests
{
    public class FormulaTests
    {
        private static readonly Dictionary<string, object> Order = new Dictionary<string, object>
        {
            { "Qty", 3 }, { "Price", 2.5m }, { "Name", "abc" }, { "Note", null }
        };

        [Fact]
        public void EvaluatesArithmeticWithParametersAndPrecedence()
        {
            var v = FormulaCalculator.Evaluate("([qty] * price + 2) / 4 - -1", Order);
            Assert.True(v.IsNumber);
            Assert.Equal(3.375m, v.Number);
        }

        [Fact]
        public void EvaluatesComparisonAndLogic()
        {
            Assert.True(FormulaCalculator.EvaluateBool("[Qty] >= 3 && Name == 'abc' || false", Order));
            Assert.False(FormulaCalculator.EvaluateBool("!(Price > 2) || Name <> 'abc'", Order));
        }

        [Fact]
        public void CallsBuiltInFunctions()
        {
            Assert.Equal("AB-3", FormulaCalculator.Evaluate("Left(Upper(Name), 2) + '-' + Len(Name)", Order).Str);
            Assert.Equal(3.33m, FormulaCalculator.Evaluate("round(10 / 3, 2)").Number);
            Assert.Equal(5m, FormulaCalculator.Evaluate("Max(1, NULL, 5, Qty)", Order).Number);
            Assert.Equal("none", FormulaCalculator.Evaluate("IsNull(Note, 'none')", Order).Str);
        }

        [Fact]
        public void NullStrategiesDecideNullOperands()
        {
            Assert.True(FormulaCalculator.Evaluate("Note + 1", Order).IsNull);
            Assert.False(FormulaCalculator.EvaluateBool("Note = NULL", Order));
            Assert.Equal(1m, FormulaCalculator.Evaluate("Note + 1", Order, new WeakNullStrategy()).Number);
            Assert.Equal(-5m, FormulaCalculator.Evaluate("NULL - 5", new WeakNullStrategy()).Number);
            Assert.Throws<FormulaParseException>(() => FormulaCalculator.Evaluate("NULL - 'x'", new WeakNullStrategy()));
        }

        [Theory]
        [InlineData("1 + * 2")]
        [InlineData("Round(1")]
        [InlineData("'open")]
        [InlineData("1 # 2")]
        [InlineData("Nope(1)")]
        [InlineData("Abs(1, 2)")]
        public void SyntaxErrorsThrowFormulaParseException(string formula)
        {
            Assert.Throws<FormulaParseException>(() => FormulaCalculator.Evaluate(formula));
        }

        [Fact]
        public void ExtractsParametersButNotFunctionsOrLiterals()
        {
            var names = FormulaCalculator.ExtractParameters("Round([Qty] * Price, 2) + IsNull(Note, 0) + Qty + NULL");
            names.Sort();
            Assert.Equal(new[] { "Note", "Price", "Qty" }, names);
        }
    }

    public class CalculatorTests
    {
        [Fact]
        public void EvalComputesArithmeticComparisonAndStrings()
        {
            Assert.Equal(7m, Calculator.Eval("(1 + 2) * 3 - 4 / 2"));
            Assert.Equal(-6m, Calculator.Eval("2 * -3"));
            Assert.Equal(true, Calculator.Eval("\"abc\" == \"abc\" && 3 > 2"));
            Assert.Equal("ab-x", Calculator.Eval("\"ab\" + \"-x\""));
        }

        [Fact]
        public void EvalBindsAndTighterThanOr()
        {
            Assert.Equal(true, Calculator.Eval("true || false && false"));
        }

        [Fact]
        public void EvalCallsSystemFunctions()
        {
            Assert.Equal("abcx", Calculator.Eval("Left(\"abcdef\", 3) + \"x\""));
            Assert.Equal(2.35m, Calculator.Eval("Round(2.345, 2)"));
            Assert.Equal(6m, Calculator.Eval("Case(1 > 2, 5, 6)"));
            Assert.Equal(2026, Calculator.Eval("GetYear(\"2026-03-04\")"));
        }

        [Fact]
        public void NullCalculatorDecidesNullOperands()
        {
            Assert.Null(Calculator.Eval("null + 1"));
            Assert.Equal(false, Calculator.Eval("null == 1"));
            var weak = new CalculatorSettings { NullCalculator = new WeakNullCalculator() };
            Assert.Equal(1m, Calculator.Eval("null + 1", weak));
            Assert.Equal(0m, Calculator.Eval("5 / 0", weak));
        }

        [Fact]
        public void EvalsFieldRuleExpandedByMacroAsRecordValidationDoes()
        {
            var values = new Dictionary<string, object> { { "this", 12.5m }, { "Code", "A\"1" } };
            var data = new MacroData();
            data.Values.Add(new MacroFuncReader(m => values.ContainsKey(m.Name), m => values[m.Name]));

            string expr = Macro.InterpretToExpr("[this] > 10 && Len([Code]) == 3", data);

            Assert.Equal("12.5 > 10 && Len(\"A\\\"1\") == 3", expr);
            Assert.Equal(true, Calculator.Eval(expr));
        }

        [Theory]
        [InlineData("1 +")]
        [InlineData("(1 + 2")]
        [InlineData("1 + 2)")]
        [InlineData("unknown + 1")]
        public void MalformedExpressionThrows(string expr)
        {
            Assert.ThrowsAny<System.Exception>(() => Calculator.Eval(expr));
        }
    }
}
