/*
 * Money is an immutable amount in a Currency, rounded on creation to the smaller of the system
 * money precision and the currency's digits. Adding or subtracting requires the same currency
 * identifier. When the two rates differ, or either side is already complex, the result is marked
 * complex and can no longer be converted with ToLocal or To. Scaling keeps the currency and the
 * complex flag, and dividing by a Quantity gives a Price.
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class Money
    {
        private Money(decimal amount, Currency currency) : this(amount, currency, false) { }
        private Money(decimal amount, Currency currency, bool isComplex)
        {
            Precision p = SysData.Precision;
            // Example: a system money precision of 2 and a currency with 0 digits give Digits 0,
            // so every amount is rounded to whole units.
            this.Digits = p.Money < currency.Digits ? p.Money : currency.Digits;
            this.Amount = amount.Round(this.Digits);
            this.Currency = currency;
            this.IsComplex = isComplex;
        }

        public decimal Amount { get; }
        public Currency Currency { get; }
        public bool IsComplex { get; }
        public int Digits { get; }
        /// <summary>
        /// Gives -1, 0 or 1 from the already rounded amount.
        /// </summary>
        public int Sign { get { return System.Math.Sign(this.Amount); } }

        public Money Clone(decimal newAmount)
        {
            return new Money(newAmount, this.Currency, this.IsComplex);
        }

        public Money ToLocal()
        {
            if (this.IsComplex) { throw new Push.Core.WarnException(1150007, Push.Core.R.G(115004002, "")); }
            // Local has rate one, so the amount is simply multiplied by this currency's rate: 100
            // at rate 7 becomes 700 local.
            return new Money(this.Amount * this.Currency.ExRate, Currency.Local);
        }

        public Money To(Currency currency)
        {
            if (this.IsComplex) { throw new Push.Core.WarnException(1150014, Push.Core.R.G(115004003, "")); }
            // Goes through the local amount: 100 at rate 7 into a currency at rate 3.5 becomes 100
            // * 7 / 3.5 = 200, then is rounded to the target's digits. A target rate of zero
            // throws DivideByZeroException.
            return new Money(this.Amount * this.Currency.ExRate / currency.ExRate, currency);
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Push.Utils.Fmt.Format(this.Amount, this.Digits), this.Currency);
        }

        public static Money operator +(Money money1, Money money2)
        {
            Currency.MustEqual(money1.Currency, money2.Currency);
            // The sum keeps money1's currency, including its rate, even when money2's rate
            // differs; that case marks the result complex.
            bool isComplex = money1.IsComplex || money2.IsComplex || !money1.Currency.IsEqualRate(money2.Currency);
            return new Money(money1.Amount + money2.Amount, money1.Currency, isComplex);
        }

        public static Money operator -(Money money1, Money money2)
        {
            Currency.MustEqual(money1.Currency, money2.Currency);
            bool isComplex = money1.IsComplex || money2.IsComplex || !money1.Currency.IsEqualRate(money2.Currency);
            return new Money(money1.Amount - money2.Amount, money1.Currency, isComplex);
        }

        /// <summary>
        /// Clone re-rounds the product to Digits and keeps IsComplex.
        /// </summary>
        public static Money operator *(Money money, decimal rate)
        {
            return money.Clone(money.Amount * rate);
        }

        /// <summary>
        /// Same as multiplication; a rate of zero throws DivideByZeroException.
        /// </summary>
        public static Money operator /(Money money, decimal rate)
        {
            return money.Clone(money.Amount / rate);
        }

        /// <summary>
        /// Yields the amount per quantity unit, in this money's currency and the quantity's unit;
        /// IsComplex is not carried over.
        /// </summary>
        public static Price operator /(Money money, Quantity qty)
        {
            return Price.Create(money.Amount / qty.Qty, money.Currency, qty.Unit);
        }

        public static Money Create(decimal amount)
        {
            return new Money(amount, Currency.Local);
        }

        public static Money Create(decimal amount, Currency currency)
        {
            return new Money(amount, currency);
        }

        public static Money Zero()
        {
            return new Money(decimal.Zero, Currency.Local);
        }

        public static Money Zero(Currency currency)
        {
            return new Money(decimal.Zero, currency);
        }
    }
}
