/*
 * Collects the distinct variable names in a token list by walking it once, from the start up to
 * Eof. Identifiers and bracketed parameters count as variables unless they are the literals NULL,
 * true or false, or are treated as function names by the look-ahead. Extract advances _pos, so a
 * second call on the same instance finds nothing more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push.Utils.FormulaEngine.Core;

namespace Push.Utils.FormulaEngine
{
    /// <summary>
    /// 参数提取解析器
    /// </summary>
    internal class ParameterExtractorParser
    {
        private readonly List<Token> _tokens;
        private int _pos;

        public ParameterExtractorParser(List<Token> tokens)
        {
            _tokens = tokens;
            _pos = 0;
        }

        /// <summary>
        /// 提取所有变量参数名
        /// </summary>
        public List<string> Extract()
        {
            // Duplicates collapse under the default case-sensitive comparer, so x and X are both
            // kept.
            var parameters = new HashSet<string>();

            while (_pos < _tokens.Count && _tokens[_pos].Type != TokenType.Eof)
            {
                Token token = _tokens[_pos++];

                // 跳过函数调用和内建字面量 NULL/true/false
                if (token.Type == TokenType.Identifier || token.Type == TokenType.BracketParam)
                {
                    string name = token.Lexeme;

                    // 过滤掉词法级别的内建字面量关键字（NULL/true/false）
                    if (name.Equals("NULL", StringComparison.OrdinalIgnoreCase) ||
                        name.Equals("true", StringComparison.OrdinalIgnoreCase) ||
                        name.Equals("false", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // 检查是否是函数调用（后跟左括号）
                    if (IsFunctionCall(token.Lexeme))
                        continue;

                    // [参数名] 和普通标识符均视为变量参数
                    parameters.Add(token.Lexeme);
                }
            }

            return parameters.ToList();
        }

        /// <summary>
        /// 检查当前 Identifier 是否是函数调用
        /// </summary>
        private bool IsFunctionCall(string name)
        {
            // _pos already points past the current name, so the look-ahead starts at the token
            // right after it.
            int index = _pos;
            while (index < _tokens.Count && _tokens[index].Type != TokenType.LeftParen
                   && _tokens[index].Type != TokenType.Eof)
            {
                // 跳过逗号和右括号
                if (_tokens[index].Type != TokenType.Comma && _tokens[index].Type != TokenType.RightParen)
                    return false;
                index++;
            }
            // In Round(x, 2), Round is followed by '(' and is skipped. x is followed by a comma
            // and then a number, which ends the scan with false, so x is added.
            return index < _tokens.Count && _tokens[index].Type == TokenType.LeftParen;
        }
    }
}
