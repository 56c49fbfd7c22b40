namespace Push.Utils.FormulaEngine.Core
{
    /// <summary>
    /// 词法单元类型
    /// </summary>
    public enum TokenType
    {
        Number,
        String,
        Identifier,
        BracketParam,
        Operator,
        LeftParen,
        RightParen,
        Comma,
        Eof
    }

    /// <summary>
    /// 词法单元
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Position is the character index where the token starts. For Eof it is the source length.
        /// </summary>
        public Token(TokenType type, string lexeme, int position)
        {
            Type = type;
            Lexeme = lexeme;
            Position = position;
        }

        /// <summary>
        /// Determines which parser branch handles the token.
        /// </summary>
        public TokenType Type { get; private set; }

        /// <summary>文本（字符串不含引号，[参数] 不含方括号）</summary>
        public string Lexeme { get; private set; }

        /// <summary>在公式中的位置（从0开始）</summary>
        public int Position { get; private set; }
    }
}
