/*
 * Converts between bytes or encoded strings and their hexadecimal form. The static constructor
 * builds two lookup tables once: EncodingBytes turns a 4-bit value into an output byte, and
 * DecodingBytes turns an input byte back into its 4-bit value, with 255 marking bytes that are not
 * digits. Encode and Decode do the work on byte arrays. The ToHex, FromHex and string overloads
 * wrap them with a text encoding and pass null through as null.
 */
using System;
using System.IO;
using System.Text;

namespace Push.Utils
{
	public class Hex
	{
		/// <summary>
		/// Indexed by input byte value 0–127; each entry holds 0–15 for an accepted digit and 255
		/// otherwise.
		/// </summary>
		private static readonly byte[] DecodingBytes;
		private static readonly byte[] EncodingBytes;

		static Hex()
		{
			DecodingBytes = new byte[128];
			EncodingBytes = new byte[] { 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 97, 98, 99, 100, 101, 102};

			// Filling with 255 first makes any byte not set below read as invalid, which Decode
			// detects because 255 is at least 128.
			for (int i = 0; i < DecodingBytes.Length; i++)
			{
				DecodingBytes[i] = 255;
			}
			// Inverts EncodingBytes: the byte that encodes value i decodes back to i.
			for (int i = 0; i < EncodingBytes.Length; i++)
			{
				DecodingBytes[EncodingBytes[i]] = (byte)i;
			}
                
			// Indexes 65–70 reuse the values at 97–102, so these six extra bytes also decode to
			// 10–15.
			DecodingBytes[65] = DecodingBytes[97];
			DecodingBytes[66] = DecodingBytes[98];
			DecodingBytes[67] = DecodingBytes[99];
			DecodingBytes[68] = DecodingBytes[100];
			DecodingBytes[69] = DecodingBytes[101];
			DecodingBytes[70] = DecodingBytes[102];
		}

		public static byte[] Encode(string text)
		{
			return Encode(text, Encoding.UTF8);
		}

		public static byte[] Encode(string text, Encoding encoding)
		{  
			if (text != null)
			{                
				byte[] bytes = encoding.GetBytes(text);
				return Encode(bytes);
			}

			return null;
		}

		/// <summary>
		/// Each input byte yields two output bytes, high nibble first: 0xAB (171) gives 171
		/// &gt;&gt; 4 = 10 and 171 &amp; 0x0f = 11, so EncodingBytes[10] and then
		/// EncodingBytes[11].
		/// </summary>
		public static byte[] Encode(byte[] input)
		{
			if (input != null)
			{
				byte[] output = new byte[input.Length * 2];
				for (int i = 0; i < input.Length; i++)
				{
					output[2 * i] = EncodingBytes[input[i] >> 4];
					output[2 * i + 1] = EncodingBytes[input[i] & 0x0f];
				}

				return output;
			}

			return null;
		}

		public static byte[] Decode(string hexString)
		{
			if (hexString != null)
			{
				// ASCII conversion keeps one byte per character, so Decode can index its table
				// directly.
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(hexString);
				return Decode(bytes);
			}

			return null;
		}

		public static byte[] Decode(byte[] hexBytes)
		{
			if (hexBytes != null)
			{
				int start = 0;
				int end = hexBytes.Length;
					
				// Trailing whitespace is trimmed first so the pair loop below never starts a pair
				// when only whitespace remains.
				while (end > 0)
				{
					if (!System.Char.IsWhiteSpace((char)hexBytes[end - 1]))
					{
						break;
					}

					end--;
				}

				MemoryStream memoryStream = new MemoryStream();

				while (start < end)
				{
					// Whitespace before each digit is skipped, so separators are allowed between
					// pairs and inside them.
					while (start < end && System.Char.IsWhiteSpace((char)hexBytes[start]))
						start++;

					byte b1 = DecodingBytes[hexBytes[start++]];

					while (start < end && System.Char.IsWhiteSpace((char)hexBytes[start]))
						start++;

					byte b2 = DecodingBytes[hexBytes[start++]];

					// If either digit is the 255 sentinel, the OR reaches 128 or more; valid
					// values stay within 0–15.
					if ((b1 | b2) >= 128)
					{
						throw new IOException("invalid characters encountered in Hex data");
					}

					// Digits that decode to 10 and 11 give (10 << 4) | 11 = 171.
					memoryStream.WriteByte((byte)((b1 << 4) | b2));
				}
					
				return memoryStream.ToArray();
			}

			return null;
		}

		public static string ToHex(string text)
		{
			if (text != null)
			{
				return Encoding.ASCII.GetString(Hex.Encode(text));
			}

			return null;
		}

		public static string ToHex(string text, Encoding encoding)
		{
			if (text != null)
			{
				return Encoding.ASCII.GetString(Hex.Encode(text, encoding));
			}

			return null;
		}

		public static string ToHex(byte[] input)
		{
			if (input != null)
			{
				return Encoding.ASCII.GetString(Hex.Encode(input));
			}

			return null;
		}

		/// <summary>
		/// Decodes the hex and reads the bytes as UTF-8 text, reversing ToHex(string).
		/// </summary>
		public static string FromHex(string hexString)
		{
			return FromHex(hexString, Encoding.UTF8);
		}

		public static string FromHex(string hexString, Encoding encoding)
		{
			if (hexString != null)
			{
				return encoding.GetString(Hex.Decode(hexString));
			}

			return null;
		}
	}
}
