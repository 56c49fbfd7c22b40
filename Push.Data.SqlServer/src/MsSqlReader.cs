/*
 * Scans a SQL string with one cursor, Position, reading words, delimited groups, string literals,
 * operands and operators. Each read skips whitespace first and leaves Position after what it
 * returns, so callers chain reads in order. KeyEquals only peeks. The group readers track nesting
 * in parentheses and square brackets, and they ignore both inside single-quoted text. Point is a
 * second marker shared by SavePoint, GetPointSql and ReadValue, so ReadOpValue and ReadOperator
 * overwrite it.
 */
using System;
 
namespace Push.Data.SqlServer
{
	public class MsSqlReader
	{
		public MsSqlReader(string sqlString)
		{
			this.SqlString = sqlString;
			this.Position = 0;

			// Runs before any read, so every later read starts at 0 on text with the redundant
			// outer parentheses removed.
			this.RemoveParentheses();
		}

		public string SqlString { get; private set; }
		/// <summary>
		/// Strips outer parentheses only while one pair wraps the whole text. "((a = 1))" becomes
		/// "a = 1", but "(a) or (b)" stays, because the group read from the start is "a", not "a)
		/// or (b".
		/// </summary>
		protected void RemoveParentheses() {
			this.SqlString = this.SqlString.IsEmpty() ? string.Empty : this.SqlString.Trim();
			while (SqlString.IsMatch(@"\([\s\S]*\)")) {
				string outString = this.ReadWord('(', ')');
				this.Position = 0;
				if (outString != SqlString.Substring(1, SqlString.Length - 2).Trim()) break;
				this.SqlString = outString;
			}
		}
		/// <summary>
		/// Reads one word per keyword and compares them in order. Once a word differs, no more
		/// words are read. The cursor is then restored.
		/// </summary>
		public bool KeyEquals(params string[] keyWords)
		{
			if (keyWords.IsNotEmpty())
			{
				bool flag = true;
				int position = this.Position;
				foreach (string words in keyWords) {
					if (flag) flag = this.ReadWord().IsEqual(words);
				}
				this.Position = position;

				return flag;
			}
			return false;
		}

		public int Point { get; private set; }
		public void SavePoint()
		{
			this.Point = this.Position;
		}

		/// <summary>
		/// Position must not be behind Point.
		/// </summary>
		public string GetPointSql()
		{
			return this.SqlString.Substring(this.Point, this.Position - this.Point);
		}

		public int Position { get; private set; }
		/// <summary>
		/// Ch and ChNext index the string directly, so check IsEnd or NextIsEnd first.
		/// </summary>
		public char Ch { get { return this.SqlString[this.Position]; } }
		public char ChNext { get { return this.SqlString[this.Position + 1]; } }
		public bool IsEnd { get { return this.Position >= this.SqlString.Length; } }
		public bool NextIsEnd { get { return this.Position + 1 >= this.SqlString.Length; } }

		public void WipeBlank()
		{
			while (!this.IsEnd && char.IsWhiteSpace(this.Ch)) this.Position++;
		}

		public void WipeWords(int wordCount)
		{
			while (!this.IsEnd && wordCount > 0) {
				ReadWord(); wordCount--;
			}
			this.WipeBlank();
		}

		/// <summary>
		/// Returns the text between begin and its matching end, trimmed and without the delimiters,
		/// so "(x (y) ')')" gives "x (y) ')'". If the cursor is not on begin, nothing is consumed
		/// and the result is empty.
		/// </summary>
		public string ReadWord(char begin, char end)
		{
			this.WipeBlank();
			int start = this.Position; 
			int parenthesesCount = 0, bracketCount = 0, singleQuotationCount = 0;
			if (!this.IsEnd && this.Ch == begin) {
				this.Position++;
				while (!this.IsEnd && (this.Ch != end || parenthesesCount > 0 || bracketCount > 0 || singleQuotationCount % 2 != 0)) {
					if (singleQuotationCount % 2 == 0) {
						if (this.Ch == '(') parenthesesCount++;
						if (this.Ch == ')') parenthesesCount--;
						if (this.Ch == '[') bracketCount++;
						if (this.Ch == ']') bracketCount--;
					}
					if (Ch == '\'') singleQuotationCount++;
					this.Position++;
				}
				if (!this.IsEnd && this.Ch == end) this.Position++;
			}

			string outString = this.SqlString.Substring(start, this.Position - start);
			if (outString.Length >= 2 && outString[0] == begin && outString[outString.Length - 1] == end)
				outString = outString.Substring(1, outString.Length - 2);
			return outString.Trim();
		}

		/// <summary>
		/// Reads up to the first end character outside nesting and quotes, then consumes and drops
		/// it. With ',' on "f(a,b), c" it returns "f(a,b)".
		/// </summary>
		public string ReadWord(char end) 
		{
			this.WipeBlank();
			int start = this.Position;
			int parenthesesCount = 0, bracketCount = 0, singleQuotationCount = 0;
			while (!this.IsEnd && (this.Ch != end || parenthesesCount > 0 || bracketCount > 0 || singleQuotationCount % 2 != 0)) {
				if (singleQuotationCount % 2 == 0) {
					if (this.Ch == '(') parenthesesCount++;
					if (this.Ch == ')') parenthesesCount--;
					if (this.Ch == '[') bracketCount++;
					if (this.Ch == ']') bracketCount--;
				}
				if (Ch == '\'') singleQuotationCount++;
				this.Position++;
			}
			if (!this.IsEnd && this.Ch == end) this.Position++;

			string outString = this.SqlString.Substring(start, this.Position - start);
			if (outString.Length >= 1 && outString[outString.Length - 1] == end)
				outString = outString.Substring(0, outString.Length - 1);
			return outString.Trim();
		}

		public string ReadWord()
		{
			return this.ReadWord(ch => char.IsWhiteSpace(ch));
		}


		/// <summary>
		/// Also stops before a depth-zero '(' once a character has been read, so "count(x)" yields
		/// "count". It also stops after a group that opened the word, so "(a)b" yields "(a)".
		/// </summary>
		public string ReadWord(Predicate<char> predicate) 
		{
			this.WipeBlank();
			int start = this.Position;
			int parenthesesCount = 0, bracketCount = 0, singleQuotationCount = 0;
			char preCh = '\0', nextCh = '\0';
			while (!this.IsEnd && (!predicate(this.Ch) || parenthesesCount > 0 || bracketCount > 0 || singleQuotationCount % 2 != 0)) {
				if (preCh == '\0') preCh = Ch;
				if (preCh == '(' && nextCh == ')' && parenthesesCount == 0 && singleQuotationCount % 2 == 0) 
					break;
				nextCh = Ch;
				if (singleQuotationCount % 2 == 0) {
					if (this.Ch == '(') parenthesesCount++;
					if (this.Ch == ')') parenthesesCount--;
					if (this.Ch == '[') bracketCount++;
					if (this.Ch == ']') bracketCount--;
				}

				if (Ch == '\'') singleQuotationCount++;
				this.Position++;
				if (!this.IsEnd && this.Ch == '(' && parenthesesCount == 0 && singleQuotationCount % 2 == 0)
					break;
			}
			return this.SqlString.Substring(start, this.Position - start).Trim();
		}

		public string ReadToEnd()
		{
			this.WipeBlank();
			if (!this.IsEnd) {
				string outString = this.SqlString.Substring(this.Position);
				this.Position = this.SqlString.Length;
				return outString.Trim();
			}
			return string.Empty;
		}

		/// <summary>
		/// Reads 'text' or N'text', where '' is an escaped quote, and returns the text in double
		/// quotes with '' collapsed, so N'it''s' gives N"it's". If the cursor is not on a literal,
		/// the result is empty.
		/// </summary>
		public string ReadString() 
		{
			this.WipeBlank();
			int start = this.Position;
			bool isNString = false;
			if (!this.IsEnd && this.Ch == 'N' && !this.NextIsEnd && this.ChNext == '\'') { this.Position++; isNString = true; }
			if (!this.IsEnd && this.Ch == '\'')
			{
				this.Position++;
				while (!this.IsEnd)
				{
					if (Position < SqlString.Length - 1 && Ch == '\'' && ChNext == '\'') {
						this.Position += 2; 
					} else {
						if (this.Ch == '\'') break;
						this.Position++;
					}
				}
				if (!this.IsEnd && this.Ch == '\'') 
					this.Position++;
			} 
			
			string outString = this.SqlString.Substring(start, this.Position - start);

			if (isNString) {
				if (outString.Length >= 3 && outString[0] == 'N' && outString[1] == '\'' && outString[outString.Length - 1] == '\'') {
					outString = outString.Substring(2, outString.Length - 3);
					outString = string.Format("N\"{0}\"", outString.Replace("''", "'"));
				}
			} else if (outString.Length >= 2 && outString[0] == '\'' && outString[outString.Length - 1] == '\'') {
				outString = outString.Substring(1, outString.Length - 2);
				outString = string.Format("\"{0}\"", outString.Replace("''", "'"));
			}
			return outString.Trim();

		}

		/// <summary>
		/// Tries a literal first, then an operand, joining at most one dot-separated part, so
		/// "t.col" comes back whole.
		/// </summary>
		public string ReadOpValue()
		{
			this.WipeBlank();
			string ret = ReadString();
			if (!ret.IsEmpty()) return ret;

			ret = ReadValue();
			if (!this.IsEnd && this.Ch == '.') {
                this.Position++;
                ret = string.Format("{0}.{1}", ret, ReadValue());
            }
            return ret;
		}

		/// <summary>
		/// A bracketed identifier is re-wrapped in brackets. Otherwise this takes a run of ASCII
		/// letters, digits, '_' and '@', which may be empty.
		/// </summary>
		private string ReadValue()
		{
            this.WipeBlank();

			string ident = ReadWord('[', ']');
			if (!ident.IsEmpty()) return string.Format("[{0}]", ident);

			this.SavePoint();
			while (!this.IsEnd && ((Ch >= 'A' && Ch <= 'Z') || (Ch >= 'a' && Ch <= 'z') || (Ch >= '0' && Ch <= '9') || Ch == '_' || Ch == '@'))
				this.Position++;
			
			return this.GetPointSql();
		}

		/// <summary>
		/// Consumes one character only if it is a parenthesis or an arithmetic sign. Anything else,
		/// such as '=', yields an empty string.
		/// </summary>
		public string ReadOperator()
		{
			this.WipeBlank();
			this.SavePoint();

			if (!this.IsEnd) {
				if (Ch == '(' || Ch == ')' || Ch == '+' || Ch == '-' || Ch == '*' || Ch == '/' || Ch == '%') {
					this.Position++;
				}
			}
			return this.GetPointSql();
		}
	}
}
