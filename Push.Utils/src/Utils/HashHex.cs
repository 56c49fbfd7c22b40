/*
 * Computes MD5, SHA-1, SHA-256, SHA-384 and SHA-512 digests of text, byte arrays or streams and
 * returns them as hex strings. Each public method creates a fresh algorithm instance and passes
 * it, with its input, to one of the two private Compute overloads. Compute hashes the input and
 * formats the digest through Hex.ToHex. A null input yields null rather than an exception.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;


namespace Push.Utils
{
	public class HashHex
	{
		/// <summary>
		/// Hashes the whole array and returns two hex characters per digest byte, so a 32-byte
		/// SHA-256 digest becomes a 64-character string; a null array returns null without hashing.
		/// </summary>
		private static string Compute(HashAlgorithm algorithm, byte[] bytes)
		{
			if (bytes != null)
			{
				byte[] hash = algorithm.ComputeHash(bytes);
				return Hex.ToHex(hash);
			}

			return null;
		}

		/// <summary>
		/// ComputeHash reads from the stream's current position to its end, so the caller must
		/// position the stream first, and it is left at its end afterwards.
		/// </summary>
		private static string Compute(HashAlgorithm algorithm, Stream stream)
		{
			if (stream != null)
			{
				byte[] hash = algorithm.ComputeHash(stream);
				return Hex.ToHex(hash);
			}

			return null;
		}

		/// <summary>
		/// The string overloads encode the text as UTF-8 before hashing, so the digest depends on
		/// that encoding; null text short-circuits to null.
		/// </summary>
		public static string MD5(string text)
		{
			if (text != null)
			{
				return Compute(System.Security.Cryptography.MD5.Create(), Encoding.UTF8.GetBytes(text));
			}

			return null;
		}

		public static string MD5(byte[] bytes)
		{
			return Compute(System.Security.Cryptography.MD5.Create(), bytes);
		}

		public static string MD5(Stream stream)
		{
			return Compute(System.Security.Cryptography.MD5.Create(), stream);
		}

		public static string SHA1(string text)
		{
			if (text != null)
			{
				return Compute(System.Security.Cryptography.SHA1.Create(), Encoding.UTF8.GetBytes(text));
			}

			return null;
		}

		public static string SHA1(byte[] bytes)
		{
			return Compute(System.Security.Cryptography.SHA1.Create(), bytes);
		}

		public static string SHA1(Stream stream)
		{
			return Compute(System.Security.Cryptography.SHA1.Create(), stream);
		}

		public static string SHA256(string text)
		{
			if (text != null)
			{
				return Compute(System.Security.Cryptography.SHA256.Create(), Encoding.UTF8.GetBytes(text));
			}

			return null;
		}

		public static string SHA256(byte[] bytes)
		{
			return Compute(System.Security.Cryptography.SHA256.Create(), bytes);
		}

		public static string SHA256(Stream stream)
		{
			return Compute(System.Security.Cryptography.SHA256.Create(), stream);
		}

		public static string SHA384(string text)
		{
			if (text != null)
			{
				return Compute(System.Security.Cryptography.SHA384.Create(), Encoding.UTF8.GetBytes(text));
			}

			return null;
		}

		public static string SHA384(byte[] bytes)
		{
			return Compute(System.Security.Cryptography.SHA384.Create(), bytes);
		}

		public static string SHA384(Stream stream)
		{
			return Compute(System.Security.Cryptography.SHA384.Create(), stream);
		}    

		public static string SHA512(string text)
		{
			if (text != null)
			{
				return Compute(System.Security.Cryptography.SHA512.Create(), Encoding.UTF8.GetBytes(text));
			}

			return null;
		}

		public static string SHA512(byte[] bytes)
		{
			return Compute(System.Security.Cryptography.SHA512.Create(), bytes);
		}

		public static string SHA512(Stream stream)
		{
			return Compute(System.Security.Cryptography.SHA512.Create(), stream);
		}    
	}
}
