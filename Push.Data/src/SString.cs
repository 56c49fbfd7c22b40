/*
 * Turns objects into strings and back through one IStringSerializer, fetched from AppRoot in the
 * static constructor and shared by every call. Serialize without settings uses
 * StringSerializerSettings.Default, which keeps null values. The generic Deserialize is an
 * extension on string and casts the serializer's result to T.
 */
using System;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 字符串序列化
    /// </summary>
    public static class SString
    {
        static IStringSerializer iSerializer;
        static SString()
        {
            iSerializer = AppRoot.Get<IStringSerializer>();
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public static string Serialize(object obj) => iSerializer.Serialize(obj, StringSerializerSettings.Default);

        /// <summary>
        /// 序列化
        /// </summary>
        public static string Serialize(object obj, StringSerializerSettings settings) => iSerializer.Serialize(obj, settings);

        /// <summary>
        /// 反序列化
        /// </summary>
        public static T Deserialize<T>(this string dataStr) => (T)iSerializer.Deserialize(dataStr, typeof(T));

        /// <summary>
        /// 反序列化
        /// </summary>
        public static object Deserialize(string dataStr, Type objType) => iSerializer.Deserialize(dataStr, objType);
    }
}
