/*
 * Treats the exact, case-sensitive string "null" as the null marker, and calls an operation null
 * when either operand is. Calculate returns the string "null" for the arithmetic, "|" and "&"
 * operators and for any unknown operator, and bool false for every comparison, so even "null" ==
 * "null" yields false.
 */
namespace Push.Utils
{
    public class StrongNullCalculator : INullCalculator
    {
        public bool IsNull(string sL)
        {
            return sL == "null";
        }

        /// <summary>
        /// The operator sO plays no part here; only the two operands decide.
        /// </summary>
        public bool IsNull(string sL, string sR, string sO)
        {
            return IsNull(sL) || IsNull(sR);
        }

        public object Calculate(string sL, string sR, string sO)
        {
            switch (sO)
            {
                case "+":
                    return "null";
                case "-":
                    return "null";
                case "*":
                    return "null";
                case "/":
                    return "null";
                case "%":
                    return "null";
                // Comparisons, equality included, return bool false rather than the "null" string,
                // so a comparison's result is still a boolean.
                case "=":
                    return false;
                case "==":
                    return false;
                case "!=":
                    return false;
                case "<>":
                    return false;
                case ">":
                    return false;
                case ">=":
                    return false;
                case "<":
                    return false;
                case "<=":
                    return false;
                case "|":
                    return "null";
                case "&":
                    return "null";
                default:
                    return "null";
            }
        }
    }
}
