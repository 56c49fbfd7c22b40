/*
 * Names the cell value kinds Blank, Date, Numeric and String, which are 0 to 3. The upper-case and
 * alternate names are aliases that share those values, so TEXT, STRING and String are all 3.
 */
using System.Runtime.Serialization;

namespace SyraZo
{
    public enum ExcelCellType
    {
        [EnumMember(Value = "Blank")]
        Blank,
        [EnumMember(Value = "Date")]
        Date,
        [EnumMember(Value = "Numeric")]
        Numeric,
        [EnumMember(Value = "String")]
        String,
        // 037 (ExcelHelper/ExcelHelper2) names the same kinds
        STRING = String,
        TEXT = String,
        NUMBER = Numeric,
        Number = Numeric,
        DATETIME = Date
    }
}
