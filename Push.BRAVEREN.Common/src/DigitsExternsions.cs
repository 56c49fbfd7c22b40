namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Rounds to the decimal places configured per kind of value; the precision is read from system
    /// data on every call, so a configuration change takes effect at once.
    /// </summary>
    public static class DigitsExternsions
    {
        /// <summary>
        /// 汇率小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToRate(this decimal value)
        {
            // For example, with a rate precision of 4, 6.123456 becomes 6.1235, subject to the
            // rounding mode DecimalExternsions uses.
            return DecimalExternsions.Round(value, SysData.Precision.Rate);
        }
        /// <summary>
        /// 百分比
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToPercent(this decimal value)
        {
            return DecimalExternsions.Round(value, SysData.Precision.Percent);
        }
        /// <summary>
        /// 金额小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToMoney(this decimal value)
        {
            return DecimalExternsions.Round(value, SysData.Precision.Money);
        }
        /// <summary>
        /// 数量小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToQty(this decimal value)
        {
            return DecimalExternsions.Round(value, SysData.Precision.Quantity);
        }
        /// <summary>
        /// 单价小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToPrice(this decimal value)
        {
            return DecimalExternsions.Round(value, SysData.Precision.Price);
        }
        /// <summary>
        /// 工时小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToHour(this decimal value)
        {
            return DecimalExternsions.Round(value, SysData.Precision.Duration);
        }
    }
}
