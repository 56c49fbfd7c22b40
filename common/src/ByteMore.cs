using System;
using System.Globalization;

namespace common
{
    public static class ByteMore
    {
        /// <summary>
        /// Index of the first 'value' byte at or after start, or -1.
        /// </summary>
        public static int IndexOf(byte[] source, byte value, int start = 0)
        {
            return Array.IndexOf(source, value, start);
        }

        /// <summary>
        /// Index of the first occurrence of pattern at or after start, or -1.
        /// </summary>
        public static int IndexOf(byte[] source, byte[] pattern, int start = 0)
        {
            for (int i = Math.Max(start, 0); i <= source.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && source[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The bytes of hex text such as "0D 0A".
        /// </summary>
        public static byte[] ToBuffer(string hex)
        {
            return Utils.StrToHexByte(hex);
        }
    }
}
