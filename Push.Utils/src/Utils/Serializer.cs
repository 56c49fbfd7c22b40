/*
 * Serialises objects to and from two formats. The binary form is BinaryFormatter output wrapped by
 * GZip, and the XML form is XmlSerializer text carried as UTF-8. ToBinary and FromBinary are exact
 * inverses, compressing after serialising and decompressing before deserialising, so only ToBinary
 * output can be read back by FromBinary. The generic overloads cast the untyped results.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Push.Core;

namespace Push.Utils
{
    /// <summary>序列化</summary>
    public static class Serializer
    {
        /// <summary>二进制反序列化</summary>
        /// <param name="data">二进制数据</param>
        /// <returns>返回对象</returns>
        public static object? FromBinary(byte[] data)
        {
            if (data.IsNull()) Throw.ArguNull(nameof(data));

            //解压缩
            var gzip = GZip.Decompress(data);

            // The decompressed bytes, not the input, are what BinaryFormatter reads.
            using var stream = new MemoryStream(gzip);

            var binary = new BinaryFormatter();

            // The result is whatever object graph the bytes describe, with no check on its type.
            return binary.Deserialize(stream);
        }

        /// <summary>二进制反序列化</summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="data">二进制数据</param>
        /// <returns>返回对象</returns>
        public static T? FromBinary<T>(byte[] data)
        {
            var obj = FromBinary(data);

            if (obj is not null)
            {
                // A stored object of another type makes this cast throw InvalidCastException.
                return (T)obj;
            }

            return default(T);
        }

        /// <summary>二进制序列化</summary>
        /// <param name="obj">有效对象</param>
        /// <returns>返回二进制数据</returns>
        public static byte[] ToBinary(object obj)
        {
            if (obj.IsNull()) Throw.ArguNull(nameof(obj));

            byte[] gzip; //压缩后数据

            using (var stream = new MemoryStream())
            {
                var binary = new BinaryFormatter();

                // Serialises the whole graph reachable from obj, and each type in it must be
                // marked serializable.
                binary.Serialize(stream, obj);

                //压缩
                gzip = GZip.Compress(stream.ToArray());
            }

            return gzip;
        }

        /// <summary>Xml反序列化</summary>
        /// <param name="objType">对象类型</param>
        /// <param name="xml">Xml</param>
        /// <returns>返回对象</returns>
        public static object? FromXml(Type objType, string xml)
        {
            if (xml.IsNull()) Throw.ArguNull(nameof(xml));

            var bytes = Encoding.UTF8.GetBytes(xml);

            using var stream = new MemoryStream(bytes);

            var serializer = new XmlSerializer(objType);

            var reader = new XmlTextReader(stream);
            // A null XmlResolver stops the reader from fetching external resources such as DTDs or
            // entities named in the XML.
            reader.XmlResolver = null;

            return serializer.Deserialize(reader);
        }

        /// <summary>Xml反序列化</summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="xml">Xml</param>
        /// <returns>返回对象</returns>
        public static T? FromXml<T>(string xml)
        {
            var objType = typeof(T);

            var obj = FromXml(objType, xml);

            if (obj is not null)
            {
                // A null result, for example from an xsi:nil root, is turned into default(T).
                return (T)obj;
            }

            return default(T);
        }

        /// <summary>Xml序列化</summary>
        /// <param name="obj">有效对象</param>
        /// <returns>返回Xml</returns>
        public static string ToXml(object obj)
        {
            if (obj.IsNull()) Throw.ArguNull(nameof(obj));

            byte[] bytes;

            using (var stream = new MemoryStream())
            {
                var serializer = new XmlSerializer(obj.GetType());

                serializer.Serialize(stream, obj);

                bytes = stream.ToArray();
            }

            // The bytes written by XmlSerializer are decoded back to a string as UTF-8.
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
