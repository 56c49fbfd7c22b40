/*
 * Wraps a unit-of-measure identifier. IsEqual and MustEqual compare units by that identifier, and
 * MustEqual turns a mismatch into a WarnException.
 */
using Push.Core;
using Push.Utils;
using ObjectExtensions = Push.ObjectExternsions;
using StringExtensions = Push.StringExternsions;
using System;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 计量单位
    /// </summary>
    [Serializable]
    public class Unit
    {
        private Unit(string uomId)
        {
            UomID = uomId;
        }

        public string UomID { get; }

        public bool IsEqual(Unit unit)
        {
            // A null unit counts as unequal, so MustEqual with a null second unit throws
            // WarnException.
            return unit != null && UomID.IsEqual(unit.UomID);
        }

        public override string ToString()
        {
            if (UomID.IsNotEmpty())
                return UomID;

            // An empty identifier shows a resource text instead of an empty string.
            return R.G(115007002, "");
        }

        public static Unit Create(string uomId)
        {
            return new Unit(uomId);
        }

        public static Unit Empty
        {
            // Returns a new instance on each call, so compare these units with IsEqual rather than
            // ==.
            get { return new Unit(string.Empty); }
        }

        public static void MustEqual(Unit unit1, Unit unit2)
        {
            if (!unit1.IsEqual(unit2))
                throw new WarnException(1150005, string.Format(R.G(115007001, ""), unit1, unit2));
        }
    }
}
