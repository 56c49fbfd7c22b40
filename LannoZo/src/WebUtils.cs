/*
 * Pushes a captured picture into the hosted page and shrinks images. An Image is centre-cropped
 * and resized, encoded to base64 JPEG data, wrapped in a data URL and written into an image
 * element's src through injected JavaScript. A static timestamp drops Image updates that come
 * within one second of the last shown one, across all web views; the byte-array overload skips
 * resizing and throttling. The file overloads pass through to ResizeImageFromImage, which makes a
 * stretched, proportional or vertically centred thumbnail. The remaining extensions read typed
 * values out of an object array by index, returning a default or null when the index is past the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CefSharp;
using common;
using LannoZo;

namespace LannoZo
{
    /// <summary>
    /// 描述: WebUtils公共库
    /// 创建时间: 2019/04/12
    /// 修改时间: 2019/04/12
    /// </summary>
    public static class WebUtils
    {
        /// <summary>
        /// 上次显示的时间
        /// </summary>
        static DateTime? LastDisplay;
        /// <summary>
        /// 设置抓拍图片
        /// </summary>
        /// <param name="webCore">WebCore引擎</param>
        /// <param name="image">图片</param>
        public static void SetNorrarelImage(this NorrarelWebView webCore, Image image)
        {
            // A null image is ignored without touching the timestamp.
            if (image == null)
            {
                return;
            }
            // The first image after start-up is shown at the smaller 65 by 90 size (height, width)
            // and starts the throttle clock.
            if (!LastDisplay.HasValue)
            {
                string base64 = ImageToBase64(image.ResizeImageFromImage(65, 90, true, true));
                base64 = "data:image/png;base64," + base64;
                SetNorrarelImage(webCore, base64);
                // The timestamp is recorded even if encoding failed and nothing was shown, so
                // images in the next second are still dropped.
                LastDisplay = DateTime.Now;
                return;

            }
            else if (LastDisplay.HasValue && DateTime.Now - LastDisplay.Value <= TimeSpan.FromSeconds(1))
                return;
            else
            {
                // Later images reach here only when more than one second has passed since the last
                // one shown, and use 86 by 120; the timestamp is shared by every NorrarelWebView,
                // so a picture sent to one view can suppress one sent to another.
                string base64 = ImageToBase64(image.ResizeImageFromImage(86, 120, true, true));
                base64 = "data:image/png;base64," + base64;
                SetNorrarelImage(webCore, base64);
                LastDisplay = DateTime.Now;
            }


        }
        /// <summary>
        /// 设置抓拍图片
        /// </summary>
        /// <param name="webCore">WebCore引擎</param>
        /// <param name="imageBase64">图片Base64字符串</param>
        private static void SetNorrarelImage(NorrarelWebView webCore, string imageBase64)
        {
            if (!string.IsNullOrEmpty(imageBase64))
            {
                // ExecuteJavaScriptAsync queues the script without waiting, so a missing element
                // or script error is not reported back here; base64 text contains no quote
                // characters, so concatenating it into the single-quoted literal keeps the script
                // valid.
                webCore.webBrowser.GetBrowser().MainFrame.ExecuteJavaScriptAsync("document.getElementById('dashboardModel.captureimage').src='" + imageBase64 + "'", "about:blank", 1);
            }

        }
        /// <summary>
        /// 设置抓拍图片
        /// </summary>
        /// <param name="webCore">WebCore引擎</param>
        /// <param name="image">图片</param>
        public static void SetNorrarelImage(this NorrarelWebView webCore, byte[] image)
        {
            if (image == null)
            {
                return;
            }
            // Bytes are encoded as given, with no resizing and no one-second throttle, and
            // LastDisplay is not updated.
            string base64 = Convert.ToBase64String(image);
            base64 = "data:image/png;base64," + base64;
            SetNorrarelImage(webCore, base64);
        }
        /// <summary>
        /// 图片转换成Base64
        /// </summary>
        /// <param name="bmp">图片</param>
        /// <returns>Base64字符串</returns>
        public static String ImageToBase64(Image bmp)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // Encodes as JPEG whatever the source format; the stream is rewound to position 0
                // before reading so the whole encoded buffer is copied.
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                return Convert.ToBase64String(arr);
            }
            catch (Exception ex)
            {
                LogHelper.Error("图片转换或者发送到vue界面出现问题", ex);
                // Returning null makes SetNorrarelImage skip the update, because of its
                // empty-string check.
                return null;
            }
        }
        /// <summary>
        /// 根据采照文件路径调档图片
        /// </summary>
        /// <param name="originalFileLocation">原始文件</param>
		/// <param name="heigth">高</param>
        /// <param name="width">宽</param>
        /// <returns></returns>
        public static Image ResizeImageFromFile(string originalFileLocation, int heigth, int width)
        {
            // Both flags are off, so the result is stretched to exactly width by heigth.
            return ResizeImageFromFile(originalFileLocation, heigth, width, false, false);
        }
        /// <summary>
		/// 根据采照文件路径调档图片
		/// </summary>
		/// <param name="originalFileLocation">原始文件</param>
		/// <param name="heigth">高</param>
		/// <param name="width">宽</param>
		/// <param name="keepAspectRatio">是否比例压缩压缩</param>
		/// <returns></returns>
		public static System.Drawing.Image ResizeImageFromFile(string originalFileLocation, int heigth, int width, bool keepAspectRatio)
        {
            // The file image is disposed when the using block ends, after the thumbnail has been
            // produced from it.
            using (var originalFileImage = System.Drawing.Image.FromFile(originalFileLocation))
            {
                return ResizeImageFromImage(originalFileImage, heigth, width, keepAspectRatio, false);
            }
        }
        /// <summary>
		/// 根据采照文件路径调档图片
		/// </summary>
		/// <param name="originalFileLocation">原始文件</param>
		/// <param name="heigth">高</param>
		/// <param name="width">宽</param>
		/// <param name="keepAspectRatio">是否比例压缩压缩</param>
		/// <param name="getCenter">是否取中部分</param>
		/// <returns></returns>
		public static System.Drawing.Image ResizeImageFromFile(string originalFileLocation, int heigth, int width, bool keepAspectRatio, bool getCenter)
        {
            using (var originalFileImage = System.Drawing.Image.FromFile(originalFileLocation))
            {
                return ResizeImageFromImage(originalFileImage, heigth, width, keepAspectRatio, getCenter);
            }
        }
        /// <summary>
        /// 根据采照文件路径调档图片
        /// </summary>
		/// <param name="sourceImage">原始文件</param>
		/// <param name="heigth">高</param>
		/// <param name="width">宽</param>
        /// <param name="keepAspectRatio">是否比例压缩压缩</param>
        /// <param name="getCenter">是否取中部分</param>
        /// <returns></returns>
        public static Image ResizeImageFromImage(this Image sourceImage, int heigth, int width, bool keepAspectRatio, bool getCenter)
        {

            // destHeight starts as the requested height and is replaced only in the proportional
            // branch.
            int destHeight = heigth;
            //文件方向出错会造成图片显示部分被隐藏
            sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
            sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);

            // 按比例缩放
            if (keepAspectRatio || getCenter)
            {
                int orignalWidth = 0;
                // mulriple maps target sizes back to source pixels; for a 1920 wide source and
                // width 120 it is 16.
                double mulriple = (sourceImage.Width) / (double)width;
                if (getCenter)
                {
                    // The crop keeps the full source width and a band of heigth times mulriple
                    // rows centred vertically, with orignalWidth holding the top offset; for a
                    // 1200 by 1600 source, width 120 and heigth 86, mulriple is 10, the band is
                    // 860 rows and starts at (1600 - 860) / 2 = 370.
                    orignalWidth = (int)((sourceImage.Height - (heigth * mulriple)) / 2);
                    Rectangle section = new Rectangle(new Point(0, orignalWidth), new Size(sourceImage.Width, (int)(heigth * mulriple)));

                    // The source is copied and then disposed, so an Image a caller passes into
                    // this path cannot be used afterwards.
                    Bitmap orignalImage = new Bitmap((Bitmap)sourceImage);
                    sourceImage.Dispose();

                    using (Bitmap bitmap = new Bitmap(section.Width, section.Height))
                    {
                        var g = Graphics.FromImage(bitmap);
                        g.DrawImage(orignalImage, 0, 0, section, GraphicsUnit.Pixel);
                        sourceImage = bitmap;
                        orignalImage.Dispose();
                        g.Dispose();
                        // The thumbnail is a new image taken before the using block disposes
                        // bitmap; the 1200 by 860 crop from the example becomes 120 by 86.
                        var resultImage = sourceImage.GetThumbnailImage(width, heigth, null, IntPtr.Zero);
                        return resultImage;
                    }

                }
                else
                {
                    // The height follows the source aspect: a 1920 by 1080 source at width 120
                    // gives 1080 / 16 = 67.5, truncated to 67.
                    destHeight = (int)(sourceImage.Height / mulriple);
                }
            }
            // With neither flag set this stretches to width by heigth; the source is not disposed
            // on this path, so it stays with the caller.
            var image = sourceImage.GetThumbnailImage(width, destHeight, null, IntPtr.Zero);
            return image;
        }

        /// <summary>
        /// 获取object数据某位置上的字符串值
        /// </summary>
        /// <param name="values">object数组</param>
        /// <param name="index">索引值</param>
        /// <param name="default">默认值</param>
        /// <returns></returns>
        public static string GetStrValue(this Object[] values, int index, string @default = "")
        {
            // A negative index passes this check and throws, and a null element throws on
            // ToString; only an index past the end returns the default.
            if (values.Length > index)
            {
                return values[index].ToString();
            }
            return @default;
        }
        /// <summary>
        /// 获取object数据某位置上的字典
        /// </summary>
        /// <param name="values"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Dictionary<string,object> GetDicValue(this Object[] values, int index)
        {
            if (values.Length > index)
            {
                // A direct cast, so an element of another type throws InvalidCastException, while
                // a null element returns null.
                return (Dictionary<string, object>)values[index];
            }
            return null;
        }
        /// <summary>
        /// 获取object数据某位置上的object数组
        /// </summary>
        /// <param name="values"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Object[] GetListValue(this Object[] values, int index)
        {
            if (values.Length > index)
            {
                // With as, an element that is not an object array yields null just like an index
                // past the end, so the caller cannot tell the two apart.
                return values[index] as Object[];
            }
            return null;
        }
    }
}
