using System;
using System.Collections.Generic;
using System.Globalization;
using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.Core
{
    /// <summary>
    /// 语法分析器（优先级从低到高）：|| → &amp;&amp; → 比较 → + - → * / % → 一元 ! - + → 基本项
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// "=" and "==" both mean equality; "&lt;&gt;" is the same as "!=".
        /// </summary>
        private static readonly string[] ComparisonOps = new string[] { "=", "==", "!=", "<>", ">", ">=", "<", "<=" };

        private readonly List<Token> _tokens;
        private int _pos;

        public Parser(List<Token> tokens)
        {
            _tokens = tokens;
            _pos = 0;
        }

        /// <summary>
        /// All tokens must be consumed. In "1 2" the error is reported at the second token.
        /// </summary>
        public Expression Parse()
        {
            Expression expr = ParseOr();
            if (Current.Type != TokenType.Eof)
                throw Error(Current);
            return expr;
        }

        /// <summary>
        /// Relies on the list ending with Eof. Without it, reading past the last token throws.
        /// </summary>
        private Token Current => _tokens[_pos];

        private bool IsOperator(params string[] ops)
        {
            return Current.Type == TokenType.Operator && Array.IndexOf(ops, Current.Lexeme) >= 0;
        }

        private Expression ParseOr()
        {
            Expression left = ParseAnd();
            // Each loop builds a left-associative chain at its precedence level.
            while (IsOperator("||"))
                left = new BinaryExpression(left, _tokens[_pos++].Lexeme, ParseAnd());
            return left;
        }

        private Expression ParseAnd()
        {
            Expression left = ParseComparison();
            while (IsOperator("&&"))
                left = new BinaryExpression(left, _tokens[_pos++].Lexeme, ParseComparison());
            return left;
        }

        private Expression ParseComparison()
        {
            Expression left = ParseAdditive();
            // Comparisons chain too: "a < b < c" compares the boolean result of a<b with c.
            while (IsOperator(ComparisonOps))
                left = new BinaryExpression(left, _tokens[_pos++].Lexeme, ParseAdditive());
            return left;
        }

        private Expression ParseAdditive()
        {
            Expression left = ParseMultiplicative();
            while (IsOperator("+", "-"))
                left = new BinaryExpression(left, _tokens[_pos++].Lexeme, ParseMultiplicative());
            return left;
        }

        private Expression ParseMultiplicative()
        {
            Expression left = ParseUnary();
            while (IsOperator("*", "/", "%"))
                left = new BinaryExpression(left, _tokens[_pos++].Lexeme, ParseUnary());
            return left;
        }

        private Expression ParseUnary()
        {
            // Recursion allows "!-x" and "--1". Unary binds tighter than "*", so "-2*3" is (-2)*3.
            if (IsOperator("!", "-", "+"))
                return new UnaryExpression(_tokens[_pos++].Lexeme, ParseUnary());
            return ParsePrimary();
        }

        private Expression ParsePrimary()
        {
            Token token = Current;
            switch (token.Type)
            {
                case TokenType.Number:
                    _pos++;
                    decimal number;
                    // Only a decimal point is allowed: no sign, exponent or thousands separator.
                    // InvariantCulture keeps '.' as the separator under any locale.
                    if (!decimal.TryParse(token.Lexeme, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                        throw Error(token);
                    return new LiteralExpression(Value.FromNumber(number));
                case TokenType.String:
                    _pos++;
                    return new LiteralExpression(Value.FromString(token.Lexeme));
                case TokenType.BracketParam:
                    _pos++;
                    return new ParameterExpression(token.Lexeme);
                case TokenType.Identifier:
                    _pos++;
                    // Keywords are checked before call detection. "[true]" stays a parameter,
                    // because bracket tokens never reach this branch.
                    if (token.Lexeme.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                        return new LiteralExpression(Value.Null);
                    if (token.Lexeme.Equals("true", StringComparison.OrdinalIgnoreCase))
                        return new LiteralExpression(Value.FromBool(true));
                    if (token.Lexeme.Equals("false", StringComparison.OrdinalIgnoreCase))
                        return new LiteralExpression(Value.FromBool(false));
                    // An identifier directly followed by "(" is a call; otherwise it is a
                    // parameter.
                    if (Current.Type == TokenType.LeftParen)
                        return ParseCall(token.Lexeme);
                    return new ParameterExpression(token.Lexeme);
                case TokenType.LeftParen:
                    _pos++;
                    Expression inner = ParseOr();
                    Expect(TokenType.RightParen);
                    return inner;
            }
            throw Error(token);
        }

        private Expression ParseCall(string name)
        {
            Expect(TokenType.LeftParen);
            var args = new List<Expression>();
            // "f()" gives zero arguments. A trailing comma, as in "f(1,)", fails in ParsePrimary.
            if (Current.Type != TokenType.RightParen)
            {
                args.Add(ParseOr());
                while (Current.Type == TokenType.Comma)
                {
                    _pos++;
                    args.Add(ParseOr());
                }
            }
            Expect(TokenType.RightParen);
            return new FunctionCallExpression(name, args);
        }

        private void Expect(TokenType type)
        {
            if (Current.Type != type)
                throw Error(Current);
            _pos++;
        }

        /// <summary>
        /// At Eof the message has no position, since the formula simply ended early.
        /// </summary>
        private static FormulaParseException Error(Token token)
        {
            if (token.Type == TokenType.Eof)
                return new FormulaParseException("表达式错误：公式不完整");
            return new FormulaParseException(string.Format("表达式错误：位置 {0} 的 '{1}' 不符合语法", token.Position, token.Lexeme));
        }
    }
}
