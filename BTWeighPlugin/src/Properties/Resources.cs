using System.Drawing;

namespace BTWeighPlugin.Properties
{
    /// <summary>
    /// Tool-button images of the forms. The image files are not in the tree: blank 16x16 placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap on => new Bitmap(16, 16);
        internal static Bitmap off => new Bitmap(16, 16);
        internal static Bitmap _09_18_ => new Bitmap(16, 16);
        internal static Bitmap _09_30_ => new Bitmap(16, 16);
    }
}
