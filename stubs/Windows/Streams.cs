// Stand-in for Windows.Storage.Streams: a byte buffer and the reader 015 takes a notification's bytes with.
namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    internal class Buffer : IBuffer
    {
        internal readonly byte[] Data;
        public Buffer(byte[] data) { Data = data; Length = (uint)data.Length; }
        public uint Capacity => (uint)Data.Length;
        public uint Length { get; set; }
    }

    public class DataReader
    {
        private readonly Buffer buffer;
        private int position;
        private DataReader(Buffer buffer) { this.buffer = buffer; }

        /// <summary>
        /// Casts to the stub Buffer; Windows accepts any IBuffer.
        /// </summary>
        public static DataReader FromBuffer(IBuffer buffer) => new DataReader((Buffer)buffer);

        public void ReadBytes(byte[] value)
        {
            System.Array.Copy(buffer.Data, position, value, 0, value.Length);
            position += value.Length;
        }
    }
}
