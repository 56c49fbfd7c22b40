using System.Collections.Generic;

namespace FENBEVIA.View.Vo
{
    /// <summary>
    /// Scan type: a number (the code the page and the API use) with its name and direction.
    /// Compares equal to its number (ScanType.Equals(14)).
    /// </summary>
    public struct ScanTypeItem
    {
        /// <summary>
        /// default(ScanTypeItem) holds 0, which reads as ScanTypeInOut.Default.
        /// </summary>
        private readonly int _value;

        private ScanTypeItem(int value)
        {
            _value = value;
        }

        public static readonly ScanTypeItem ADVANCE_PUT_IN_APPLY = new ScanTypeItem(12);
        public static readonly ScanTypeItem 配送装车 = new ScanTypeItem(22);
        public static readonly ScanTypeItem RepairIn = new ScanTypeItem(48);
        public static readonly ScanTypeItem 维修发放 = new ScanTypeItem(60);

        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>
        {
            [12] = nameof(ADVANCE_PUT_IN_APPLY),
            [22] = nameof(配送装车),
            [48] = nameof(RepairIn),
            [60] = nameof(维修发放),
        };

        /// <summary>22, 23 and 24 go out; 0 is none; all others come in.</summary>
        public ScanTypeInOut ScanTypeInOut =>
            _value == 0 ? ScanTypeInOut.Default : _value == 22 || _value == 23 || _value == 24 ? ScanTypeInOut.Out : ScanTypeInOut.In;

        /// <summary>
        /// Unlike the Out rule, this does not include 24.
        /// </summary>
        public bool Is2223 => _value == 22 || _value == 23;

        public string GetName()
        {
            // A code without a named instance returns its number as text, so 14 gives "14".
            return Names.TryGetValue(_value, out var name) ? name : _value.ToString();
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        /// <summary>
        /// Any int converts; there is no check against the named codes.
        /// </summary>
        public static explicit operator ScanTypeItem(int value) { return new ScanTypeItem(value); }
        public static explicit operator int(ScanTypeItem item) { return item._value; }
        public static bool operator ==(ScanTypeItem a, ScanTypeItem b) { return a._value == b._value; }
        public static bool operator !=(ScanTypeItem a, ScanTypeItem b) { return a._value != b._value; }

        public override bool Equals(object obj)
        {
            // A boxed int compares by value, so Equals(14) works; == accepts only two items.
            if (obj is int i) return i == _value;
            return obj is ScanTypeItem other && other._value == _value;
        }

        public override int GetHashCode() { return _value; }
    }
}
