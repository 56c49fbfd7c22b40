using System.Drawing;

namespace Push.Export.Properties
{
    /// <summary>
    /// Tool-button images of the export form. The image files are not in the tree: blank 16x16 placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap _28_00_ => new Bitmap(16, 16);
        internal static Bitmap _18_06_ => new Bitmap(16, 16);
    }
}
