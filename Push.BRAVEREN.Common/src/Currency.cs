/*
 * Immutable currency value holding an identifier, an exchange rate and a digit count. The
 * constructor is private, so instances come only from Create and Local, which look the digit count
 * up in SysData.Currencies. Equality compares identifiers only, while IsEqualRate compares rates,
 * so two instances of one currency may carry different rates.
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class Currency
    {
        private Currency(string currId, decimal exRate, int digits)
        {
            this.CurrID = currId;
            this.ExRate = exRate;
            this.Digits = digits;
        }

        public string CurrID { get; }
        public decimal ExRate { get; }
        public int Digits { get; }

        /// <summary>
        /// Null gives false. ExRate is ignored, so this is the check MustEqual and Money arithmetic
        /// rely on.
        /// </summary>
        public bool IsEqual(Currency currency)
        {
            return currency != null && this.CurrID.IsEqual(currency.CurrID);
        }

        public bool IsEqualRate(Currency currency)
        {
            return currency != null && this.ExRate == currency.ExRate;
        }

        public override string ToString()
        {
            return this.CurrID;
        }

        /// <summary>
        /// Builds a new instance on each read from SysData.Variables.CurrID at rate one, so
        /// Money.ToLocal multiplies by the source rate only.
        /// </summary>
        public static Currency Local
        {
            get
            {
                return Create(SysData.Variables.CurrID, decimal.One);
            }
        }

        /// <summary>
        /// Throws WarnException when currId is not in SysData.Currencies; otherwise Digits comes
        /// from that table and exRate is kept as given.
        /// </summary>
        public static Currency Create(string currId, decimal exRate)
        {
            var currencies = SysData.Currencies;
            if (!currencies.Exists(currId))
            {
                throw new Push.Core.WarnException(1150006, string.Format(Push.Core.R.G(115006001, ""), currId));
            }
            int digits = currencies.GetDigits(currId);
            return new Currency(currId, exRate, digits);
        }

        public static bool Exists(string currId)
        {
            return SysData.Currencies.Exists(currId);
        }

        /// <summary>
        /// Throws WarnException naming both currencies when their identifiers differ; a null
        /// currency1 throws NullReferenceException instead.
        /// </summary>
        public static void MustEqual(Currency currency1, Currency currency2)
        {
            if (!currency1.IsEqual(currency2))
            {
                throw new Push.Core.WarnException(1150004, string.Format(Push.Core.R.G(115008001, ""), currency1, currency2));
            }
        }
    }
}
