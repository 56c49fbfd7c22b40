using System.Collections.Generic;
using System.Text;

namespace Push.Utils.FormulaEngine.Core
{
    /// <summary>
    /// 词法分析器：数字、'字符串'/"字符串"、[参数]、标识符（含 NULL/true/false）、运算符、括号、逗号
    /// </summary>
    public class Lexer
    {
        /// <summary>
        /// Two-character operators are tried before single ones, so "&gt;=" is not split into
        /// "&gt;" and "=".
        /// </summary>
        private static readonly string[] TwoCharOps = new string[] { "==", "!=", "<>", ">=", "<=", "&&", "||" };
        private const string OneCharOps = "+-*/%=><!";

        private readonly string _source;
        private int _pos;

        public Lexer(string source)
        {
            // A null source tokenizes as empty, giving only the Eof token.
            _source = source ?? string.Empty;
        }

        public List<Token> Tokenize()
        {
            var tokens = new List<Token>();
            _pos = 0;
            while (_pos < _source.Length)
            {
                char c = _source[_pos];
                int start = _pos;
                if (char.IsWhiteSpace(c))
                {
                    _pos++;
                }
                else if (char.IsDigit(c) || (c == '.' && _pos + 1 < _source.Length && char.IsDigit(_source[_pos + 1])))
                {
                    while (_pos < _source.Length && (char.IsDigit(_source[_pos]) || _source[_pos] == '.')) _pos++;
                    // Any run of digits and dots is taken, so "1.2.3" becomes one token and is
                    // rejected later by the parser's decimal parse. ".5" is accepted.
                    tokens.Add(new Token(TokenType.Number, _source.Substring(start, _pos - start), start));
                }
                else if (c == '\'' || c == '"')
                {
                    tokens.Add(new Token(TokenType.String, ReadString(c), start));
                }
                else if (c == '[')
                {
                    // The first ']' closes the parameter. Names cannot contain ']' and there is no
                    // escape.
                    int end = _source.IndexOf(']', _pos + 1);
                    if (end < 0)
                        throw new FormulaParseException(string.Format("表达式错误：位置 {0} 的 [ 缺少 ]", start));
                    // The content is trimmed and may be empty; "[]" yields an empty name.
                    tokens.Add(new Token(TokenType.BracketParam, _source.Substring(_pos + 1, end - _pos - 1).Trim(), start));
                    _pos = end + 1;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (_pos < _source.Length && (char.IsLetterOrDigit(_source[_pos]) || _source[_pos] == '_')) _pos++;
                    // NULL, true and false come out as plain identifiers; the parser decides what
                    // they mean.
                    tokens.Add(new Token(TokenType.Identifier, _source.Substring(start, _pos - start), start));
                }
                else if (c == '(')
                {
                    tokens.Add(new Token(TokenType.LeftParen, "(", _pos++));
                }
                else if (c == ')')
                {
                    tokens.Add(new Token(TokenType.RightParen, ")", _pos++));
                }
                else if (c == ',')
                {
                    tokens.Add(new Token(TokenType.Comma, ",", _pos++));
                }
                else
                {
                    // null when only one character remains, so Substring never reads past the end.
                    string two = _pos + 1 < _source.Length ? _source.Substring(_pos, 2) : null;
                    if (two != null && System.Array.IndexOf(TwoCharOps, two) >= 0)
                    {
                        tokens.Add(new Token(TokenType.Operator, two, start));
                        _pos += 2;
                    }
                    else if (OneCharOps.IndexOf(c) >= 0)
                    {
                        tokens.Add(new Token(TokenType.Operator, c.ToString(), start));
                        _pos++;
                    }
                    else
                        throw new FormulaParseException(string.Format("表达式错误：位置 {0} 的字符 '{1}' 无法识别", start, c));
                }
            }
            // The Eof sentinel lets the parser read Current without bounds checks. Its position is
            // the source length.
            tokens.Add(new Token(TokenType.Eof, string.Empty, _source.Length));
            return tokens;
        }

        /// <summary>读取引号字符串，\ 转义下一个字符</summary>
        private string ReadString(char quote)
        {
            // Keeps the opening quote's position for the error message.
            int start = _pos++;
            var sb = new StringBuilder();
            while (_pos < _source.Length && _source[_pos] != quote)
            {
                // A backslash makes the next character literal: "\n" yields "n". A backslash as
                // the last character is kept, and the string then fails as unterminated.
                if (_source[_pos] == '\\' && _pos + 1 < _source.Length) _pos++;
                sb.Append(_source[_pos++]);
            }
            if (_pos >= _source.Length)
                throw new FormulaParseException(string.Format("表达式错误：位置 {0} 的字符串缺少结束引号", start));
            // Skips the closing quote.
            _pos++;
            return sb.ToString();
        }
    }
}
