using System.Runtime.Serialization;

namespace SyraZo
{

    /// <summary>
    /// Named Excel palette colors. The serialized names come from the EnumMember values, so
    /// renaming a member's value breaks stored or transmitted data. Members are ordinals from zero
    /// in declaration order; reordering or inserting changes their numeric values for any caller
    /// that stores numbers rather than names.
    /// </summary>
    public enum ExcelColor
    {
        [EnumMember(Value = "Tan")]
        Tan,
        [EnumMember(Value = "Gold")]
        Gold,
        [EnumMember(Value = "Yellow")]
        Yellow,
        [EnumMember(Value = "BrightGreen")]
        BrightGreen,
        [EnumMember(Value = "Turquoise")]
        Turquoise,
        [EnumMember(Value = "SkyBlue")]
        SkyBlue,
        [EnumMember(Value = "Plum")]
        Plum,
        [EnumMember(Value = "Grey25Percent")]
        Grey25Percent,
        [EnumMember(Value = "Rose")]
        Rose,
        [EnumMember(Value = "LightYellow")]
        LightYellow,
        [EnumMember(Value = "White")]
        White,
        [EnumMember(Value = "LightTurquoise")]
        LightTurquoise,
        [EnumMember(Value = "PaleBlue")]
        PaleBlue,
        [EnumMember(Value = "Lavender")]
        Lavender,
        [EnumMember(Value = "Pink")]
        Pink,
        [EnumMember(Value = "CornflowerBlue")]
        CornflowerBlue,
        [EnumMember(Value = "LemonChiffon")]
        LemonChiffon,
        [EnumMember(Value = "Maroon")]
        Maroon,
        [EnumMember(Value = "Orchid")]
        Orchid,
        [EnumMember(Value = "Coral")]
        Coral,
        [EnumMember(Value = "RoyalBlue")]
        RoyalBlue,
        [EnumMember(Value = "LightGreen")]
        LightGreen,
        [EnumMember(Value = "Grey40Percent")]
        Grey40Percent,
        [EnumMember(Value = "Lime")]
        Lime,
        [EnumMember(Value = "LightBlue")]
        LightBlue,
        [EnumMember(Value = "Black")]
        Black,
        [EnumMember(Value = "Brown")]
        Brown,
        [EnumMember(Value = "OliveGreen")]
        OliveGreen,
        [EnumMember(Value = "DarkGreen")]
        DarkGreen,
        [EnumMember(Value = "DarkTeal")]
        DarkTeal,
        [EnumMember(Value = "DarkBlue")]
        DarkBlue,
        [EnumMember(Value = "Indigo")]
        Indigo,
        [EnumMember(Value = "Grey80Percent")]
        Grey80Percent,
        [EnumMember(Value = "DarkRed")]
        DarkRed,
        [EnumMember(Value = "Orange")]
        Orange,
        [EnumMember(Value = "DarkYellow")]
        DarkYellow,
        [EnumMember(Value = "Green")]
        Green,
        [EnumMember(Value = "Teal")]
        Teal,
        [EnumMember(Value = "Blue")]
        Blue,
        [EnumMember(Value = "BlueGrey")]
        BlueGrey,
        [EnumMember(Value = "Grey50Percent")]
        Grey50Percent,
        [EnumMember(Value = "Red")]
        Red,
        [EnumMember(Value = "LightOrange")]
        LightOrange,
        [EnumMember(Value = "LightCornflowerBlue")]
        LightCornflowerBlue,
        [EnumMember(Value = "SeaGreen")]
        SeaGreen,
        [EnumMember(Value = "Aqua")]
        Aqua,
        [EnumMember(Value = "Violet")]
        Violet,
        [EnumMember(Value = "Automatic")]
        Automatic
    }
}
