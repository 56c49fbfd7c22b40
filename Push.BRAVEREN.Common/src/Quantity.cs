/*
 * Represents an immutable amount in a unit of measure. Each construction rounds it to the system
 * quantity precision taken from SysData. Addition, subtraction and the ordering comparisons
 * require equal units. When the units differ they throw WarnException through Unit.MustEqual
 * rather than return false. ConvertTo is the only member that moves an amount into another unit.
 */
using System;
using Push.Core;
using Push.Core.Caching;
using Push.Utils;
using ObjectExtensions = Push.ObjectExternsions;
using DecimalExtensions = Push.DecimalExternsions;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 数量
    /// </summary>
    [Serializable]
    public class Quantity
    {
        private Quantity(decimal qty, Unit unit)
        {
            Precision precision = SysData.Precision;

            // With 2 quantity digits, 3.14159 is stored as 3.14 and Digits records 2.
            this.Qty = qty.Round(precision.Quantity);
            this.Unit = unit;

            this.Digits = precision.Quantity;
        }

        public decimal Qty { get; }

        public Unit Unit { get; }

        public int Digits { get; }

        public int Sign => Math.Sign(Qty);

        /// <summary>
        /// Multiplies by the caller's qtyRate and does not check the source unit. For example, 3 at
        /// rate 12 gives 36 in newUnit, which is then rounded.
        /// </summary>
        public Quantity ConvertTo(Unit newUnit, decimal qtyRate)
        {
            return new Quantity(Qty * qtyRate, newUnit);
        }

        public override string ToString()
        {
            return $"{Fmt.Format(Qty)} {Unit}";
        }

        public static Quantity operator +(Quantity qty1, Quantity qty2)
        {
            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return new Quantity(qty1.Qty + qty2.Qty, qty1.Unit);
        }

        public static Quantity operator -(Quantity qty1, Quantity qty2)
        {
            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return new Quantity(qty1.Qty - qty2.Qty, qty1.Unit);
        }

        public static bool operator >(Quantity qty1, Quantity qty2)
        {
            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return qty1.Qty > qty2.Qty;
        }

        public static bool operator >=(Quantity qty1, Quantity qty2)
        {
            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return qty1.Qty >= qty2.Qty;
        }

        public static bool operator ==(Quantity qty1, Quantity qty2)
        {
            // Two nulls are equal and a single null is unequal; units are checked only once both
            // sides exist.
            if (qty1 is null || qty2 is null)
                return qty1 is null && qty2 is null;

            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return qty1.Qty == qty2.Qty;
        }

        public static bool operator <(Quantity qty1, Quantity qty2)
        {
            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return qty1.Qty < qty2.Qty;
        }

        public static bool operator <=(Quantity qty1, Quantity qty2)
        {
            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return qty1.Qty <= qty2.Qty;
        }

        public static bool operator !=(Quantity qty1, Quantity qty2)
        {
            // Follows the same null handling as ==, so exactly one null operand gives true.
            if (qty1 is null || qty2 is null)
                return !(qty1 is null && qty2 is null);

            Unit.MustEqual(qty1.Unit, qty2.Unit);

            return qty1.Qty != qty2.Qty;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Uses Unit.Empty; because units compare by UomID through IsEqual, quantities made this
        /// way combine with each other.
        /// </summary>
        public static Quantity Create(decimal qty)
        {
            return new Quantity(qty, Unit.Empty);
        }

        public static Quantity Create(decimal qty, Unit unit)
        {
            return new Quantity(qty, unit);
        }
    }
}
