/*
 * Frames a byte array with a one-byte flag so the reader knows whether to inflate it. Compress
 * Deflate-compresses inputs longer than overSize and puts 1 in front; shorter inputs are copied
 * behind a 0. Decompress branches on that first byte and strips it, so it only accepts output of
 * Compress, and an empty array fails at val[0].
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;

namespace Push.Utils
{
    public class Compressor {
        /// <summary>
        /// Threshold in bytes. A value of -1 turns compression off, so every array is stored with
        /// flag 0.
        /// </summary>
        int overSize = 1000;
        public Compressor() { }
        public Compressor(int oversize) {
            this.overSize = oversize;
        }

        public byte[] Compress(byte[] val) {
            byte[] newVal;
            // The test is strictly greater: with the default 1000, a 1000-byte input is stored raw
            // as 1001 bytes, while a 1001-byte input is compressed.
            if (overSize != -1 && val.Length > overSize) {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true so ms can still be read after z is disposed, which is when the
                // final compressed block is written.
                using(DeflateStream z = new DeflateStream(ms, CompressionMode.Compress, true)){
                    z.Write(val, 0, val.Length);
                }
                newVal = new byte[ms.Length+1];
                ms.ToArray().CopyTo(newVal, 1);
                ms.Close();
                newVal[0] = 1;
                return newVal;
            } else {
                newVal = new byte[val.Length + 1];
                val.CopyTo(newVal, 1);
                newVal[0] = 0;
                return newVal;
            }
        }
        public byte[] Decompress(byte[] val) {
            if (val[0] == 1) {
                DeflateStream decompress = new DeflateStream(new MemoryStream(UnwrapData(val)), CompressionMode.Decompress);
                MemoryStream output = new MemoryStream();
                byte[] buffer = new byte[100]; int numRead;
                while (true) {
                    numRead = decompress.Read(buffer, 0, 100);
                    if (numRead == 0) break;
                    output.Write(buffer, 0, numRead);
                }
                return output.ToArray();
            } else {
                return UnwrapData(val);
            }
        }
        private byte[] UnwrapData(byte[] wrapData) {
            byte[] newData = new byte[wrapData.Length - 1];
            Array.Copy(wrapData, 1, newData, 0, newData.Length);
            return newData;
        }
    }
}
