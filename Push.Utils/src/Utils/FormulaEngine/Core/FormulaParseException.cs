using System;

namespace Push.Utils.FormulaEngine.Core
{
    /// <summary>
    /// 公式解析/计算错误
    /// </summary>
    public class FormulaParseException : Exception
    {
        /// <summary>
        /// Thrown for lexing, parsing and evaluation errors alike.
        /// </summary>
        public FormulaParseException(string message)
            : base(message)
        {
        }
    }
}
