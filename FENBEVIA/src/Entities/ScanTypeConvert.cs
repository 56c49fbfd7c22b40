using System;
using FENBEVIA.View.Vo;
using Newtonsoft.Json;

namespace Entities
{
    /// <summary>Writes and reads a ScanTypeItem as its number.</summary>
    public class ScanTypeConvert : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ScanTypeItem);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null reads as the enum's default value. Other values go through
            // Convert.ToInt32, so a numeric string also parses and a non-numeric string throws.
            return reader.Value == null ? default(ScanTypeItem) : (ScanTypeItem)Convert.ToInt32(reader.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // This writes the underlying integer, not the member name, so the reader gets the same
            // number back.
            writer.WriteValue((int)(ScanTypeItem)value);
        }
    }
}
