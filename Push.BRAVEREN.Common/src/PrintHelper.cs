/*
 * Converts FRX report text to compressed bytes and back, serializing with Serializer75 and
 * compressing with Compressor.
 */
using Push.Utils;

namespace Push.BRAVEREN.Common
{
    public class PrintHelper
    {
        /// <summary>
        /// Frx转字节
        /// </summary>
        /// <param name="frxVal"></param>
        /// <returns></returns>
        public static byte[] FrxToBytes(string frxVal)
        {
            var bytes = null as byte[];
            // Blank text becomes an empty array, not null.
            if (frxVal.IsBlank())
            {
                bytes = new byte[0];
            }
            else
            {
                //将Frx转换字节
                var data = new Serializer75().BinarySerialize(frxVal);
                // Serialization happens before compression, so FrxToStr decompresses first and
                // deserializes second.
                bytes = new Compressor().Compress(data);
            }

            return bytes;
        }
        /// <summary>
        /// Frx转字符串
        /// </summary>
        /// <param name="frxVal"></param>
        /// <returns></returns>
        public static string FrxToStr(byte[] frxVal)
        {
            var frx = null as string;
            // A null input returns null, and any failure during decompression or deserialization
            // is swallowed and also returns null.
            try
            {
                if (frxVal != null)
                {
                    //将字节转换Frx
                    frx = new Serializer75().BinaryDeserialize<string>(new Compressor().Decompress(frxVal));
                }
            }
            catch { }

            return frx;
        }

    }
}
