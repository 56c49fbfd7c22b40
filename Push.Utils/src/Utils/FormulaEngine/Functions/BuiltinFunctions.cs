/*
 * Supplies the formula engine's built-in functions as small classes. Each class exposes a name, a
 * minimum and maximum argument count, and an Evaluate method that works on argument values already
 * computed by the caller. RegisterAll puts one instance of each into a FunctionRegistry, which
 * finds them by name without regard to letter case. Most functions return Value.Null instead of
 * throwing when a required argument is null or of the wrong kind, so a bad input spreads as null
 * through the formula. The date-part functions share ResolveDate, which falls back to today's date
 * instead.
 */
using System;
using System.Collections.Generic;
using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.Functions
{
    /// <summary>
    /// 内置函数工厂
    /// </summary>
    public static class BuiltinFunctions
    {
        /// <summary>
        /// 注册全部内置函数
        /// </summary>
        public static void RegisterAll(FunctionRegistry registry)
        {
            // Each call stores the instance under its Name through the registry's indexer.
            // Registering another function with the same name, in any letter case, after
            // RegisterAll therefore replaces the built-in one.
            registry.Register(new RoundFunction());
            registry.Register(new IsNullFunction());
            registry.Register(new CaseFunction());
            registry.Register(new AbsFunction());
            registry.Register(new GetDateFunction());
            registry.Register(new GetYearFunction());
            registry.Register(new GetMonthFunction());
            registry.Register(new GetDayFunction());
            registry.Register(new LenFunction());
            registry.Register(new LeftFunction());
            registry.Register(new RightFunction());
            registry.Register(new SubstringFunction());
            registry.Register(new TanFunction());
            registry.Register(new UpperFunction());
            registry.Register(new MaxFunction());
            registry.Register(new MinFunction());
            registry.Register(new FloorFunction());
            registry.Register(new CeilingFunction());
            registry.Register(new TruncateFunction());
            registry.Register(new SqrtFunction());
            registry.Register(new PowFunction());
            registry.Register(new SignFunction());
        }

        /// <summary>
        /// 将 Value 解析为 DateTime（支持 Value 已是日期、字符串等）
        /// </summary>
        internal static DateTime ResolveDate(Value v)
        {
            // Null input resolves to today at midnight, so GetYear(NULL) gives the current year
            // rather than null.
            if (v.IsNull) return DateTime.Today;
            if (v.IsDate) return v.Date;
            // A number is read as a day offset from today: 0 is today, -1 is yesterday, and 1.5 is
            // noon tomorrow, because AddDays keeps the fraction.
            if (v.IsNumber) return DateTime.Today.AddDays((double)v.Number);
            // Strings are parsed by DateTime.TryParse with the current culture, so an ambiguous
            // day/month text can resolve differently on machines with different culture settings.
            if (v.IsString && DateTime.TryParse(v.Str, out DateTime d)) return d;
            // Booleans and strings that fail to parse also end up here as today.
            return DateTime.Today;
        }
    }

    // ========================================================================
    // 数学函数
    // ========================================================================

    /// <summary>
    /// Round(number, decimals)
    /// 中点值远离零舍入（四舍五入）
    /// </summary>
    public class RoundFunction : IBuiltInFunction
    {
        public string Name => "Round";
        public int MinArgs => 1;
        public int MaxArgs => 2;

        /// <summary>
        /// Midpoints move away from zero, so Round(2.5) gives 3, Round(-2.5) gives -3, and
        /// Round(1.2345, 2) gives 1.23.
        /// </summary>
        public Value Evaluate(List<Value> args)
        {
            // A non-numeric first argument yields null rather than an error.
            if (!args[0].IsNumber) return Value.Null;
            decimal number = args[0].Number;
            // The decimals argument is truncated to an int, so 1.9 means one place. If it is
            // absent or not a number, the result is rounded to a whole number.
            int decimals = (args.Count > 1 && args[1].IsNumber) ? (int)args[1].Number : 0;
            // AwayFromZero = HALF_UP
            return Value.FromNumber(Math.Round(number, decimals, MidpointRounding.AwayFromZero));
        }
    }

    /// <summary>
    /// Abs(number) - 绝对值
    /// </summary>
    public class AbsFunction : IBuiltInFunction
    {
        public string Name => "Abs";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            if (!args[0].IsNumber) return Value.Null;
            // Abs works directly on decimal, so no precision is lost.
            return Value.FromNumber(Math.Abs(args[0].Number));
        }
    }

    /// <summary>
    /// Tan(x) - 正切函数
    /// </summary>
    public class TanFunction : IBuiltInFunction
    {
        public string Name => "Tan";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            if (!args[0].IsNumber) return Value.Null;
            // The argument is taken in radians and passes through double, so the result has double
            // precision, not decimal precision.
            return Value.FromNumber((decimal)Math.Tan((double)args[0].Number));
        }
    }

    /// <summary>
    /// Floor(x) - 向下取整
    /// </summary>
    public class FloorFunction : IBuiltInFunction
    {
        public string Name => "Floor";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            if (!args[0].IsNumber) return Value.Null;
            // Floor moves toward negative infinity: -1.5 gives -2 and 1.5 gives 1.
            return Value.FromNumber(Math.Floor(args[0].Number));
        }
    }

    /// <summary>
    /// Ceiling(x) - 向上取整
    /// </summary>
    public class CeilingFunction : IBuiltInFunction
    {
        public string Name => "Ceiling";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            if (!args[0].IsNumber) return Value.Null;
            // Ceiling moves toward positive infinity: -1.5 gives -1 and 1.2 gives 2.
            return Value.FromNumber(Math.Ceiling(args[0].Number));
        }
    }

    /// <summary>
    /// Truncate(x) - 向0截断取整
    /// </summary>
    public class TruncateFunction : IBuiltInFunction
    {
        public string Name => "Truncate";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            if (!args[0].IsNumber) return Value.Null;
            // Truncate drops the fraction toward zero: -1.7 gives -1, where Floor would give -2.
            return Value.FromNumber(Math.Truncate(args[0].Number));
        }
    }

    /// <summary>
    /// Sqrt(x) - 平方根
    /// </summary>
    public class SqrtFunction : IBuiltInFunction
    {
        public string Name => "Sqrt";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            // Negative input returns null instead of computing a root. The root is taken in
            // double, so Sqrt(2) has only double precision.
            if (!args[0].IsNumber || args[0].Number < 0) return Value.Null;
            return Value.FromNumber((decimal)Math.Sqrt((double)args[0].Number));
        }
    }

    /// <summary>
    /// Pow(base, exponent) - 幂运算
    /// </summary>
    public class PowFunction : IBuiltInFunction
    {
        public string Name => "Pow";
        public int MinArgs => 2;
        public int MaxArgs => 2;

        public Value Evaluate(List<Value> args)
        {
            if (!args[0].IsNumber || !args[1].IsNumber) return Value.Null;
            // Both operands pass through double, so large or fractional results are not exact
            // decimals; Pow(2, 10) gives 1024.
            return Value.FromNumber((decimal)Math.Pow((double)args[0].Number, (double)args[1].Number));
        }
    }

    /// <summary>
    /// Sign(x) - 数字符号 (-1, 0, 1)
    /// </summary>
    public class SignFunction : IBuiltInFunction
    {
        public string Name => "Sign";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            // Sign(-0.01) gives -1, Sign(0) gives 0, and Sign(3.5) gives 1.
            if (!args[0].IsNumber) return Value.Null;
            // 使用 decimal 直接比较，避免 double 转换造成的精度损失
            return Value.FromNumber((decimal)Math.Sign(args[0].Number));
        }
    }

    // ========================================================================
    // 条件/空值处理函数
    // ========================================================================

    /// <summary>
    /// IsNull(value, defaultValue) - 对应 MySQL IFNULL
    /// </summary>
    public class IsNullFunction : IBuiltInFunction
    {
        public string Name => "IsNull";
        public int MinArgs => 2;
        public int MaxArgs => 2;

        /// <summary>
        /// The default is returned exactly as given, so IsNull(NULL, NULL) is still null. The
        /// default may also be a different kind of value from the first argument.
        /// </summary>
        public Value Evaluate(List<Value> args) =>
            args[0].IsNull ? args[1] : args[0];
    }

    /// <summary>
    /// Case(condition, thenValue, elseValue) - 条件表达式
    /// </summary>
    public class CaseFunction : IBuiltInFunction
    {
        public string Name => "Case";
        public int MinArgs => 3;
        public int MaxArgs => 3;

        public Value Evaluate(List<Value> args)
        {
            bool condition;
            // The condition counts as true when it is true, a non-zero number, or any other
            // non-null value such as a string or date. Only false, 0 and null choose the else
            // value.
            if (args[0].IsBoolean)
                condition = args[0].Bool;
            else if (args[0].IsNumber)
                condition = args[0].Number != 0;
            else
                condition = !args[0].IsNull;

            // Both branch values are already evaluated when Case runs, because it receives plain
            // values; it only picks which one to return.
            return condition ? args[1] : args[2];
        }
    }

    // ========================================================================
    // 日期函数
    // ========================================================================

    /// <summary>
    /// GetDate() / GetDate(offsetDays) - 获取当前日期或偏移日期
    /// </summary>
    public class GetDateFunction : IBuiltInFunction
    {
        public string Name => "GetDate";
        public int MinArgs => 0;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            DateTime result = DateTime.Today;
            // With no argument or a non-numeric one, the result stays today at midnight.
            // GetDate(-7) is a week ago, and GetDate(0.5) is noon today because the fraction is
            // kept.
            if (args.Count == 1 && !args[0].IsNull && args[0].IsNumber)
            {
                result = DateTime.Today.AddDays((double)args[0].Number);
            }
            return Value.FromDate(result);
        }
    }

    /// <summary>
    /// GetYear(date) - 从日期中提取年份
    /// </summary>
    public class GetYearFunction : IBuiltInFunction
    {
        public string Name => "GetYear";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            // Goes through ResolveDate, so a date, a day offset or a parsable string all work, and
            // null gives the current year.
            DateTime date = BuiltinFunctions.ResolveDate(args[0]);
            return Value.FromNumber(date.Year);
        }
    }

    /// <summary>
    /// GetMonth(date) - 从日期中提取月份 (1-12)
    /// </summary>
    public class GetMonthFunction : IBuiltInFunction
    {
        public string Name => "GetMonth";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            // Returns 1 to 12 from the resolved date; a numeric offset such as 31 can land in a
            // later month.
            DateTime date = BuiltinFunctions.ResolveDate(args[0]);
            return Value.FromNumber(date.Month);
        }
    }

    /// <summary>
    /// GetDay(date) - 从日期中提取日 (1-31)
    /// </summary>
    public class GetDayFunction : IBuiltInFunction
    {
        public string Name => "GetDay";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            // Returns the day of the month, 1 to 31, from the resolved date; null gives today's
            // day.
            DateTime date = BuiltinFunctions.ResolveDate(args[0]);
            return Value.FromNumber(date.Day);
        }
    }

    // ========================================================================
    // 字符串函数
    // ========================================================================

    /// <summary>
    /// Len(string) - 字符串长度（null 返回 null）
    /// </summary>
    public class LenFunction : IBuiltInFunction
    {
        public string Name => "Len";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            // Null stays null rather than being counted as length 0.
            if (args[0].IsNull) return Value.Null;
            // A non-string value is measured by its ToString text, so the length of a number
            // depends on how Value formats it.
            string str = args[0].IsString ? args[0].Str : args[0].ToString();
            return Value.FromNumber(str.Length);
        }
    }

    /// <summary>
    /// Left(string, count) - 从左截取 count 个字符，与 MySQL LEFT() 对齐
    /// </summary>
    public class LeftFunction : IBuiltInFunction
    {
        public string Name => "Left";
        public int MinArgs => 2;
        public int MaxArgs => 2;

        public Value Evaluate(List<Value> args)
        {
            if (args[0].IsNull) return Value.Null;
            string s = args[0].IsString ? args[0].Str : args[0].ToString();
            // The text is resolved first, but a non-numeric count still makes the whole result
            // null.
            if (!args[1].IsNumber) return Value.Null;
            // The cast truncates toward zero: Left('abcdef', 2.9) uses 2 and gives 'ab'.
            int count = (int)args[1].Number;
            // A zero or negative count gives an empty string, not null.
            if (count <= 0) return Value.FromString(string.Empty);
            // A count at or past the length returns the whole text instead of going out of range.
            if (count >= s.Length) return Value.FromString(s);
            return Value.FromString(s.Substring(0, count));
        }
    }

    /// <summary>
    /// Right(string, count) - 从右截取 count 个字符，与 MySQL RIGHT() 对齐
    /// </summary>
    public class RightFunction : IBuiltInFunction
    {
        public string Name => "Right";
        public int MinArgs => 2;
        public int MaxArgs => 2;

        public Value Evaluate(List<Value> args)
        {
            if (args[0].IsNull) return Value.Null;
            string s = args[0].IsString ? args[0].Str : args[0].ToString();
            if (!args[1].IsNumber) return Value.Null;
            int count = (int)args[1].Number;
            // Same bounds as Left: a non-positive count gives an empty string, and an oversized
            // count gives the whole text.
            if (count <= 0) return Value.FromString(string.Empty);
            if (count >= s.Length) return Value.FromString(s);
            // Takes the last count characters: Right('abcdef', 2) starts at 6 - 2 = 4 and gives
            // 'ef'.
            return Value.FromString(s.Substring(s.Length - count));
        }
    }

    /// <summary>
    /// Substring(string, startIndex, length) - 截取子串（从0开始，与C#一致）
    /// </summary>
    public class SubstringFunction : IBuiltInFunction
    {
        public string Name => "Substring";
        public int MinArgs => 3;
        public int MaxArgs => 3;

        public Value Evaluate(List<Value> args)
        {
            if (args[0].IsNull) return Value.Null;
            string s = args[0].IsString ? args[0].Str : args[0].ToString();
            if (!args[1].IsNumber || !args[2].IsNumber) return Value.Null;
            // Indexes are zero-based, and both start and length are truncated toward zero by the
            // casts.
            int start = (int)args[1].Number;
            int length = (int)args[2].Number;
            // A negative start or length, or a start at or past the end, gives an empty string;
            // Substring('abc', 3, 1) returns ''.
            if (start < 0 || length < 0 || start >= s.Length)
                return Value.FromString(string.Empty);
            // Length is clamped to what remains: Substring('abcdef', 4, 10) cuts length to 6 - 4 =
            // 2 and gives 'ef'.
            if (start + length > s.Length)
                length = s.Length - start;
            return Value.FromString(s.Substring(start, length));
        }
    }

    /// <summary>
    /// Upper(string) - 转大写
    /// </summary>
    public class UpperFunction : IBuiltInFunction
    {
        public string Name => "Upper";
        public int MinArgs => 1;
        public int MaxArgs => 1;

        public Value Evaluate(List<Value> args)
        {
            if (args[0].IsNull) return Value.Null;
            string s = args[0].IsString ? args[0].Str : args[0].ToString();
            // Uses invariant-culture rules, so the result does not depend on the machine's
            // culture. Non-strings are turned into text with ToString first.
            return Value.FromString(s.ToUpperInvariant());
        }
    }

    // ========================================================================
    // 可变参数函数
    // ========================================================================

    /// <summary>
    /// Max(number...) - 最大值，支持可变数量参数
    /// </summary>
    public class MaxFunction : IBuiltInFunction
    {
        public string Name => "Max";
        public int MinArgs => 1;
        public int MaxArgs => -1; // 无限参数

        public Value Evaluate(List<Value> args)
        {
            // The start value never wins by itself, because while hasValue is false the first
            // numeric argument always replaces it.
            decimal maxVal = decimal.MinValue;
            bool hasValue = false;
            foreach (var arg in args)
            {
                // Null and non-numeric arguments are skipped: Max(3, NULL, 'x', 7) gives 7.
                if (!arg.IsNull && arg.IsNumber && (!hasValue || arg.Number > maxVal))
                {
                    maxVal = arg.Number;
                    hasValue = true;
                }
            }
            // If no argument was numeric, as in Max(NULL), the result is null rather than
            // decimal.MinValue.
            return hasValue ? Value.FromNumber(maxVal) : Value.Null;
        }
    }

    /// <summary>
    /// Min(number...) - 最小值，支持可变数量参数
    /// </summary>
    public class MinFunction : IBuiltInFunction
    {
        public string Name => "Min";
        public int MinArgs => 1;
        public int MaxArgs => -1; // 无限参数

        public Value Evaluate(List<Value> args)
        {
            // As in Max, hasValue makes the first numeric argument replace the start value.
            decimal minVal = decimal.MaxValue;
            bool hasValue = false;
            foreach (var arg in args)
            {
                // Null and non-numeric arguments are skipped: Min(3, NULL, 'x', 7) gives 3.
                if (!arg.IsNull && arg.IsNumber && (!hasValue || arg.Number < minVal))
                {
                    minVal = arg.Number;
                    hasValue = true;
                }
            }
            // With no numeric argument the result is null rather than decimal.MaxValue.
            return hasValue ? Value.FromNumber(minVal) : Value.Null;
        }
    }
}
