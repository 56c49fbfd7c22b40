/*
 * Resolves conditional blocks made of an If tag, the condition text, a Value tag, the body and an
 * EndIf tag. The If tag's Prop names the operator. The Value tag's Prop names the data type, and
 * its Name gives the value compared against. The If and Value tags only record their positions. At
 * EndIf the condition text runs through the full Macro.Interpret pipeline and is compared, and the
 * whole block from the If '[' through the EndIf ']' is replaced by the body or by nothing. A Value
 * tag seen before any If is ignored.
 */
using System;

namespace Push.Utils
{
    public class IfMacro : BaseMacro
    {
        public IfMacro(string source, MacroData data)
            : base(source, data)
        {
            this.IfPosition = -1;
            this.ValuePosition = -1;
        }
        public MacroItem If { get; private set; }
        public MacroItem Value { get; private set; }
        public int IfPosition { get; private set; }

        public int ValuePosition { get; private set; }

        protected override bool TryReplace(MacroItem macro, ref int start, ref string replace)
        {
            if (macro.Name.IsEqual("If"))
            {
                If = macro;
                IfPosition = this.Start;
            }

            if (macro.PreName.IsEqual("Value") || macro.Name.IsEqual("Value"))
            {
                if (IfPosition != -1)
                {
                    this.Value = macro;
                    this.ValuePosition = Start;
                }
            }
            if (macro.Name.IsEqual("EndIf"))
            {
                if (this.IfPosition != -1 && ValuePosition != -1)
                {
                    // Skips "[" + If text + "]"; for "[If(>)][Amount][Value:100(int)]Big[EndIf]"
                    // the condition is "[Amount]" and the body is "Big".
                    string ifValue = Read(IfPosition + If.Length + 2, ValuePosition);
                    string yValue = Read(ValuePosition + Value.Length + 2, Start);
                    // The body is returned as written; its field macros are filled in by the later
                    // field pass.
                    replace = this.Replace(ifValue, yValue);
                    start = IfPosition;
                    IfPosition = -1;
                    ValuePosition = -1;
                    return true;
                }
            }
            return false;
        }
        private string Replace(string ifValue, string yText)
        {
            // The condition goes through Macro.Interpret, which always uses the text formatter,
            // whichever entry point started the outer pass.
            string value = Macro.Interpret(ifValue, Data);

            // Continuing the example, if Amount is 150 then int 150 compared with 100 gives 1, ">"
            // holds and "Big" is kept.
            bool found = Compare(this.Value.Prop, this.If.Prop, value, this.Value.Name);

            if (found)
            {
                return yText;
            }
            return string.Empty;

        }
        protected bool Compare(string dataType, string op, string chkVal, string stdVal)
        {
            try
            {
                if (string.IsNullOrEmpty(chkVal) == false)
                    chkVal = chkVal.Trim();
                if (string.IsNullOrEmpty(stdVal) == false)
                    stdVal = stdVal.Trim();

                // IsNull and IsNotNull test only the condition text and skip parsing.
                if (op.IsEqual("IsNull"))
                    return string.IsNullOrEmpty(chkVal);

                if (op.IsEqual("IsNotNull"))
                    return string.IsNullOrEmpty(chkVal) == false;

                // Both sides are parsed to the type named by dataType; a parse failure lands in
                // the catch, and the condition is false.
                int cr = this.GetComparable(dataType, chkVal).CompareTo(this.GetComparable(dataType, stdVal));
                if (op.IsEqual(">"))
                    return (cr == 1);

                if (op.IsEqual("<="))
                    return (cr != 1);

                if (op.IsEqual("<"))
                    return (cr == -1);

                if (op.IsEqual(">="))
                    return (cr != -1);

                if (op.IsEqual("=="))
                    return (cr == 0);

                if (op.IsEqual("!="))
                    return (cr != 0);

                // An unrecognised operator is true whenever the condition text is non-empty.
                return (string.IsNullOrEmpty(chkVal) == false);
            }
            catch (Exception)
            {
                return false;
            }
        }
        private IComparable GetComparable(string dataType, string value)
        {
            if (dataType.IsEqual("string"))
                return value;
            if (dataType.IsEqual("int"))
                return int.Parse(value);
            if (dataType.IsEqual("decimal"))
                return decimal.Parse(value);
            if (dataType.IsEqual("datetime"))
                return DateTime.Parse(value);
            // Unknown data types are compared as strings.
            return value;
        }
    }
}
