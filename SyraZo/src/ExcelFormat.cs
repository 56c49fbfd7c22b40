/*
 * Names the display formats for spreadsheet cells, numbered None 0 through String 7. The later
 * upper-case and alternate names are aliases, so PERCENT equals Percent (5) and Number equals
 * Numeric (4).
 */
using System.Runtime.Serialization;

namespace SyraZo
{

    public enum ExcelFormat
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "Date")]
        Date,
        [EnumMember(Value = "Time")]
        Time,
        [EnumMember(Value = "DateTime")]
        DateTime,
        [EnumMember(Value = "Numeric")]
        Numeric,
        [EnumMember(Value = "Percent")]
        Percent,
        /// <summary>
        /// CURRENCY is the only member whose EnumMember string, Currency, is cased differently from
        /// the member name.
        /// </summary>
        [EnumMember(Value = "Currency")]
        CURRENCY,
        [EnumMember(Value = "String")]
        String,
        // 037 (ExcelHelper/ExcelHelper2) names the same formats
        PERCENT = Percent,
        DATE = Date,
        TIME = Time,
        DATETIME = DateTime,
        Number = Numeric
    }
}
