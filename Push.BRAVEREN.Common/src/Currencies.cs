/*
 * Keeps a map from currency identifier to its number of decimal digits, which the ReadOnlyData
 * base locks against writes until BeginWrite is called. Add and LoadJsonObj are the only ways to
 * fill it. GetDigits answers reads and returns 9 for an unknown or empty identifier. The JSON
 * hooks emit and accept the same item array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Push.Utils;
using StringExtensions = Push.StringExternsions;
using ArrayExtensions = Push.ArrayExternsions;

using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    [Serializable, JsonConverter(typeof(CustJsonConverter))]
    public class Currencies : ReadOnlyData, ICustJson
    {
        public Currencies()
        {
            hashCurrs = new Dictionary<string, CurrencyItem>();
        }

        private readonly Dictionary<string, CurrencyItem> hashCurrs;

        public void Add(string currId, int digits)
        {
            // Throws unless BeginWrite is active; a duplicate currId also throws from the
            // dictionary.
            TryWrite(() =>
            {
                var curr = new CurrencyItem(currId, digits);

                hashCurrs.Add(currId, curr);
            });
        }

        public bool Exists(string currId)
        {
            // The non-empty check comes first, so an empty id never reaches the dictionary lookup.
            return currId.IsNotEmpty() && hashCurrs.ContainsKey(currId);
        }

        public int GetDigits(string currId)
        {
            if (Exists(currId))
                return hashCurrs[currId].Digits;

            return 9;
        }

        private class CurrencyItem
        {
            public CurrencyItem()
            {

            }

            public CurrencyItem(string currId, int digits)
            {
                this.CurrID = currId;
                this.Digits = digits;
            }

            public string CurrID { get; set; }

            public int Digits { get; set; }
        }

        public Type JsonType
        {
            get { return typeof(CurrencyItem[]); }
        }

        public object ToJsonObj()
        {
            return hashCurrs.Values.ToArray();
        }

        public void LoadJsonObj(object jsonObj)
        {
            CurrencyItem[] currs = jsonObj as CurrencyItem[];

            if (currs != null)
            {
                try
                {
                    this.BeginWrite();
                    // Loading replaces every entry. A repeated CurrID throws and leaves the items
                    // added so far, while the finally block still locks the object again.
                    this.hashCurrs.Clear();

                    currs.ForEach(curr => { this.hashCurrs.Add(curr.CurrID, curr); });
                }
                finally
                {
                    this.EndWrite();
                }
            }
        }
    }
}
