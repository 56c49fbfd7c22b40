using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 二进制序列化
    /// </summary>
    public static class SBinary
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public static byte[] Serialize(object obj) => Serializer.ToBinary(obj);

        /// <summary>
        /// 反序列化
        /// </summary>
        public static T Deserialize<T>(byte[] bytes) => Serializer.FromBinary<T>(bytes);

        /// <summary>
        /// 反序列化
        /// </summary>
        public static object Deserialize(byte[] bytes) => Serializer.FromBinary(bytes);
    }
}
