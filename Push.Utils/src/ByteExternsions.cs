using System;

namespace Push
{
	/// <summary>
	/// 字节数组扩展方法
	/// </summary>    
	public static class ByteExternsions
    {
        /// <summary>
        /// 转换为十六进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static String ToHexString(this Byte[] bytes)
        {
            // Null handling here is left to Hex.ToHex, unlike the other conversions below.
            return Utils.Hex.ToHex(bytes);
        }

        /// <summary>
        /// 转换为Base64字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static String ToBase64String(this Byte[] bytes)
        {
            // Null passes through as null instead of the ArgumentNullException Convert would
            // throw.
            if (bytes == null) return null;
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 转换为UTF8字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static String ToUTF8String(this Byte[] bytes)
        {
            if (bytes == null) return null;
            // Invalid UTF-8 sequences decode to the replacement character rather than throwing.
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 转换为ASCII字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static String ToASCIIString(this Byte[] bytes)
        {
            if (bytes == null) return null;
            // Bytes above 127 decode as '?' with the standard ASCII encoding.
            return System.Text.Encoding.ASCII.GetString(bytes);
        }
    }
}
