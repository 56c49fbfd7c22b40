/*
 * Packages a body for sending to a URL. The string constructor builds a form body of data_xml,
 * data_sign, data_user and data_ver, each escaped by GBKUrlEncode, with the sign taken from
 * HashData over the raw body. The byte constructor keeps the bytes unchanged. The other methods
 * are stand-alone URL decoding and MD5 helpers that return Base64 or lowercase hex.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace FENBEVIA.Protocol
{
    public class XMLObjectWrapper
    {
        /// <summary>
        /// Byte length of the raw body: the UTF-8 byte count for the string form, or the array
        /// length for the byte form. It is not the length of the escaped Body.
        /// </summary>
        private int len;

        public string Url { get; set; }
        public string Body { get; set; }
        public byte[] ByteBody { get; set; }

        public string ImageName { get; set; }
        public XMLObjectWrapper(string uri, string body)
        {
            Url = uri;
            Body = body;

            // The sign is computed on the unescaped body and then escaped itself, so Base64 '+',
            // '/' and '=' become %2b, %2f and %3d.
            Body = "data_xml=" + GBKUrlEncode(body) + "&data_sign=" + GBKUrlEncode(HashData(body)) + "&data_user=" + GBKUrlEncode("BRANENIX_X3") + "&data_ver=" + GBKUrlEncode("4.0");
            len = Encoding.UTF8.GetByteCount(body);
        }
        public XMLObjectWrapper(string uri, byte[] body)
        {
            Url = uri;
            ByteBody = body;
            len = body.Length;
        }
        #region  加密解密函数
        #region UrlEncode

        /// <summary >
        /// 可接受GBK格式解码的URLEncode 能正确处理中文
        /// </summary >
        /// <param name ="str "></param >
        /// <returns ></returns >
        public string GBKUrlEncode(string str)
        {
            StringBuilder sb = new StringBuilder();
            char[] chars = str.ToCharArray();

            for (int i = 0; i < chars.Length; i++)
            {
                // Escapes only characters 0x1F to 0x2F and ':' to '@'. Letters, digits, '_', '['
                // and Chinese text pass through unchanged. An escape is the first GBK byte in
                // lowercase hex, so ' ' gives %20 and '<' gives %3c.
                if ((chars[i] < '0' && chars[i] > 0x1E) || (chars[i] > '9' && chars[i] < 'A'))
                {
                    sb.Append("%" + Convert.ToString(Encoding.GetEncoding("GBK").GetBytes(chars[i].ToString())[0], 16));
                }
                else
                {
                    sb.Append(chars[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary >
        /// URLDecode解码
        /// </summary >
        /// <param name ="str "></param >
        /// <returns ></returns >
        public  string UrlDecode(string str)
        {
            StringBuilder sb = new StringBuilder();
            char[] chars = str.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // A '%' followed by two characters becomes the single char of that hex value, so
                // %3d gives '='. Each escape yields one char, so multi-byte GBK escapes are not
                // combined, and non-hex digits make uint.Parse throw.
                if (chars[i] == '%' && i + 2 < chars.Length)
                {
                    char tmp = (char)uint.Parse(chars[i + 1].ToString() + chars[i + 2].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                    sb.Append(tmp);
                    i++;
                    i++;
                }
                else
                {
                    sb.Append(chars[i]);
                }
            }
            return sb.ToString();
        }
        #endregion

        #region MD5加密

        /// <summary >
        /// MD5加密  加密串为  data+加密密钥  注意：要求编码为UTF-8
        /// </summary >
        /// <param name ="data "></param >
        /// <returns >返回Base64格式加密串 如希望返回0x开头的格式 修改代码为 HashData0X</returns >
        public  string HashData(string data)
        {
            // A fixed key string is appended before hashing, so the result depends on that suffix
            // as well as the data. The 16-byte MD5 comes back as 24 Base64 characters.
            byte[] buffer = Encoding.GetEncoding("UTF-8").GetBytes(data + "<DATA_SIGN_KEY>");
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            return Convert.ToBase64String(md5.ComputeHash(buffer));
        }
        /// <summary >
        /// MD5加密 使用GBK编码
        /// </summary >
        /// <param name ="data "></param >
        /// <returns >返回Base64格式加密串 如希望返回0x开头的格式 修改代码为 HashData0X </returns >
        public string HashDataGBK(string data)
        {
            // Same as HashDataUTF but hashes GBK bytes, so the two differ only for non-ASCII text.
            byte[] buffer = Encoding.GetEncoding("GBK").GetBytes(data);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            return Convert.ToBase64String(md5.ComputeHash(buffer));
        }
        /// <summary >
        /// 实测 获取设备品牌 用的是这个方式 MD5
        /// </summary >
        /// <param name ="data "></param >
        /// <returns ></returns >
        public string HashDataUTF(string data)
        {
            byte[] buffer = Encoding.GetEncoding("UTF-8").GetBytes(data);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            return Convert.ToBase64String(md5.ComputeHash(buffer));
        }

        /// <summary >
        /// MD5加密 使用UTF-8编码
        /// </summary >
        /// <param name ="data "></param >
        /// <returns >返回HEX格式加密串</returns >
        public  string HashData0X(string data)
        {
            byte[] buffer = Encoding.GetEncoding("UTF-8").GetBytes(data);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // Each hash byte becomes two lowercase hex digits, high nibble first: 0xA7 gives "a7".
            // The result is 32 characters with no 0x prefix.
            char[] cHexTable = "0123456789abcdef".ToCharArray();
            byte[] hash_value = md5.ComputeHash(buffer);

            StringBuilder hash_string = new StringBuilder("");
            for (int i = 0; i < hash_value.Length; i++)
            {
                int nByte;
                nByte = (int)((hash_value[i] & 0xF0) >> 4);
                hash_string.Append(cHexTable[nByte]);
                nByte = (int)(hash_value[i] & 0x0F);
                hash_string.Append(cHexTable[nByte]);
            }
            return hash_string.ToString();
        }
        #endregion
        #endregion

    }
}
