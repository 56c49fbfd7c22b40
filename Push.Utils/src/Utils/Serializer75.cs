/*
 * Binary serialisation that runs BinaryFormatter output through a per-instance Compressor, with
 * the overSize constructor passing a size setting to it. BinarySerialize compresses after
 * serialising and BinaryDeserialize decompresses before deserialising, so data is read back with a
 * matching instance.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Push.Utils
{
    public class Serializer75
    {
        /// <summary>
        /// One formatter and one compressor are created per instance and reused by every call.
        /// </summary>
        private readonly BinaryFormatter bf;
        private readonly Compressor compressor;

        public Serializer75()
        {
            bf = new BinaryFormatter();
            compressor = new Compressor();
        }

        public Serializer75(int overSize)
        {
            bf = new BinaryFormatter();
            compressor = new Compressor(overSize);
        }

        public T? BinaryDeserialize<T>(byte[] data)
        {
            // Null input gives default(T) instead of an error, unlike BinarySerialize, which
            // throws ArgumentNullException for a null object.
            if (data == null)
                return default(T);

            var stream = new MemoryStream(compressor.Decompress(data));
            // The cast throws InvalidCastException when the stored object is not a T.
            return (T) bf.Deserialize(stream);
        }

        public byte[] BinarySerialize<T>(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var stream = new MemoryStream();
            bf.Serialize(stream, obj);

            // Compressor decides the final byte layout, so the output must go back through
            // Decompress before BinaryFormatter can read it.
            return compressor.Compress(stream.ToArray());
        }
    }
}
