using System;
using System.Collections.Generic;

namespace common
{
    public static class CommonExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The text of a value; "" for null or DBNull.
        /// </summary>
        public static string ToStringExtens(this object obj)
        {
            return obj == null || obj is DBNull ? "" : obj.ToString();
        }

        public static string ToStringEx(this object obj)
        {
            return obj.ToStringExtens();
        }

        /// <summary>
        /// The whole number the text holds, or def when it holds none.
        /// </summary>
        public static int ToInt(this string str, int def = 0)
        {
            return int.TryParse(str, out int value) ? value : def;
        }

        public static string ToStringByDateTimeFFF(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// Local time of a timestamp in seconds (the coder's 10-digit times).
        /// </summary>
        public static DateTime GetDateTime(this long timeStamp)
        {
            return UnixEpoch.AddSeconds(timeStamp).ToLocalTime();
        }

        /// <summary>
        /// Milliseconds since 1970 (UTC).
        /// </summary>
        public static long GetTimeStamp(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        public static byte[] SubBytes(this byte[] bytes, int start, int length)
        {
            var result = new byte[length];
            Array.Copy(bytes, start, result, 0, length);
            return result;
        }

        /// <summary>
        /// The bytes from the first 'from' byte to the next 'to' byte after it, the two ends moved by
        /// the given functions (s => s + 1, e => e - 1 leaves both marks out); empty when a mark is missing.
        /// </summary>
        public static byte[] SubFromTo(this byte[] bytes, byte from, byte to, Func<int, int> start, Func<int, int> end)
        {
            int f = Array.IndexOf(bytes, from);
            int t = f < 0 ? -1 : Array.IndexOf(bytes, to, f + 1);
            if (t < 0)
            {
                return new byte[0];
            }
            int s = start(f), e = end(t);
            return e < s ? new byte[0] : bytes.SubBytes(s, e - s + 1);
        }

        /// <summary>
        /// The XOR of all bytes (the check byte of a frame).
        /// </summary>
        public static byte Xor(this List<byte> bytes)
        {
            byte x = 0;
            foreach (var b in bytes)
            {
                x ^= b;
            }
            return x;
        }
    }
}
