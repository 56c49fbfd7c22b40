/*
 * Hashes bytes, streams or UTF-8 text with MD5 or a SHA family algorithm and returns the digest as
 * a Base64 string. Every public overload funnels into one of the two Compute helpers. A null
 * argument to any overload returns null instead of hashing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
namespace Push.Utils
{
	/// <summary>
	/// BASE64字符串散列值
	/// </summary>
	public class Hash64{
		/// <summary>
		/// The Base64 length follows the digest size. MD5's 16 bytes give 24 characters, SHA1's 20
		/// give 28, SHA256's 32 give 44, SHA384's 48 give 64 and SHA512's 64 give 88.
		/// </summary>
		private static string Compute(HashAlgorithm algorithm, byte[] bytes){
            if(bytes != null) {
                byte[] bytesHash = algorithm.ComputeHash(bytes);
                return Convert.ToBase64String(bytesHash);
            } else return null;
		}
        /// <summary>
        /// ComputeHash reads from the stream's current position to its end, so callers must
        /// position the stream first, and it is left at the end.
        /// </summary>
        private static string Compute(HashAlgorithm algorithm, Stream stream) {
            if(stream != null) {
                byte[] bytesHash = algorithm.ComputeHash(stream);
                return Convert.ToBase64String(bytesHash);
            } else return null;
        }
        public static string MD5(string text) {
            if(text != null) {
                // Text is encoded as UTF-8 before hashing, so the same string gives the same
                // digest whatever the platform's default encoding.
                return Compute(System.Security.Cryptography.MD5.Create(), Encoding.UTF8.GetBytes(text));
            } else return null;
        }
        public static string MD5(byte[] bytes) {
            return Compute(System.Security.Cryptography.MD5.Create(), bytes);
        }
        public static string MD5(Stream stream) {
            return Compute(System.Security.Cryptography.MD5.Create(), stream);
        }
        /// <summary>
        /// FileHash delegates every computation to these SHA1 overloads.
        /// </summary>
        public static string SHA1(string text) {
            if(text != null) {
                return Compute(System.Security.Cryptography.SHA1.Create(), Encoding.UTF8.GetBytes(text));
            } else return null;
        }
        public static string SHA1(byte[] bytes){
			return Compute(System.Security.Cryptography.SHA1.Create(),bytes);
		}
        public static string SHA1(Stream stream) {
            return Compute(System.Security.Cryptography.SHA1.Create(), stream);
        }
        public static string SHA256(string text) {
            if(text != null) {
                return Compute(System.Security.Cryptography.SHA256.Create(), Encoding.UTF8.GetBytes(text));
            } else return null;
        }
        public static string SHA256(byte[] bytes) {
            return Compute(System.Security.Cryptography.SHA256.Create(), bytes);
        }
        public static string SHA256(Stream stream) {
            return Compute(System.Security.Cryptography.SHA256.Create(), stream);
        }
        public static string SHA384(string text) {
            if(text != null) {
                return Compute(System.Security.Cryptography.SHA384.Create(), Encoding.UTF8.GetBytes(text));
            } else return null;
        }
        public static string SHA384(byte[] bytes) {
            return Compute(System.Security.Cryptography.SHA384.Create(), bytes);
        }
        public static string SHA384(Stream stream) {
            return Compute(System.Security.Cryptography.SHA384.Create(), stream);
        }
        public static string SHA512(string text) {
            if(text != null) {
                return Compute(System.Security.Cryptography.SHA512.Create(), Encoding.UTF8.GetBytes(text));
            } else return null;
        }
        public static string SHA512(byte[] bytes) {
            return Compute(System.Security.Cryptography.SHA512.Create(), bytes);
        }
        public static string SHA512(Stream stream) {
            return Compute(System.Security.Cryptography.SHA512.Create(), stream);
        }
     }
}
