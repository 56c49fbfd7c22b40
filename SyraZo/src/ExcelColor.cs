/*
 * Gives the Excel palette colors stable names for serialization. There are sixty-nine distinct
 * values, numbered 0 to 68, and each carries an EnumMember name spelled the same as the member.
 * Five extra names at the end reuse existing values instead of adding new colors.
 */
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
        /// <summary>
        /// Tan takes value 0, so default(ExcelColor) and any unset field or array slot of this type
        /// reads as Tan, not as Automatic or White.
        /// </summary>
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
        /// <summary>
        /// Grey25Percent is value 7, the value that the Gray25Percent alias below also carries.
        /// </summary>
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
        Automatic,
        [EnumMember(Value = "Cyan")]
        Cyan,
        [EnumMember(Value = "LavenderOrange")]
        LavenderOrange,
        [EnumMember(Value = "MarinerBlue")]
        MarinerBlue,
        [EnumMember(Value = "MarinerGray")]
        MarinerGray,
        [EnumMember(Value = "MarinerGreen")]
        MarinerGreen,
        [EnumMember(Value = "MarinerTeal")]
        MarinerTeal,
        [EnumMember(Value = "MarinerRed")]
        MarinerRed,
        [EnumMember(Value = "MarinerOrange")]
        MarinerOrange,
        [EnumMember(Value = "MarinerYellow")]
        MarinerYellow,
        [EnumMember(Value = "Mulberry")]
        Mulberry,
        [EnumMember(Value = "PowderBlue")]
        PowderBlue,
        [EnumMember(Value = "PowderGreen")]
        PowderGreen,
        [EnumMember(Value = "PowderOliveGreen")]
        PowderOliveGreen,
        [EnumMember(Value = "PowderOrange")]
        PowderOrange,
        [EnumMember(Value = "PowderPink")]
        PowderPink,
        [EnumMember(Value = "PowderRoseGold")]
        PowderRoseGold,
        [EnumMember(Value = "PowderYellow")]
        PowderYellow,
        [EnumMember(Value = "Salmon")]
        Salmon,
        [EnumMember(Value = "TanYellow")]
        TanYellow,
        [EnumMember(Value = "MoneyGray")]
        MoneyGray,
        /// <summary>
        /// Periwinkle is the last implicitly numbered member, at 68. A new color placed here,
        /// before the aliases, gets 69 and leaves every existing number unchanged.
        /// </summary>
        [EnumMember(Value = "Periwinkle")]
        Periwinkle,
        // 037 spells the greys Gray; Olive is the palette's olive green,
        Gray25Percent = Grey25Percent,
        /// <summary>
        /// Each alias is only a second name for an existing value, so a Gray value compares equal
        /// to its Grey value. Enum.ToString or Enum.GetName on such a value may return either name.
        /// The aliases carry no EnumMember attribute of their own.
        /// </summary>
        Gray40Percent = Grey40Percent,
        Gray50Percent = Grey50Percent,
        Gray80Percent = Grey80Percent,
        /// <summary>
        /// Olive equals OliveGreen, value 27. A member added after this line without an explicit
        /// value would get 28, the value DarkGreen already has, so it would become a duplicate
        /// rather than a new color.
        /// </summary>
        Olive = OliveGreen
    }
}
