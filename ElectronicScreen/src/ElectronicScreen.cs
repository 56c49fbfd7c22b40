/*
 * Defines int-backed enums for screen colors and text alignment, giving each member an explicit
 * number that reordering cannot shift.
 */
namespace ElectronicScreen {
    /// <summary>Enumeration ElectronicScreenColor.</summary>
    public enum ElectronicScreenColor : int {
        Red = 1,
        Green = 2,
        Yellow = 3,
        Blue = 4,
        Pink = 5,
        Cyan = 6,
        White = 7,
        RedText = 8,
        IndigoText = 9,
        WhiteText = 10,
    }

    /// <summary>
    /// Left is 0, so a default or unset TextAlign is Left.
    /// </summary>
    public enum TextAlign : int {
        Left = 0,
        Right = 1,
        Center = 2,
    }
}
