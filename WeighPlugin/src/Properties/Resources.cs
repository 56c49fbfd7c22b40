using System.Drawing;
using System.IO;

namespace WeighPlugin.Properties
{
    /// <summary>
    /// Window icon and tool-button images. The image files are not in the tree: blank 16x16 placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap on => new Bitmap(16, 16);
        internal static Bitmap off => new Bitmap(16, 16);

        internal static Icon weigh
        {
            get
            {
                // One 16x16 32-bit image: directory, bitmap header, transparent pixels, AND mask.
                var ms = new MemoryStream();
                var w = new BinaryWriter(ms);
                w.Write((short)0); w.Write((short)1); w.Write((short)1);
                w.Write((byte)16); w.Write((byte)16); w.Write((byte)0); w.Write((byte)0);
                w.Write((short)1); w.Write((short)32); w.Write(40 + 1024 + 64); w.Write(22);
                w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32);
                w.Write(0); w.Write(1024 + 64); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                w.Write(new byte[1024 + 64]);
                ms.Position = 0;
                return new Icon(ms);
            }
        }
    }
}
