/*
 * Lets any ICustJson type choose its own JSON form. Writing serializes the object returned by
 * ToJsonObj. Reading creates an empty instance, deserializes into its JsonType and hands the
 * result to LoadJsonObj.
 */
using System.Reflection;
using Newtonsoft.Json;
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
  public class CustJsonConverter : JsonConverter
  {
    public override bool CanConvert(System.Type objectType)
    {
      return typeof(ICustJson).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      ICustJson iJson = value as ICustJson;
      if (iJson == null) return;

      serializer.Serialize(writer, iJson.ToJsonObj());
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
      // Needs a public parameterless constructor; existingValue is ignored.
      object result = System.Activator.CreateInstance(objectType);

      ICustJson iJson = result as ICustJson;
      if (iJson != null)
      {
        object jsonObj = serializer.Deserialize(reader, iJson.JsonType);
        iJson.LoadJsonObj(jsonObj);
      }

      return result;
    }
  }
}
