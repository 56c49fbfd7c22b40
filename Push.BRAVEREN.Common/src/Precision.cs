/*
 * Stores six digit counts: quantity, rate, percent, money, price and duration. Price and Quantity
 * read them when rounding, and every setter is gated by the ReadOnlyData write flag. GetDigits
 * picks one by data type, and BuildParameters turns them into decimal query parameters. The JSON
 * hooks copy them through the plain JsonPrecision class. LoadJsonObj is the shown path that opens
 * the write window, fills the values and closes it again.
 */
using System;
using Push.Utils;
using Push.Data;
using Push.Data.Query;
using StringExtensions = Push.StringExternsions;

using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 精度
    /// </summary>
    [Serializable, JsonConverter(typeof(CustJsonConverter))]
    public class Precision : ReadOnlyData, ICustJson
    {
        /// <summary>
        /// These fields change only through the property setters, and each setter throws unless
        /// BeginWrite is active.
        /// </summary>
        private int quantity;
        private int rate;
        private int percent;
        private int money;
        private int price;
        private int duration;

        /// <summary>
        /// 数量精度
        /// </summary>
        public int Quantity
        {
            get { return quantity; }
            set { this.TryWrite(() => { quantity = value; }); }
        }

        /// <summary>
        /// 汇率精度
        /// </summary>
        public int Rate
        {
            get { return rate; }
            set { this.TryWrite(() => { rate = value; }); }
        }

        /// <summary>
        /// 百分比精度
        /// </summary>
        public int Percent
        {
            get { return percent; }
            set { this.TryWrite(() => { percent = value; }); }
        }

        /// <summary>
        /// 金额精度
        /// </summary>
        public int Money
        {
            get { return money; }
            set { this.TryWrite(() => { money = value; }); }
        }

        /// <summary>
        /// 单价精度
        /// </summary>
        public int Price
        {
            get { return price; }
            set { this.TryWrite(() => { price = value; }); }
        }

        /// <summary>
        /// 天数精度
        /// </summary>
        public int Duration
        {
            get { return duration; }
            set { this.TryWrite(() => { duration = value; }); }
        }

        /// <summary>
        /// Compares the data type with each decimal kind in turn; any other value yields 9.
        /// </summary>
        public int GetDigits(DataType dataType)
        {
            if (dataType == DataType.Decimal_Quantity)
                return this.Quantity;

            if (dataType == DataType.Decimal_Rate)
                return this.Rate;

            if (dataType == DataType.Decimal_Percent)
                return this.Percent;

            if (dataType == DataType.Decimal_Money)
                return this.Money;

            if (dataType == DataType.Decimal_Price)
                return this.Price;

            if (dataType == DataType.Decimal_Duration)
                return this.Duration;

            return 9;
        }

        /// <summary>
        /// Returns a new array on each call. Its names carry the "@" prefix and follow the same
        /// order as the parameters BuildParameters builds.
        /// </summary>
        public static string[] Parameters
        {
            get
            {
                return new string[] { "@Sys_Qty", "@Sys_Price", "@Sys_Money", "@Sys_Rate", "@Sys_Percent", "@Sys_Duration" };
            }
        }

        public IParameter[] BuildParameters()
        {
            // The names here leave out the "@" prefix that Parameters shows, and each digit count
            // is passed as a decimal-typed value.
            IParameter[] parameters = new IParameter[6];

            parameters[0] = new ValueParameter("Sys_Qty", VType.Decimal) { Value = this.Quantity };
            parameters[1] = new ValueParameter("Sys_Price", VType.Decimal) { Value = this.Price };
            parameters[2] = new ValueParameter("Sys_Money", VType.Decimal) { Value = this.Money };
            parameters[3] = new ValueParameter("Sys_Rate", VType.Decimal) { Value = this.Rate };
            parameters[4] = new ValueParameter("Sys_Percent", VType.Decimal) { Value = this.Percent };
            parameters[5] = new ValueParameter("Sys_Duration", VType.Decimal) { Value = this.Duration };

            return parameters;
        }

        public Type JsonType
        {
            get { return typeof(JsonPrecision); }
        }

        public object ToJsonObj()
        {
            // The returned object is a snapshot, so changing it later does not touch this
            // instance.
            var jsonObj = new JsonPrecision();
            jsonObj.Load(this);
            return jsonObj;
        }

        public void LoadJsonObj(object jsonObj)
        {
            // Anything other than a JsonPrecision leaves the current values untouched.
            var jsonPrecision = jsonObj as JsonPrecision;

            if (jsonPrecision != null)
            {
                try
                {
                    // Writes are opened here because each property setter below goes through
                    // TryWrite. EndWrite in the finally block locks again even if a setter fails.
                    // It also locks again when a caller had already called BeginWrite, because the
                    // flag keeps no nesting count.
                    this.BeginWrite();

                    this.Quantity = jsonPrecision.Quantity;
                    this.Rate = jsonPrecision.Rate;
                    this.Percent = jsonPrecision.Percent;
                    this.Money = jsonPrecision.Money;
                    this.Price = jsonPrecision.Price;
                    this.Duration = jsonPrecision.Duration;
                }
                finally
                {
                    this.EndWrite();
                }
            }
        }
    }

    /// <summary>
    /// Unguarded copy of Precision's six values, used as the JSON shape that JsonType names.
    /// </summary>
    public class JsonPrecision
    {
        /// <summary>
        /// 数量精度
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// 汇率精度
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 百分比精度
        /// </summary>
        public int Percent { get; set; }

        /// <summary>
        /// 金额精度
        /// </summary>
        public int Money { get; set; }

        /// <summary>
        /// 单价精度
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// 天数精度
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Copies all six values from p; a null p throws.
        /// </summary>
        public void Load(Precision p)
        {
            this.Quantity = p.Quantity;
            this.Rate = p.Rate;
            this.Percent = p.Percent;
            this.Money = p.Money;
            this.Price = p.Price;
            this.Duration = p.Duration;
        }
    }
}
