/*
 * First macro pass. It replaces any macro that a MacroSystemParameters reader in MacroData can
 * parse, formatting the value with the macro's Prop. Other readers are skipped, and macros that no
 * such reader accepts stay for the later passes.
 */
namespace Push.Utils
{
    public class SystemMacro : BaseMacro
    {
        public IMacroFormatter Formatter { get; private set; }
        public SystemMacro(string source, MacroData data, IMacroFormatter formatter)
            : base(source, data)
        {
            this.Formatter = formatter;
        }
        protected override bool TryReplace(MacroItem macro, ref int backIndex, ref string replace)
        {
            // The first matching reader in Data.Values order wins.
            foreach (IMacroValueReader valueReader in Data.Values)
            {
                if (valueReader is MacroSystemParameters)
                {
                    if (valueReader.CanParse(macro))
                    {
                        replace = Format(valueReader.Parse(macro), macro.Prop);
                        return true;
                    }

                }
            }
            return false;

        }
        protected int GetRowIndex(MacroItem macro)
        {
            if (macro.PreProp.IsNotEmpty())
            {
                int rowNo;
                if (int.TryParse(macro.PreProp, out rowNo))
                    return rowNo;
            }
            return 0;
        }

        protected string Format(object value, string format)
        {
            return Formatter.Format(value, format);
        }
    }
}
