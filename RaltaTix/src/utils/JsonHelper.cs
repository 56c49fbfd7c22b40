using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace RaltaTix.utils
{
    public static class JsonHelper
    {
        /// <summary>
        /// 对象转JSON文本（按给定编码写出）
        /// </summary>
        public static string ObjectToJson(object obj, Encoding encoding)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new StreamWriter(ms, encoding))
                {
                    JsonSerializer.CreateDefault().Serialize(writer, obj);
                }
                return encoding.GetString(ms.ToArray()).TrimStart('\uFEFF');
            }
        }

        /// <summary>
        /// JSON文本转对象；文本为空或不是该对象时返回默认值
        /// </summary>
        public static T JsonToObject<T>(string json, Encoding encoding)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                using (var reader = new StreamReader(new MemoryStream(encoding.GetBytes(json)), encoding))
                {
                    return (T)JsonSerializer.CreateDefault().Deserialize(reader, typeof(T));
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.Instance.LogError("JsonToObject:" + ex.Message);
                return default(T);
            }
        }
    }
}
