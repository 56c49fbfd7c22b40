/*
 * Supplies the built-in functions a calculator can call by name, each a private IFunction whose
 * Calculate pops its arguments from the evaluation stack it is given. Arguments come off in
 * reverse order, so the last argument is on top. Values travel as strings or boxed numbers: string
 * and date results carry a leading double-quote, and the literal "null" marks a missing value. The
 * static constructor creates one instance of each of the sixteen functions and stores them in the
 * array that Functions returns.
 */
using System;

namespace Push.Utils
{
    public class SystemFunction
    {
        private class RoundFunction : IFunction
        {
            public string Name
            {
                get { return "Round"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                // The digit count is on top and the value below it; pushing 2.567 and then 2
                // rounds 2.567 to 2 places. Both are parsed from text with the current culture, so
                // a non-numeric argument throws FormatException.
                var arg1 = stack.Pop().ToString();
                var arg22 = stack.Pop().ToString();
                return DecimalExternsions.Round(decimal.Parse(arg22), int.Parse(arg1));
            }
        }

        private class IsNullFunction : IFunction
        {
            public string Name
            {
                get { return "IsNull"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var nullValue = stack.Pop().ToString();
                var expression = stack.Pop().ToString();
                // Returns the first argument unless it is exactly "null", in which case the
                // fallback on top of the stack is returned; IsNull(null, 0) yields "0".
                return (!expression.Equals("null")) ? expression : nullValue;
            }
        }

        private class CaseFunction : IFunction
        {
            public string Name
            {
                get { return "Case"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                // Three arguments are popped in reverse: the false value, the true value, then the
                // condition.
                var arg1 = stack.Pop().ToString();
                var arg2 = stack.Pop().ToString();
                var ex = stack.Pop().ToString();
                // The condition must be text that bool.Parse accepts, such as "True" or "false";
                // anything else throws FormatException.
                return bool.Parse(ex) ? arg2 : arg1;
            }
        }

        private class AbsFunction : IFunction
        {
            public string Name
            {
                get { return "Abs"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                // A "null" argument is not special-cased here and throws FormatException when
                // parsed.
                var v = decimal.Parse(stack.Pop().ToString());
                return Math.Abs(v);
            }
        }

        private class GetDateFunction : IFunction
        {
            public string Name
            {
                get { return "GetDate"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                // Pops nothing. The leading quote is the same prefix that GetYear, GetMonth and
                // GetDay strip with Substring(1). The date text uses the current culture's format.
                return "\"" + DateTime.Now.ToString();
            }
        }

        private class GetYearFunction : IFunction
        {
            public string Name
            {
                get { return "GetYear"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var date = stack.Pop().ToString();
                // A "null" argument falls back to the current year instead of passing null on;
                // otherwise the first character, the quote, is dropped before parsing.
                return (!date.Equals("null")) ? Convert.ToDateTime(date.Substring(1)).Year : DateTime.Now.Year;
            }
        }

        private class GetMonthFunction : IFunction
        {
            public string Name
            {
                get { return "GetMonth"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var date = stack.Pop().ToString();
                // Same rule as GetYear: "null" gives the current month.
                return (!date.Equals("null")) ? Convert.ToDateTime(date.Substring(1)).Month : DateTime.Now.Month;
            }
        }

        private class GetDayFunction : IFunction
        {
            public string Name
            {
                get { return "GetDay"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var date = stack.Pop().ToString();
                // Same rule as GetYear: "null" gives the current day.
                return (!date.Equals("null")) ? Convert.ToDateTime(date.Substring(1)).Day : DateTime.Now.Day;
            }
        }

        private class LenFunction : IFunction
        {
            public string Name
            {
                get { return "Len"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var val = stack.Pop().ToString();
                val = Calculator.GetString(val);
                return val.Length;
            }
        }

        private class LeftFunction : IFunction
        {
            public string Name
            {
                get { return "Left"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                // The length is on top and the string below it.
                var len = Convert.ToInt32(stack.Pop());
                var val = stack.Pop().ToString();
                val = Calculator.GetString(val);

                // A negative length gives an empty quoted string, and a length at or past the end
                // returns the whole string, so Left of "abc" with 5 gives "abc".
                if (len >= 0)
                {
                    return $"\"{((val.Length > len) ? val.Substring(0, len) : val)}";
                }
                return "\"";
            }
        }

        private class RightFunction : IFunction
        {
            public string Name
            {
                get { return "Right"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var len = Convert.ToInt32(stack.Pop());
                var val = stack.Pop().ToString();
                val = Calculator.GetString(val);

                if (len >= 0)
                {
                    // Keeps the last len characters: for "abcde" and 2, Substring(3, 2) gives
                    // "de".
                    return $"\"{((val.Length > len) ? val.Substring(val.Length - len, len) : val)}";
                }
                return "\"";
            }
        }

        private class SubstringFunction : IFunction
        {
            public string Name
            {
                get { return "Substring"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                // Pops length, then start, then the string.
                var len = Convert.ToInt32(stack.Pop());
                var start = Convert.ToInt32(stack.Pop());
                var val = stack.Pop().ToString();
                val = Calculator.GetString(val);

                // Start is zero-based. A start outside the string or a negative length gives an
                // empty quoted string; when start + len runs past the end, the rest of the string
                // is returned, so "abcde" with start 3 and length 5 gives "de".
                if (start >= 0 && start < val.Length && len >= 0)
                {
                    return $"\"{((val.Length > (start + len)) ? val.Substring(start, len) : val.Substring(start))}";
                }
                return "\"";
            }
        }

        private class TanFunction : IFunction
        {
            public string Name
            {
                get { return "Tan"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var arg = double.Parse(stack.Pop().ToString());
                // The argument is taken in degrees and converted to radians, so 45 gives a value
                // very close to 1.
                return Math.Tan(arg * Math.PI / 180);
            }
        }

        private class UpperFunction : IFunction
        {
            public string Name
            {
                get { return "Upper"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var arg = stack.Pop();
                // The raw token is upper-cased with the current culture, quote prefix and all; a
                // null stack entry yields null.
                return arg?.ToString().ToUpper();
            }
        }

        private class CeilingFunction : IFunction
        {
            public string Name
            {
                get { return "Ceiling"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var v = decimal.Parse(stack.Pop().ToString());
                // The decimal overload keeps the result decimal; Ceiling of -1.5 is -1.
                return Math.Ceiling(v);
            }
        }

        private class FloorFunction : IFunction
        {
            public string Name
            {
                get { return "Floor"; }
            }

            public object Calculate(System.Collections.Stack stack)
            {
                var v = decimal.Parse(stack.Pop().ToString());
                // Floor rounds toward negative infinity, so -1.5 gives -2.
                return Math.Floor(v);
            }
        }

        /// <summary>
        /// Filled once by the static constructor; Functions returns this same array on every read.
        /// </summary>
        private static IFunction[] functions;

        static SystemFunction()
        {
            functions = new IFunction[]
            {
                new RoundFunction(),
                new IsNullFunction(),
                new CaseFunction(),
                new AbsFunction(),
                new GetDateFunction(),
                new GetYearFunction(),
                new GetMonthFunction(),
                new GetDayFunction(),
                new LenFunction(),
                new LeftFunction(),
                new RightFunction(),
                new SubstringFunction(),
                new TanFunction(),
                new UpperFunction(),
                new CeilingFunction(),
                new FloorFunction()
            };
        }

        public static IFunction[] Functions
        {
            get { return functions; }
        }
    }
}
