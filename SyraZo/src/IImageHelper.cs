using System.Collections.Generic;
using System.Drawing;

namespace SyraZo
{
    /// <summary>
    /// Draws, converts and compresses images and PDF pages.
    /// </summary>
    public interface IImageHelper
    {
        Size? GetImageSize(byte[] imageBytes);
        /// <summary>
        /// 生成签名图片
        /// </summary>
        byte[] DrawSign(string content, int width, int height);

        byte[] DrawSignBySet(string content, int width, int height, string textFont, Color color, int offset = 4);
        /// <summary>
        /// 生成用户审核印章图片
        /// </summary>
        byte[] UserCheckImg(byte[] bytes, string userName);

        /// <summary>
        /// 图标
        /// </summary>
        byte[] DrawIcon(string content, int bgSize = 120, int fontSize = 44, int radius = 20);

        /// <summary>
        /// 生成图片缩略图
        /// </summary>
        /// <param name="imgdata">图片流</param>
        /// <param name="width">缩略图宽度，若宽度超过原图片，则宽度为原图宽度</param>
        /// <param name="height">缩略图高度，若高度超过原图片，则宽度为原图宽度</param>
        /// <param name="quality">缩略图精度 1-100:默认时 = null</param>
        byte[] GetThumbnail(byte[] imgdata, ref int? width, ref int? height, long? quality);

        /// <summary>
        /// 将pdf指定页面转换成图片->多张图片list
        /// </summary>
        /// <param name="pdfdata">pdf的byte数组</param>
        /// <param name="density">精度:若density太大则转换出来的图片很清晰但很大,若此参数太小转换后图片会模糊</param>
        List<byte[]> Pdf2Images(byte[] pdfdata, double density, string path);
        /// <summary>
        /// Converts PDF pages and combines them into one image.
        /// </summary>
        byte[] Pdf2CombineImage(byte[] pdfdata, double density, string path);
        /// <summary>
        /// Renders PDF pages into a single image for viewing.
        /// </summary>
        byte[] Pdf2ImageView(byte[] pdfdata, double density, string path);

        /// <summary>
        /// 将pdf指定页面转换成图片->单张图片
        /// </summary>
        /// <param name="pdfdata">pdf的byte数组</param>
        /// <param name="page">指定转换的pdf页数</param>
        /// <param name="density">精度:若density太大则转换出来的图片很清晰但很大,若此参数太小转换后图片会模糊</param>
        byte[] Pdf2SingleImage(byte[] pdfdata, int page, double density, string path);

        /// <summary>
        /// 生成带阴影的印章
        /// </summary>
        byte[] DrawSignWithshadow(string content, string shadowTxt, int width, int height, string fontPath);
        /// <summary>
        /// 图片压缩
        /// </summary>
        /// <param name="file">流文件</param>
        /// <param name="width">宽度像素</param>
        /// <param name="height">高度像素</param>
        /// <param name="quality">质量为0-100</param>
        byte[] CompressImage(byte[] file, int width = 1000, int height = 800, int quality = 100);

        /// <summary>
        /// 图片原比例压缩，降低图片重量，提高用户体验感
        /// </summary>
        /// <param name="file">流文件</param>
        /// <param name="thresholdKB">压缩后的大小，单位KB，默认为500KB左右</param>
        byte[] CompressImageOrgSize(byte[] file, int thresholdKB = 500);

        /// <summary>
        /// 图片旋转
        /// </summary>
        byte[] RotateImage(byte[] file, double angle, int width, int height);

        /// <summary>
        /// 识别发牌二维码
        /// </summary>
        /// <returns>[合票结果查询链接，顶部文字]</returns>
        string[] DecodeInvoiceQrCode(byte[] bytes);

        /// <summary>
        /// 给Pdf添加一个印章
        /// </summary>
        byte[] AddSealToPdf(byte[] inputPdfBytes, byte[] sealImagePath, string width, string height);
    }
}
