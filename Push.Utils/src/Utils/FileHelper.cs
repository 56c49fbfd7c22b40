/*
 * Guesses a text encoding from raw bytes and converts between bytes and strings. GetEncoding first
 * checks that the bytes form valid UTF-8. If they do, it returns Encoding.UTF8 when they begin
 * with its BOM, or a BOM-less UTF8Encoding otherwise. Only when that check fails does it look for
 * the UTF-16 little-endian, UTF-16 big-endian and UTF-32 BOMs, in that order, falling back to
 * Encoding.Default. Pure ASCII bytes pass the UTF-8 check.
 */
using System.IO;
using System.Text;
using Push.Core;

namespace Push.Utils
{
	/// <summary>
	/// 文件辅助操作
	/// </summary>
	public class FileHelper{
        /// <summary>
        /// Pairs an encoding with its preamble bytes so the BOM checks can run in one loop.
        /// </summary>
        struct EncodingBom<T, TBom> {
            public EncodingBom(T encoding, TBom bom) {
                Encoding = encoding;
                BOM = bom;
            }
            public T Encoding;
            public TBom BOM;
        }
		#region 文件编码
		public static Encoding GetEncoding(byte[] fileBytes){
			if(fileBytes != null){
                Encoding encoding;
                if(IsUTF8Bytes(fileBytes)) {
                    encoding = Encoding.UTF8;
                    if(StartsWith(fileBytes, encoding.GetPreamble()))
                        return Encoding.UTF8;
                    else
                        return new UTF8Encoding();
                }
                EncodingBom<Encoding, byte[]>[] list = new EncodingBom<Encoding, byte[]>[]{
                    new EncodingBom<Encoding, byte[]>(Encoding.Unicode,Encoding.Unicode.GetPreamble()),
                    new EncodingBom<Encoding, byte[]>(Encoding.BigEndianUnicode,Encoding.BigEndianUnicode.GetPreamble()),
                    new EncodingBom<Encoding, byte[]>(Encoding.UTF32,Encoding.UTF32.GetPreamble())
                };
                foreach(EncodingBom<Encoding, byte[]> item in list) {
                    if(StartsWith(fileBytes, item.BOM)) {
                        return item.Encoding;
                    }
                }
            }
            // Null input, and bytes that are neither valid UTF-8 nor start with a listed BOM, land
            // here.
            return Encoding.Default;
        }

        /// <summary>
        /// 判断是否是不带 BOM 的 UTF8 格式
        /// </summary>
        private static bool IsUTF8Bytes(byte[] fileBytes) {
            int charByteCounter = 1;　 //计算当前正分析的字符应还有的字节数
            byte curByte; //当前分析的字节.
            int i = 0;
            for(; i < fileBytes.Length; i++) {
                curByte = fileBytes[i];
                if(charByteCounter == 1) {
                    if(curByte >= 0x80) {
                        // Counts the leading 1 bits of a lead byte. 0xE2 (1110xxxx) gives 3, so
                        // two 10xxxxxx bytes must follow. A lone 0x80 leaves the count at 1 and
                        // fails, and 0xFF and 0xFE give 8 and 7, so UTF-16 BOMs fail here too.
                        while(((curByte <<= 1) & 0x80) != 0) {
                            charByteCounter++;
                        }
                        //标识位首个字符的bit位要从左到右计算
                        if(charByteCounter == 1 || charByteCounter > 6) {
                            return false;
                        }
                    }
                } else {
                    if((curByte & 0xC0) != 0x80) {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            if(charByteCounter > 1) {
                // A multibyte sequence cut off by the end of the array throws instead of returning
                // false.
                throw new WarnException(1010013, R.G(101005001, ""));
            }
            return true;
        }
        private static bool StartsWith(byte[] fileBytes, byte[] prefix) {
            // A prefix longer than the data never matches.
            if(fileBytes.Length < prefix.Length)
                return false;
            for(int i = 0;i < prefix.Length;i++) {
                if(fileBytes[i] != prefix[i])
                    return false;
            }
            return true;
        }
        #endregion
        /// <summary>
		/// byte数组转为文本字符串
		/// </summary>
		public static string ToText(byte[] fileBytes, Encoding encoding){
			string text = null;
            // Null or empty input returns null, not an empty string.
            if(fileBytes != null && fileBytes.Length > 0){
                using(MemoryStream ms = new MemoryStream()){
                    ms.Write(fileBytes, 0, fileBytes.Length);
                    ms.Position = 0;
                    // This StreamReader constructor also detects BOMs, so a BOM in the bytes
                    // overrides encoding and is left out of the text.
                    using(StreamReader sr = new StreamReader(ms, encoding)) {
                        text = sr.ReadToEnd();
                    }
                }
            }
			return text;
		}
		/// <summary>
		/// 文本文件转为byte数组
		/// </summary>
		public static byte[] ToBytes(string text, Encoding encoding){
			byte[] bytes = null;
			if(text != null){
                using(MemoryStream ms = new MemoryStream()) {
                    // For non-empty text, StreamWriter emits the encoding's preamble, so
                    // Encoding.UTF8 adds a BOM while new UTF8Encoding() does not.
                    using(StreamWriter sw = new StreamWriter(ms, encoding)) {
                        sw.Write(text);
                    }
                    bytes = ms.ToArray();
                }
			}
			return bytes;
		}
	}
}
