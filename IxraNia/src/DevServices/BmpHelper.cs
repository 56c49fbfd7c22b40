using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using IxraNia;

namespace DevServices
{
    /// <summary>
    /// 相机灰度图转位图
    /// </summary>
    public static class BmpHelper
    {
        /// <summary>
        /// 由8位灰度数据生成位图
        /// </summary>
        public static Bitmap BuiltGrayBitmap(CameraImageArgs img)
        {
            // The caller owns the returned bitmap; ImgData must hold at least Width*Height bytes.
            var bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format8bppIndexed);
            // The Palette getter returns a copy, so edits only apply once it is assigned back.
            var palette = bmp.Palette;
            for (int i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            bmp.Palette = palette;
            var data = bmp.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            // Rows are copied one at a time because Stride is padded to a multiple of 4 bytes,
            // e.g. width 1001 gives stride 1004.
            for (int y = 0; y < img.Height; y++)
            {
                Marshal.Copy(img.ImgData, y * img.Width, data.Scan0 + y * data.Stride, img.Width);
            }
            bmp.UnlockBits(data);
            return bmp;
        }
    }
}
