/*
 * Converts between one byte and an 8-bit BitArray, and XORs two such arrays bit by bit. The XOR
 * result goes back through ToByte, so in both directions index 0 of the bit array maps to the
 * byte's least significant bit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using common;

namespace MotorDriver
{
    public static class BitExtensions
    {
        [LogMethod]
        public static byte ToByte(this BitArray bits)
        {
            if (bits.Count != 8)
            {
                throw new ArgumentException(nameof(bits));
            }

            var bytes = new byte[1];
            bits.CopyTo(bytes, 0);
            return bytes[0];
        }

        [LogMethod]
        public static BitArray ToBitArray(this byte @byte) 
            => new BitArray(new[] { @byte });

        [LogMethod]
        public static byte XorBytes(this List<BitArray> bitArrays)
        {
            // Any count other than exactly two returns 0x00 instead of throwing.
            if (bitArrays.Count != 2)
            {
                return 0x00;
            }

            var result = new BitArray(8);
            for (var i = 0; i < 8; i++)
            {
                var bit0 = bitArrays[0][i];
                var bit1 = bitArrays[1][i];
                var bitResult = bit0 ^ bit1;
                result[i] = bitResult;
            }

            return result.ToByte();
        }
    }
}
