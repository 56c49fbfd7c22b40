/*
 * Splits the text inside one pair of brackets into PreName(PreProp):Name(Prop). It uses
 * MacroReader, so colons and parentheses inside quotes or nested groups are ignored.
 */
using System;

namespace Push.Utils
{
    public class MacroItem
    {
        public MacroItem(string source)
        {
            this.Reader = new MacroReader(string.Format("{0}", source));
        }

        public bool Interpret()
        {
            int preSplit = this.Reader.IndexOf(':');
            int lastSplit = this.Reader.LastIndexOf(':');
            int length = this.Reader.Source.Length;
            // More than one top-level colon makes the text invalid. With no colon both indexes are
            // -1, PreName and PreProp stay empty, and the whole text is read as Name(Prop).
            if (preSplit != lastSplit)
                return false;

            int start = 0;
            PreName = this.Reader.ReadEnd(ref start, preSplit, '(');
            PreProp = Reader.ReadEnd(ref start, preSplit, ')');
            start = preSplit + 1;
            Name = Reader.ReadEnd(ref start, length, '(');
            Prop = Reader.ReadEnd(ref start, length, ')');
            return true;
        }

        public string PreName { get; private set; }
        public string PreProp { get; private set; }
        public string Name { get; private set; }

        public string Prop { get; private set; }

        /// <summary>
        /// This is the length of the inner text; callers add 2 for the brackets.
        /// </summary>
        public int Length { get { return this.Reader.Source.Length; } }

        public MacroReader Reader { get; private set; }
    }
}
