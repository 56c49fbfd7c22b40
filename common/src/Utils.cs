using System;
using System.Globalization;

namespace common
{
    public static class Utils
    {
        /// <summary>
        /// The bytes of hex text, pairs of digits with or without spaces ("55 aa 00").
        /// </summary>
        public static byte[] StrToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if (hexString.Length % 2 != 0)
            {
                hexString += " ";
            }
            var bytes = new byte[hexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hexString.Substring(i * 2, 2).Trim(), NumberStyles.HexNumber);
            }
            return bytes;
        }

        /// <summary>
        /// Milliseconds since 1970 (UTC).
        /// </summary>
        public static long GetLongTimeStamp(DateTime dateTime)
        {
            return dateTime.GetTimeStamp();
        }
    }
}
