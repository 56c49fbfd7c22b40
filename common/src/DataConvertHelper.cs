using Newtonsoft.Json;

namespace common
{
    /// <summary>
    /// JSON conversions used for logging, mapping gateway data onto local types and copying requests.
    /// </summary>
    public static class DataConvertHelper
    {
        // A copy gets new lists, not the defaults its constructor made with the items added.
        private static readonly JsonSerializerSettings copySettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Copies an object of one shape onto type T through its JSON form.
        /// </summary>
        public static T Map<T>(object source)
        {
            return source == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), copySettings);
        }

        /// <summary>
        /// A full copy of the object, of its own type.
        /// </summary>
        public static object DeepClone(object source)
        {
            return source == null ? null : JsonConvert.DeserializeObject(JsonConvert.SerializeObject(source), source.GetType(), copySettings);
        }
    }
}
