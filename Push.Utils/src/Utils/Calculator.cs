using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Push.Utils
{
    /// <summary>
    /// 表达式计算器：中缀表达式转后缀表达式（按 OperatorMap 的优先级），再用栈求值。
    /// 栈中的字符串值带一个前导 " 标记（如 "abc），NULL 值为 null。
    /// </summary>
    public static class Calculator
    {
        /// <summary>表达式错误</summary>
        public static Exception ErrorExpression
        {
            get { return new FormatException(); }
        }

        /// <summary>去掉字符串值的前导 " 标记</summary>
        public static string GetString(string val)
        {
            // null passes through unchanged.
            return (val != null && val.StartsWith("\"")) ? val.Substring(1) : val;
        }

        public static object Eval(string expression)
        {
            return Eval(expression, CalculatorSettings.Default);
        }

        public static object Eval(string expression, CalculatorSettings settings)
        {
            List<IFunction> functions = new List<IFunction>(settings.Functions);
            // Setting functions come first, and a built-in is added only when no setting function
            // has its name, so settings override built-ins.
            functions.AddRange(SystemFunction.Functions.Where(f => !functions.Exists(c => c.Name == f.Name)));
            OperatorMap map = new OperatorMap(functions.ToArray());

            List<string> postfix = ToPostfix(Split(expression, map, settings), map);
            return ToResult(Compute(postfix, map, settings));
        }

        private static List<string> Split(string expression, OperatorMap map, CalculatorSettings settings)
        {
            List<string> tokens = new List<string>();
            // A null expression becomes an empty string, and an empty expression ends up throwing
            // in Compute.
            string source = string.Format("{0}", expression);
            int i = 0;
            while (i < source.Length)
            {
                char c = source[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '"' || c == '\'')
                {
                    // The leading " marks the token as text. A string ends only at its own kind of
                    // quote, and a backslash takes the next character literally. For example,
                    // 'a\'b' becomes "a'b.
                    StringBuilder sb = new StringBuilder("\"");
                    i++;
                    while (i < source.Length && source[i] != c)
                    {
                        if (source[i] == '\\' && i + 1 < source.Length) i++;
                        sb.Append(source[i++]);
                    }
                    // An unterminated string throws.
                    if (i >= source.Length) throw ErrorExpression;
                    i++;
                    tokens.Add(sb.ToString());
                }
                else if (char.IsDigit(c) || c == '.' || (c == '-' && IsOperandExpected(tokens, map) && i + 1 < source.Length && char.IsDigit(source[i + 1])))
                {
                    // A '-' where an operand is expected and a digit follows becomes part of the
                    // number, so "2*-3" gives 2, *, -3. Letters are swallowed here too and fail
                    // later when parsed.
                    int start = i++;
                    while (i < source.Length && (char.IsLetterOrDigit(source[i]) || source[i] == '.')) i++;
                    tokens.Add(source.Substring(start, i - start));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#' || c == '$')
                {
                    int start = i++;
                    while (i < source.Length && (char.IsLetterOrDigit(source[i]) || source[i] == '_' || source[i] == '#' || source[i] == '$')) i++;
                    // Names are resolved now into functions, literals or mapped values.
                    tokens.Add(ToOperand(source.Substring(start, i - start), map, settings));
                }
                else
                {
                    // A two-character operator is taken before its one-character prefix, so "<="
                    // wins over "<".
                    string two = i + 1 < source.Length ? source.Substring(i, 2) : null;
                    string op = (two != null && map.IsOperator(two)) ? two : c.ToString();
                    if (op == "-" && IsOperandExpected(tokens, map))
                    {
                        // A unary minus before a non-number becomes "-1 *", so "-(2+3)" computes
                        // -1*(2+3).
                        tokens.Add("-1");
                        tokens.Add("*");
                    }
                    else if (op == "," || map.IsOperator(op))
                        tokens.Add(op);
                    else
                        throw ErrorExpression;
                    i += op.Length;
                }
            }
            return tokens;
        }

        private static bool IsOperandExpected(List<string> tokens, OperatorMap map)
        {
            // An operand is expected at the start, after a comma, or after any operator except a
            // right bracket.
            if (tokens.Count == 0) return true;
            string last = tokens[tokens.Count - 1];
            return last == "," || (map.IsOperator(last) && !map.IsRightBracket(last));
        }

        private static string ToOperand(string name, OperatorMap map, CalculatorSettings settings)
        {
            if (map.IsFunction(name)) return name;
            // These names are case-insensitive and become the canonical tokens "null", "True" and
            // "False".
            if (name.Equals("null", StringComparison.OrdinalIgnoreCase)) return "null";
            if (name.Equals("true", StringComparison.OrdinalIgnoreCase)) return bool.TrueString;
            if (name.Equals("false", StringComparison.OrdinalIgnoreCase)) return bool.FalseString;

            int index = Array.FindIndex(settings.MapVars, v => v.Equals(name, StringComparison.OrdinalIgnoreCase));
            // A mapped value goes in as a raw token, so text needs its leading " to count as a
            // string. A variable without a value at its index throws.
            if (index >= 0 && index < settings.MapValues.Length) return settings.MapValues[index];

            throw ErrorExpression;
        }

        private static List<string> ToPostfix(List<string> tokens, OperatorMap map)
        {
            List<string> output = new List<string>();
            Stack<string> ops = new Stack<string>();
            foreach (string token in tokens)
            {
                // A comma flushes operators back to the enclosing bracket, so each function
                // argument is complete in the output.
                if (token == ",")
                {
                    while (ops.Count > 0 && !map.IsLeftBracket(ops.Peek())) output.Add(ops.Pop());
                }
                else if (map.IsLeftBracket(token) || map.IsFunction(token) || token == "!")
                {
                    // Functions and "!" get no precedence check; they leave the stack only at ')'
                    // or at the end.
                    ops.Push(token);
                }
                else if (map.IsRightBracket(token))
                {
                    while (ops.Count > 0 && !map.IsLeftBracket(ops.Peek())) output.Add(ops.Pop());
                    if (ops.Count == 0) throw ErrorExpression;
                    ops.Pop();
                    // A function just before the '(' is emitted right after its arguments, so
                    // max(1,2) gives 1 2 max.
                    if (ops.Count > 0 && map.IsFunction(ops.Peek())) output.Add(ops.Pop());
                }
                else if (map.IsOperator(token))
                {
                    while (ops.Count > 0 && !map.IsLeftBracket(ops.Peek()) && !map.IsFunction(ops.Peek())
                        && map.Compare(ops.Peek(), token) <= 0)
                    {
                        output.Add(ops.Pop());
                    }
                    ops.Push(token);
                }
                else
                {
                    output.Add(token);
                }
            }
            while (ops.Count > 0)
            {
                string op = ops.Pop();
                // A bracket left here means an unmatched '('.
                if (map.IsBracket(op)) throw ErrorExpression;
                output.Add(op);
            }
            return output;
        }

        private static object Compute(List<string> postfix, OperatorMap map, CalculatorSettings settings)
        {
            Stack stack = new Stack();
            foreach (string token in postfix)
            {
                if (map.IsFunction(token))
                {
                    // The function pops its own arguments off the stack.
                    stack.Push(map.GetFunction(token).Calculate(stack));
                }
                else if (token == "!")
                {
                    if (stack.Count < 1) throw ErrorExpression;
                    string v = ToText(stack.Pop());
                    // NULL stays "null"; any other value must parse as True or False, or
                    // bool.Parse throws.
                    stack.Push(settings.NullCalculator.IsNull(v) ? (object)"null" : !bool.Parse(v));
                }
                else if (map.IsOperator(token))
                {
                    if (stack.Count < 2) throw ErrorExpression;
                    // The right operand is on top, so it is popped first.
                    string sR = ToText(stack.Pop());
                    string sL = ToText(stack.Pop());
                    stack.Push(Calculate(sL, sR, token, settings));
                }
                else
                {
                    stack.Push(token);
                }
            }
            // Leftover values, as in "1 2" with no operator between them, throw.
            if (stack.Count != 1) throw ErrorExpression;
            return stack.Pop();
        }

        private static object Calculate(string sL, string sR, string sO, CalculatorSettings settings)
        {
            // NULL operands are handled by the null calculator before any operator runs.
            if (settings.NullCalculator.IsNull(sL, sR, sO))
                return settings.NullCalculator.Calculate(sL, sR, sO);

            switch (sO)
            {
                case "+":
                    // When either side is text, + concatenates, so "a"+1 gives the text a1.
                    if (IsText(sL) || IsText(sR))
                        return "\"" + GetString(sL) + GetString(sR);
                    return ToNumber(sL) + ToNumber(sR);
                case "-":
                    return ToNumber(sL) - ToNumber(sR);
                case "*":
                    return ToNumber(sL) * ToNumber(sR);
                case "/":
                    // Dividing by zero throws DivideByZeroException, not FormatException.
                    return ToNumber(sL) / ToNumber(sR);
                case "%":
                    return ToNumber(sL) % ToNumber(sR);
                case "=":
                case "==":
                    return Compare(sL, sR) == 0;
                case "!=":
                case "<>":
                    return Compare(sL, sR) != 0;
                case ">":
                    return Compare(sL, sR) > 0;
                case ">=":
                    return Compare(sL, sR) >= 0;
                case "<":
                    return Compare(sL, sR) < 0;
                case "<=":
                    return Compare(sL, sR) <= 0;
                case "&&":
                case "&":
                    // Both sides are always parsed and must be True or False.
                    return bool.Parse(sL) && bool.Parse(sR);
                case "||":
                case "|":
                    return bool.Parse(sL) || bool.Parse(sR);
            }
            throw ErrorExpression;
        }

        private static int Compare(string sL, string sR)
        {
            decimal dL, dR;
            bool bL, bR;
            // Non-text numbers compare as decimals, so 2 < 10; two bools compare False < True.
            // Anything else compares ordinally after the " marker is dropped.
            if (!IsText(sL) && !IsText(sR) && TryNumber(sL, out dL) && TryNumber(sR, out dR))
                return dL.CompareTo(dR);
            if (bool.TryParse(sL, out bL) && bool.TryParse(sR, out bR))
                return bL.CompareTo(bR);
            return string.CompareOrdinal(GetString(sL), GetString(sR));
        }

        private static bool IsText(string val)
        {
            return val.StartsWith("\"");
        }

        private static bool TryNumber(string val, out decimal number)
        {
            return decimal.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private static decimal ToNumber(string val)
        {
            decimal number;
            if (IsText(val) || !TryNumber(val, out number)) throw ErrorExpression;
            return number;
        }

        private static string ToText(object val)
        {
            // Invariant culture keeps decimals as "1.5" and bools as "True", so they parse again.
            return Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        private static object ToResult(object result)
        {
            string text = result as string;
            if (text == null) return result;

            decimal number;
            bool b;
            // Checked in order: NULL, text, bool, then decimal.
            if (text == "null") return null;
            if (IsText(text)) return GetString(text);
            if (bool.TryParse(text, out b)) return b;
            if (TryNumber(text, out number)) return number;
            return text;
        }
    }
}
