/*
 * Represents an immutable unit price tied to a currency and a unit of measure. Every result comes
 * from the private constructor. It rounds to the system price precision read from SysData at that
 * moment and records those digits. Arithmetic keeps the currency and unit and checks that they
 * match where two prices, or a price and a quantity, meet. Multiplying by a Quantity yields Money.
 */
using Push.Core;
using Push.Core.Caching;
using Push.Utils;
using System;
using ObjectExtensions = Push.ObjectExternsions;
using DecimalExtensions = Push.DecimalExternsions;
using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 价格
    /// </summary>
    [Serializable]
    public class Price
    {
        private Price(decimal unitPrice, Currency currency, Unit unit)
        {
            Precision precision = SysData.Precision;

            // Each construction rounds, so chained operations round every intermediate result.
            // Sign reflects the rounded value: 0.0004 at 3 digits gives 0.
            this.UnitPrice = unitPrice.Round(precision.Price);
            this.Currency = currency;
            this.Unit = unit;

            this.Digits = precision.Price;
        }

        public decimal UnitPrice { get; }

        public Currency Currency { get; }

        public Unit Unit { get; }

        public int Digits { get; }

        public int Sign => Math.Sign(UnitPrice);

        public Price Clone(decimal newPrice)
        {
            return new Price(newPrice, this.Currency, this.Unit);
        }

        public Price ToLocal()
        {
            return new Price(this.UnitPrice * this.Currency.ExRate, Currency.Local, this.Unit);
        }

        /// <summary>
        /// Converts through the local currency. With UnitPrice 10, source ExRate 7 and target
        /// ExRate 2, the result is 10 × 7 / 2 = 35 before rounding.
        /// </summary>
        public Price To(Currency currency)
        {
            return new Price(this.UnitPrice * this.Currency.ExRate / currency.ExRate, currency, this.Unit);
        }

        public override string ToString()
        {
            return $"{Fmt.Format(this.UnitPrice)} {this.Currency}/{this.Unit}";
        }

        /// <summary>
        /// A unit mismatch throws WarnException from Unit.MustEqual; the money keeps the price's
        /// currency.
        /// </summary>
        public static Money operator *(Price price, Quantity qty)
        {
            Unit.MustEqual(price.Unit, qty.Unit);

            return Money.Create(price.UnitPrice * qty.Qty, price.Currency);
        }

        public static Money operator *(Quantity qty, Price price)
        {
            Unit.MustEqual(price.Unit, qty.Unit);

            // Hands off to the other operator, which checks the units a second time.
            return price * qty;
        }

        public static Price operator *(Price price, decimal rate)
        {
            // Scaling by a plain decimal keeps the unit and currency and checks neither.
            return price.Clone(price.UnitPrice * rate);
        }

        public static Price operator /(Price price, decimal rate)
        {
            return price.Clone(price.UnitPrice / rate);
        }

        public static Price operator -(Price price1, Price price2)
        {
            Unit.MustEqual(price1.Unit, price2.Unit);
            Currency.MustEqual(price1.Currency, price2.Currency);

            return new Price(price1.UnitPrice - price2.UnitPrice, price1.Currency, price1.Unit);
        }

        public static Price operator +(Price price1, Price price2)
        {
            Unit.MustEqual(price1.Unit, price2.Unit);
            Currency.MustEqual(price1.Currency, price2.Currency);

            return new Price(price1.UnitPrice + price2.UnitPrice, price1.Currency, price1.Unit);
        }

        /// <summary>
        /// Unlike the forms that take two prices, adding or subtracting a bare decimal does no
        /// checks.
        /// </summary>
        public static Price operator -(Price price1, decimal price2)
        {
            return new Price(price1.UnitPrice - price2, price1.Currency, price1.Unit);
        }

        public static Price operator +(Price price1, decimal price2)
        {
            return new Price(price1.UnitPrice + price2, price1.Currency, price1.Unit);
        }

        /// <summary>
        /// When left out, the currency defaults to Currency.Local and the unit to Unit.Empty.
        /// </summary>
        public static Price Create(decimal price, Unit unit)
        {
            return new Price(price, Currency.Local, unit);
        }

        public static Price Create(decimal price, Currency currency)
        {
            return new Price(price, currency, Unit.Empty);
        }

        public static Price Create(decimal price, Currency currency, Unit unit)
        {
            return new Price(price, currency, unit);
        }

        public static Price Create(decimal price)
        {
            return new Price(price, Currency.Local, Unit.Empty);
        }
    }
}
