using Newtonsoft.Json;
using Push.Data;
using System;

namespace Push.BRAVEREN.Json
{
    /// <summary>
    /// JSON 序列化 (also the application's IStringSerializer)
    /// </summary>
    public class JSON : IStringSerializer
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);

        /// <summary>
        /// 反序列化
        /// </summary>
        public static T Deserialize<T>(string dataStr) => JsonConvert.DeserializeObject<T>(dataStr);

        string IStringSerializer.Serialize(object obj, StringSerializerSettings settings)
        {
            // Only null handling follows the settings; everything else uses Json.NET defaults. The
            // static Serialize above always includes nulls.
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { NullValueHandling = settings.IgnoreNull ? NullValueHandling.Ignore : NullValueHandling.Include });
        }

        object IStringSerializer.Deserialize(string dataStr, Type objType) => JsonConvert.DeserializeObject(dataStr, objType);
    }
}
