/*
 * Searches and reads a macro's text while tracking nesting. A character counts as a match only
 * when parentheses and brackets are balanced and the number of quote characters seen so far is
 * even. Single and double quotes share one counter, and brackets inside quotes are not counted.
 */
using System;
using System.Linq;
using System.Text;

namespace Push.Utils
{
    public class MacroReader
    {
        public MacroReader(string source)
        {
            this.Source = string.Format("{0}", source);
        }
        public string Source { get; private set; }


        public int IndexOf(char findChar)
        {
            int bk = 0; int bkt = 0;
            int qu = 0;
            for (int i = 0; i < Source.Length; i++)
            {
                var c = Source[i];
                if (c == findChar && bk == 0 && bkt == 0 && qu % 2 == 0)
                    return i;

                if (qu % 2 == 0)
                {
                    if (c == '(') bk++;
                    if (c == ')') bk--;

                    if (c == '[') bkt++;
                    if (c == ']') bkt--;
                }
                if (c == '\'' || c == '"') qu++;
            }
            return -1;
        }
        public int LastIndexOf(char findChar)
        {
            int bk = 0; int bkt = 0;
            int qu = 0;
            // Scanning backwards, a closing ')' or ']' is met first and drives its counter
            // negative; the counter returns to zero at the matching opener, so the depth check
            // still holds.
            for (int i = Source.Length - 1; i >= 0; i--)
            {
                var c = Source[i];
                if (c == findChar && bk == 0 && bkt == 0 && qu % 2 == 0)
                    return i;

                if (qu % 2 == 0)
                {
                    if (c == '(') bk++;
                    if (c == ')') bk--;

                    if (c == '[') bkt++;
                    if (c == ']') bkt--;
                }
                if (c == '\'' || c == '"') qu++;
            }
            return -1;
        }
        /// <summary>
        /// Reads from start up to length and stops at the first top-level endChar; start ends just
        /// past that character, which is left out of the result. For "Orders(sum):Amount" with
        /// start 0 and '(' the result is "Orders" and start becomes 7. With no endChar it reads up
        /// to length.
        /// </summary>
        public string ReadEnd(ref int start, int length, char endChar)
        {
            int bk = 0; int bkt = 0;
            int qu = 0;
            StringBuilder sb = new StringBuilder();
            while (start < length)
            {
                var c = Source[start++];
                // The check comes before the counters change, so '(' as endChar stops the read
                // before it would raise the depth.
                if (c == endChar && bk == 0 && bkt == 0 && qu % 2 == 0)
                {
                    break;
                }
                if (qu % 2 == 0)
                {
                    if (c == '(') bk++;
                    if (c == ')') bk--;

                    if (c == '[') bkt++;
                    if (c == ']') bkt--;
                }
                if (c == '\'' || c == '"') qu++;
                sb.Append(c);
            }
            return sb.ToString().Trim();
        }
    }
}
