/*
 * Detects a text encoding from a byte-order mark and decodes byte content to a string with that
 * encoding.
 */
using System.Text;

namespace Push.BRAVEREN.Common
{
    public class PlatFileHelper
    {
        /// <summary>
        /// 获文件流里的编码
        /// </summary>
        /// <param name="fileStream"></param>
        /// <returns></returns>
        public static Encoding GetEncoding(byte[] fileStream)
        {
            // Only the first two bytes are inspected: EF BB selects UTF-8, FE FF selects
            // big-endian UTF-16 and FF FE selects little-endian UTF-16. Anything else, including
            // input shorter than two bytes, uses Encoding.Default.
            if (fileStream.Length >= 2 && fileStream[0] >= 0xEF)
            {
                if (fileStream[0] == 0xEF && fileStream[1] == 0xBB)
                {
                    return Encoding.UTF8;
                }
                else if (fileStream[0] == 0xFE && fileStream[1] == 0xFF)
                {
                    return Encoding.BigEndianUnicode;
                }
                else if (fileStream[0] == 0xFF && fileStream[1] == 0xFE)
                {
                    return Encoding.Unicode;
                }
            }
            //使用默认编码
            return Encoding.Default;
        }
        /// <summary>
        /// 获取文件流里的内容
        /// </summary>
        /// <param name="fileStream"></param>
        /// <returns></returns>
        public static string GetContent(byte[] fileStream)
        {
            // GetString keeps the mark as a U+FEFF character, which is trimmed from the start.
            return GetEncoding(fileStream).GetString(fileStream).TrimStart('\uFEFF');
        }
    }
}
