using Newtonsoft.Json;

namespace Push.BRAVEREN.Json
{
    /// <summary>
    /// JSON 序列化
    /// </summary>
    public class JSON
    {
        /// <summary>
        /// 反序列化
        /// </summary>
        public static T Deserialize<T>(string dataStr) => JsonConvert.DeserializeObject<T>(dataStr);
    }
}
