/*
 * Scans a string for bracketed macros and lets a subclass decide what replaces each one. Interpret
 * walks Source one character at a time and keeps the latest '[' in Start. On each ']' it parses
 * the text between the brackets into a MacroItem, then asks TryReplace for the new text and the
 * index to splice from. After a splice the scan restarts at that index so the inserted text is
 * read again, unless the new string repeats one already seen. Start and End are visible to
 * TryReplace during the call and are reset to -1 after every ']'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Push.Utils
{
    /// <summary>
    /// 宏
    /// </summary>
    public abstract class BaseMacro
    {
        public BaseMacro(string source, MacroData data)
        {
            this.Data = data;
            this.Source = source;

            this.Start = -1;
            this.End = -1;
        }

        public MacroData Data { get; private set; }

        protected string Source { get; private set; }

        protected int Start { get; set; }

        protected int End { get; set; }

        public string Interpret()
        {
            int count = 0;

            HashSet<string> history = new HashSet<string>();
            for (int i = 0; i < Source.Length; i++)
            {
                // Each '[' overwrites Start, so the innermost bracket pair is handled first; for
                // "[a[b]]" the first ']' sees the content "b".
                if (Source[i] == '[') Start = i;
                if (Source[i] == ']')
                {
                    if (Start != -1)
                    {
                        End = i;

                        string content = this.Read(Start + 1, End);


                        MacroItem macro = new MacroItem(content);
                        if (macro.Interpret())
                        {
                            // replace starts as the raw content and backIndex as the '[' position;
                            // a subclass may move backIndex earlier to swallow a whole block, as
                            // the block macros do.
                            string replace = content;
                            int backIndex = Start;
                            if (this.TryReplace(macro, ref backIndex, ref replace))
                            {
                                // ++count < MAX_COUNT allows at most 1999 splices per call; any
                                // later match is left as it is.
                                if ((++count < MAX_COUNT))
                                {
                                    history.Add(this.Source);
                                    this.ReplaceSource(backIndex, End, replace);
                                    if (!history.Contains(this.Source))
                                    {
                                        // Setting i to backIndex - 1 makes the loop's i++ land on
                                        // backIndex, so the replacement is scanned again; if
                                        // "a[X]b" becomes "a12b", scanning resumes at index 1.
                                        i = backIndex - 1;
                                    }
                                }

                            }
                        }
                    }
                    Start = -1;
                    End = -1;
                }
            }
            return Source;
        }
        protected abstract bool TryReplace(MacroItem macro, ref int backIndex, ref string replace);
        /// <summary>
        /// Replaces the inclusive range start..end, both brackets included, with replace.
        /// </summary>
        protected void ReplaceSource(int start, int end, string replace)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Source.Substring(0, start));
            sb.Append(replace);
            if (End + 1 < Source.Length)
            {
                sb.Append(Source.Substring(end + 1));
            }
            Source = sb.ToString();
        }
        /// <summary>
        /// Returns the characters from start up to but not including end, or an empty string when
        /// the range is reversed or runs past the string.
        /// </summary>
        protected string Read(int start, int end)
        {
            if (start > end || Source.Length < end)
                return string.Empty;
            return Source.Substring(start, end - start);
        }

        private static int MAX_COUNT = 2000;
    }
}
