/*
 * Expands repeat blocks that open with a macro whose PreName is Foreach and close with one named
 * EndForeach. The opening tag only records itself and its position and is left in place. When the
 * closing tag arrives, the whole block from the opening '[' to the closing ']' is replaced by the
 * repeated body. BaseMacro then rescans from the block's start, so the macros in the expanded text
 * are read again.
 */
using System;
using System.Linq;
using System.Text;

namespace Push.Utils
{
    public class ForeachMacro : BaseMacro
    {
        public ForeachMacro(string source, MacroData data)
            : base(source, data)
        {

        }
        public MacroItem Foreach { get; private set; }

        public int Position { get; private set; }

        protected override bool TryReplace(MacroItem macro, ref int start, ref string replace)
        {
            if (macro.PreName.IsEqual("Foreach"))
            {
                Foreach = macro;
                // Start is the '[' of the current macro, read from BaseMacro while the scan is on
                // this macro.
                Position = this.Start;
            }
            if (macro.Name.IsEqual("EndForeach"))
            {
                if (Position != -1)
                {
                    string content = Read(Position, End + 1);
                    replace = Replace(content, macro);
                    // Moving start back to the opening tag makes BaseMacro splice over the whole
                    // block rather than just the end tag.
                    start = Position;
                    Position = -1;
                    return true;
                }
            }
            return false;
        }

        private string Replace(string content, MacroItem endMacro)
        {
            // Drops "[" + opening text + "]" from the front and the end tag with its brackets from
            // the back, leaving only the body.
            content = content.Substring(Foreach.Length + 2);
            content = content.Substring(0, content.Length - (endMacro.Length + 2));

            StringBuilder sb = new StringBuilder();

            string tableName = Foreach.Name;
            int count = 0;
            // A numeric name repeats the body that many times; "[Foreach:3]" yields three copies
            // in which "[@Index]" becomes 1, 2 and 3.
            if (int.TryParse(Foreach.Name, out count))
            {
                for (int i = 0; i < count; i++)
                {
                    string tmp = System.Text.RegularExpressions.Regex.Replace(content, @"[[][\s]*@Index[\s]*[]]",
                        string.Format("{0}", i + 1), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    sb.Append(tmp);
                }
            }
            else
            {
                IMacroTableReader reader = this.Data.GetTable(tableName);
                if (reader != null)
                {
                    for (int i = 0; i < reader.GetCount(); i++)
                    {
                        string tmp = System.Text.RegularExpressions.Regex.Replace(content, @"[[][\s]*@Index[\s]*[]]",
                            string.Format("{0}", i + 1), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // Rewrites "[Orders:" to "[Orders(0):" for the first row, so FieldMacro's
                        // row index picks that row, while "[@Index]" holds the 1-based row number.
                        // A missing table leaves the block empty.
                        tmp = System.Text.RegularExpressions.Regex.Replace(tmp, @"[[][\s]*" + tableName + "[\\s]*[:]", string.Format("[{0}({1}):", tableName, i),
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        sb.Append(tmp);
                    }
                }
            }
            return sb.ToString();
        }
    }
}
