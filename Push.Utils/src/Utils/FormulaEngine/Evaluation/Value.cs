using System;
using System.Globalization;

namespace Push.Utils.FormulaEngine.Evaluation
{
    /// <summary>
    /// 公式值：NULL、数字（decimal）、字符串、布尔、日期
    /// </summary>
    public sealed class Value
    {
        /// <summary>
        /// Exactly one kind per instance. The other fields hold defaults.
        /// </summary>
        private enum Kind { Null, Number, String, Boolean, Date }

        private readonly Kind _kind;

        private Value(Kind kind, decimal number, string str, bool b, DateTime date)
        {
            _kind = kind;
            Number = number;
            Str = str;
            Bool = b;
            Date = date;
        }

        /// <summary>
        /// Shared instance. Test with IsNull rather than by reference, because FromString(null)
        /// also returns this.
        /// </summary>
        public static readonly Value Null = new Value(Kind.Null, 0, null, false, DateTime.MinValue);

        public static Value FromNumber(decimal number) => new Value(Kind.Number, number, null, false, DateTime.MinValue);

        /// <summary>
        /// Str is never null for the String kind.
        /// </summary>
        public static Value FromString(string str) => str == null ? Null : new Value(Kind.String, 0, str, false, DateTime.MinValue);

        public static Value FromBool(bool b) => new Value(Kind.Boolean, 0, null, b, DateTime.MinValue);

        public static Value FromDate(DateTime date) => new Value(Kind.Date, 0, null, false, date);

        public bool IsNull => _kind == Kind.Null;

        public bool IsNumber => _kind == Kind.Number;

        public bool IsString => _kind == Kind.String;

        public bool IsBoolean => _kind == Kind.Boolean;

        public bool IsDate => _kind == Kind.Date;

        /// <summary>
        /// Number, Str, Bool and Date are only meaningful for the matching kind. Otherwise they
        /// read 0, null, false or MinValue.
        /// </summary>
        public decimal Number { get; private set; }

        public string Str { get; private set; }

        public bool Bool { get; private set; }

        public DateTime Date { get; private set; }

        public override string ToString()
        {
            switch (_kind)
            {
                case Kind.Number:
                    return Number.ToString(CultureInfo.InvariantCulture);
                case Kind.String:
                    return Str;
                case Kind.Boolean:
                    return Bool ? "true" : "false";
                case Kind.Date:
                    // The time part is omitted when it is exactly midnight. Output is always
                    // invariant-culture.
                    return Date.ToString(Date.Date == Date ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            // Null renders as "NULL".
            return "NULL";
        }
    }
}
