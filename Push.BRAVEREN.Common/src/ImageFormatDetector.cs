/*
 * Identifies an image's format by comparing the leading bytes of a buffer against fixed
 * signatures. It then turns the detected enum value into a lower-case file extension or an
 * "image/..." MIME string. Both string helpers call GetImageFormat and differ only in what they
 * return for Unknown.
 */
using Push.Core;
using System;
using System.Linq;
using System.Text;

namespace Push.BRAVEREN.Common
{
    public static class ImageFormatDetector
    {
        public static ImageFormat GetImageFormat(byte[] bytes)
        {
            // Signatures are tested in the order below and the first match wins. Take yields fewer
            // bytes when the buffer is shorter than a signature, so short or empty input fails
            // every comparison and ends as Unknown.
            var bmp = Encoding.ASCII.GetBytes("BM");     // BMP  
            var gif = Encoding.ASCII.GetBytes("GIF");    // GIF  
            var png = new byte[] { 137, 80, 78, 71 };              // PNG  
            var tiff = new byte[] { 73, 73, 42 };                  // TIFF  
            var tiff2 = new byte[] { 77, 77, 42 };                 // TIFF  
            var jpeg = new byte[] { 255, 216, 255 };               // jpeg  
            var webp = new byte[] { 82, 73, 70, 70 };              // WEBP

            //判断图片类型
            if (bmp.SequenceEqual(bytes.Take(bmp.Length)))
                return ImageFormat.Bmp;

            if (gif.SequenceEqual(bytes.Take(gif.Length)))
                return ImageFormat.Gif;

            if (png.SequenceEqual(bytes.Take(png.Length)))
                return ImageFormat.Png;

            if (tiff.SequenceEqual(bytes.Take(tiff.Length)))
                return ImageFormat.Tiff;

            if (tiff2.SequenceEqual(bytes.Take(tiff2.Length)))
                return ImageFormat.Tiff;

            if (jpeg.SequenceEqual(bytes.Take(jpeg.Length)))
                return ImageFormat.Jpeg;

            return ImageFormat.Unknown;
        }

        public static string GetImageExtension(byte[] bytes)
        {
            var fmt = GetImageFormat(bytes);
            // The enum name in lower case becomes the extension, e.g. Jpeg gives "jpeg" and Tiff
            // gives "tiff"; Unknown yields null.
            if (fmt != ImageFormat.Unknown)
                return fmt.ToString().ToLower();
            return null;
        }

        public static string GetImageMIME(byte[] bytes)
        {
            var fmt = GetImageFormat(bytes);
            // Unknown falls back to the generic binary type instead of an image type.
            if (fmt != ImageFormat.Unknown)
                return "image/" + fmt.ToString().ToLower();
            return "application/octet-stream";
        }
    }
}
