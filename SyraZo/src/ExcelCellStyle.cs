/*
 * Names the styles a spreadsheet cell can take. Title is an alias of Header, so both hold the
 * value 1 and cannot be told apart at run time.
 */
using System.Runtime.Serialization;

namespace SyraZo
{

    public enum ExcelCellStyle
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "Header")]
        Header,
        [EnumMember(Value = "Footer")]
        Footer,
        [EnumMember(Value = "Sum")]
        Sum,
        [EnumMember(Value = "TDHDSum")]
        TDHDSum,
        // 037 ExcelHelper2: the sheet's title row
        Title = Header
    }
}
