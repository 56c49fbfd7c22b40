/*
 * A cursor over one SQL string: Position advances as words are read, and SavePoint/GetPointSql
 * slice out the text between a saved mark and the current position. Every word reader skips
 * leading blanks and keeps text inside parentheses, square brackets and single quotes within the
 * current word, so groups and literals come back whole. KeyEquals looks ahead without moving the
 * cursor, which lets callers test for keywords and then consume them with WipeWords. The
 * constructor trims the string and peels off parentheses that enclose all of it.
 */
using System;
using Push.Utils;
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlReader
    {
        public MySqlReader(string sqlString)
        {
            SqlString = sqlString;
            Position = 0;
            RemoveParentheses();
        }

        public string SqlString { get; private set; }

        /// <summary>
        /// Loops while the text contains a parenthesized part, unwrapping only when the group read
        /// from the start spans the whole string. "((a))" becomes "(a)" and then "a", while "(a) +
        /// (b)" and "f(x)" are left as they are. Position is reset after each trial read.
        /// </summary>
        protected void RemoveParentheses()
        {
            SqlString = SqlString.IsEmpty() ? string.Empty : SqlString.Trim();
            while (SqlString.IsMatch(@"\([\s\S]*\)"))
            {
                string word = ReadWord('(', ')');
                Position = 0;
                if (word != SqlString.Substring(1, SqlString.Length - 2).Trim())
                {
                    return;
                }
                SqlString = word;
            }
        }

        /// <summary>
        /// Compares the next words one by one with the keys, then restores Position, so it only
        /// looks ahead. No further words are read after the first mismatch, and no keys means
        /// false.
        /// </summary>
        public bool KeyEquals(params string[] keyWords)
        {
            if (keyWords.IsNotEmpty())
            {
                bool result = true;
                int point = Position;
                foreach (string key in keyWords)
                {
                    if (result) result = ReadWord().IsEqual(key);
                }
                Position = point;
                return result;
            }
            else return false;
        }

        /// <summary>
        /// A single mark shared by all callers; ReadValue and ReadOperator set it too, replacing
        /// any point saved earlier.
        /// </summary>
        public int Point { get; private set; }
        public void SavePoint()
        {
            Point = Position;
        }
        public string GetPointSql()
        {
            return SqlString.Substring(Point, Position - Point);
        }

        public int Position { get; private set; }
        /// <summary>
        /// Ch and ChNext index the string directly, so callers check IsEnd or NextIsEnd first.
        /// </summary>
        public char Ch => SqlString[Position];
        public char ChNext => SqlString[Position + 1];
        public bool IsEnd => Position >= SqlString.Length;
        public bool NextIsEnd => Position + 1 >= SqlString.Length;

        public void WipeBlank()
        {
            while (!IsEnd && char.IsWhiteSpace(Ch)) { Position++; }
        }

        public void WipeWords(int wordCount)
        {
            while (!IsEnd && wordCount > 0)
            {
                ReadWord();
                wordCount--;
            }

            WipeBlank();
        }

        /// <summary>
        /// Reads a group from begin to its matching end, counting nested parentheses and brackets
        /// only outside quotes, and removes the delimiters. When the current character is not
        /// begin, the result is empty. An unclosed group such as "(a b" runs to the end and comes
        /// back with its '(' kept.
        /// </summary>
        public string ReadWord(char begin, char end)
        {
            WipeBlank();
            int point = Position;
            int parens = 0;    //括号数量
            int middles = 0;   //中括号号数量
            int quotes = 0;    //单引号数量(Sql语句中应为偶数)
            if (!IsEnd && Ch == begin)
            {
                Position++;
                while (!IsEnd && (!(Ch == end && parens <= 0 && middles <= 0) || quotes % 2 != 0))
                {
                    if (quotes % 2 == 0)
                    {
                        if (Ch == '(') parens++;
                        if (Ch == ')') parens--;
                        if (Ch == '[') middles++;
                        if (Ch == ']') middles--;
                    }
                    if (Ch == '\'') quotes++;
                    Position++;
                }
                if (!IsEnd && Ch == end) Position++;
            }

            string result = SqlString.Substring(point, Position - point);
            if (result.Length >= 2 && result[0] == begin && result[result.Length - 1] == end)
            {
                result = result.Substring(1, result.Length - 2);
            }

            return result.Trim();
        }
        /// <summary>
        /// Reads up to the next end character outside any group or quote, consumes it and drops it
        /// from the result; without one it reads to the end.
        /// </summary>
        public string ReadWord(char end)
        {
            WipeBlank();
            int point = Position;
            int parens = 0;    //括号数量
            int middles = 0;   //中括号号数量
            int quotes = 0;    //单引号数量(Sql语句中应为偶数)
            while (!IsEnd && (!(Ch == end && parens <= 0 && middles <= 0) || quotes % 2 != 0))
            {
                if (quotes % 2 == 0)
                {
                    if (Ch == '(') parens++;
                    if (Ch == ')') parens--;
                    if (Ch == '[') middles++;
                    if (Ch == ']') middles--;
                }
                if (Ch == '\'') quotes++;
                Position++;
            }
            if (!IsEnd && Ch == end) Position++;

            string result = SqlString.Substring(point, Position - point);
            if (result.Length >= 1 && result[result.Length - 1] == end)
            {
                result = result.Substring(0, result.Length - 1);
            }

            return result.Trim();
        }
        public string ReadWord()
        {
            return ReadWord(ch => char.IsWhiteSpace(ch));
        }
        /// <summary>
        /// Reads until predicate matches at depth zero outside quotes, with two extra stops. A word
        /// that began with '(' ends after its closing ')', so "(a)b" gives "(a)". A word also ends
        /// in front of a top-level '(', so "count(*)" gives "count" and leaves "(*)" for the next
        /// read.
        /// </summary>
        public string ReadWord(Predicate<char> predicate)
        {
            WipeBlank();
            int point = Position;
            int parens = 0;    //括号数量
            int middles = 0;   //中括号号数量
            int quotes = 0;    //单引号数量(Sql语句中应为偶数)
            char begin = '\0'; //起始字符
            char last = '\0';  //上一个字符
            while (!IsEnd && (!(predicate(Ch) && parens <= 0 && middles <= 0) || quotes % 2 != 0))
            {
                if (begin == '\0') begin = Ch;
                if (begin == '(' && last == ')' && parens == 0 && quotes % 2 == 0)
                {
                    break;
                }
                last = Ch;

                if (quotes % 2 == 0)
                {
                    if (Ch == '(') parens++;
                    if (Ch == ')') parens--;
                    if (Ch == '[') middles++;
                    if (Ch == ']') middles--;
                }
                if (Ch == '\'') quotes++;
                Position++;
                if (!IsEnd && Ch == '(' && parens == 0 && quotes % 2 == 0)
                {
                    break;
                }
            }

            return SqlString.Substring(point, Position - point).Trim();
        }
        public string ReadToEnd()
        {
            WipeBlank();
            if (!IsEnd)
            {
                string words = SqlString.Substring(Position);
                Position = SqlString.Length;
                return words.Trim();
            }
            else return string.Empty;
        }
        /// <summary>
        /// Reads one single-quoted literal, optionally N-prefixed, where '' stands for a quote, and
        /// returns it in double quotes with '' turned into ', so 'it''s' becomes "it's" and N'ab'
        /// becomes N"ab". Returns empty when no quote is at the cursor; an unterminated literal
        /// comes back as read.
        /// </summary>
        public string ReadString()
        {
            WipeBlank();
            int point = Position;
            bool isUnicode = false;
            if (!IsEnd && Ch == 'N' && !NextIsEnd && ChNext == '\'')
            {
                Position++;
                isUnicode = true;
            }
            if (!IsEnd && Ch == '\'')
            {
                Position++;
                while (!IsEnd)
                {
                    if (Position < SqlString.Length - 1 && Ch == '\'' && ChNext == '\'') Position += 2;
                    else
                    {
                        if (Ch != '\'') Position++;
                        else { break; }
                    }
                }
                if (!IsEnd && Ch == '\'') Position++;
            }

            string value = SqlString.Substring(point, Position - point);
            if (isUnicode)
            {
                if (value.Length >= 3 && value[0] == 'N' && value[1] == '\'' && value[value.Length - 1] == '\'')
                {
                    value = value.Substring(2, value.Length - 3);
                    value = $"N\"{value.Replace("''", "'").Replace("\\\"", "\"").Replace("\\\\", "\\")}\"";
                }
            }
            else
            {
                if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                {
                    value = value.Substring(1, value.Length - 2);
                    value = $"\"{value.Replace("''", "'").Replace("\\\"", "\"").Replace("\\\\", "\\")}\"";
                }
            }

            return value.Trim();
        }

        /// <summary>
        /// A string literal if one is there, otherwise a value with at most one dotted part, as in
        /// "t.col" or "[t].[c]".
        /// </summary>
        public string ReadOpValue()
        {
            WipeBlank();
            string value = ReadString();
            if (!value.IsEmpty()) return value;
            else
            {
                value = ReadValue();

                if (!IsEnd && Ch == '.')
                {
                    Position++;
                    value = $"{value}.{ReadValue()}";
                }

                return value;
            }
        }
        /// <summary>
        /// A [bracketed] name keeps its brackets; otherwise a run of letters, digits, '_' and '@',
        /// empty if the cursor is on anything else.
        /// </summary>
        private string ReadValue()
        {
            WipeBlank();
            string word = ReadWord('[', ']');
            if (!word.IsEmpty()) return $"[{word}]";
            else
            {
                SavePoint();
                while (!IsEnd && (
                    (Ch >= 'A' && Ch <= 'Z') ||
                    (Ch >= 'a' && Ch <= 'z') ||
                    (Ch >= '0' && Ch <= '9') ||
                    (Ch == '_') ||
                    (Ch == '@')
                    ))
                {
                    Position++;
                }
                return GetPointSql();
            }
        }

        /// <summary>
        /// Consumes one of ( ) + - * / % and returns it, or returns empty without moving.
        /// </summary>
        public string ReadOperator()
        {
            WipeBlank();

            SavePoint();
            if (!IsEnd && (Ch == '(' || Ch == ')' || Ch == '+' || Ch == '-' || Ch == '*' || Ch == '/' || Ch == '%'))
            {
                Position++;
            }

            return GetPointSql();
        }
    }
}
