/*
 * Replaces the remaining field macros with values from MacroData and formats each one through the
 * supplied IMacroFormatter, using the macro's Prop as the format. A macro with a PreName first
 * tries the table of that name. It is read either as an aggregate (count, max, min, sum or avg
 * named by PreProp) or as one row whose index comes from PreProp. If that fails, it tries the
 * value readers whose Category equals PreName. A macro without a PreName goes only to readers with
 * an empty Category.
 */
using System;
using System.Linq;

namespace Push.Utils
{
    public class FieldMacro : BaseMacro
    {
        public IMacroFormatter Formatter { get; private set; }
        public FieldMacro(string source, MacroData data, IMacroFormatter formatter)
            : base(source, data)
        {
            this.Formatter = formatter;
        }
        protected override bool TryReplace(MacroItem macro, ref int backIndex, ref string replace)
        {
            if (!string.IsNullOrEmpty(macro.PreName))
            {
                IMacroTableReader tableReader = Data.GetTable(macro.PreName);
                if (tableReader != null)
                {
                    if (tableReader.CanParse(macro.Name))
                    {
                        // PreProp is lowercased so "SUM" or "Sum" match the lowercase keywords;
                        // "[Orders(sum):Amount(N2)]" gives Format(Sum("Amount"), "N2").
                        string preProp = macro.PreProp.ToLower();
                        if (preProp.IsEqual("count"))
                        {
                            replace = Format(tableReader.GetCount(), macro.Prop);
                            return true;
                        }
                        else if (preProp.IsEqual("max"))
                        {
                            replace = Format(tableReader.Max(macro.Name), macro.Prop);
                            return true;
                        }
                        else if (preProp.IsEqual("min"))
                        {
                            replace = Format(tableReader.Min(macro.Name), macro.Prop);
                            return true;
                        }
                        else if (preProp.IsEqual("sum"))
                        {
                            replace = Format(tableReader.Sum(macro.Name), macro.Prop);
                            return true;
                        }
                        else if (preProp.IsEqual("avg"))
                        {
                            replace = Format(tableReader.Avg(macro.Name), macro.Prop);
                            return true;
                        }
                        // Reached only when PreProp is not an aggregate keyword;
                        // "[Orders(2):Amount]" reads row 2, and an empty PreProp reads row 0.
                        int rowIndex = GetRowIndex(macro);
                        IMacroValueReader mvr = tableReader.GetReader(rowIndex);
                        if (mvr != null && mvr.CanParse(macro))
                        {
                            replace = Format(mvr.Parse(macro), macro.Prop);
                            return true;
                        }
                    }
                }

                // Also reached when the table exists but cannot parse the name, or when the row
                // reader declines the macro; the first matching reader wins.
                foreach (IMacroValueReader valueReader in Data.Values)
                {
                    if (valueReader.Category.IsEqual(macro.PreName) &&
                        valueReader.CanParse(macro))
                    {
                        replace = Format(valueReader.Parse(macro), macro.Prop);
                        return true;
                    }
                }
            }
            else
            {
                foreach (IMacroValueReader valueReader in Data.Values)
                {
                    if (valueReader.Category.IsEmpty() && valueReader.CanParse(macro))
                    {
                        replace = Format(valueReader.Parse(macro), macro.Prop);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A PreProp that is empty or not an integer falls back to row 0.
        /// </summary>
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
