/*
 * LocaleString pairs a plain text with serialized language data. GetDisplay deserializes the
 * language data and lets it resolve the text, falling back to the plain text. ToString and the
 * implicit string conversion both return that display text, and LocaleStringSerializer writes it
 * to JSON as a single string.
 */
using System;
using Newtonsoft.Json;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    [JsonConverter(typeof(LocaleStringSerializer))]
    public class LocaleString
    {
        public LocaleString(string textStr, string langStr)
        {
            this.TextStr = textStr;
            this.LangStr = langStr;
        }
        public string TextStr { get; set; }
        public string LangStr { get; set; }
        /// <summary>
        /// Empty LangStr gives null; otherwise a new Lang is deserialized on each call.
        /// </summary>
        public Lang GetLang()
        {
            if (!LangStr.IsEmpty())
            {
                return SString.Deserialize<Lang>(this.LangStr);
            }
            return null;
        }
        public string GetDisplay()
        {
            Lang lang = this.GetLang();
            if (lang == null)
            {
                return TextStr;
            }
            return lang.GetText(TextStr);
        }
        public override string ToString()
        {
            return this.GetDisplay();
        }
        /// <summary>
        /// A null LocaleString throws NullReferenceException here.
        /// </summary>
        public static implicit operator string(LocaleString d)
        {
            return d.GetDisplay();
        }
    }

    public class LocaleStringSerializer : JsonConverter
    {
        #region JsonConverter 成员

        public override bool CanConvert(Type objectType)
        {
            return typeof(LocaleString).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        /// <summary>
        /// Only the resolved display text is written, so LangStr does not appear in the JSON.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is LocaleString)
            {
                serializer.Serialize(writer, (value as LocaleString).GetDisplay());
            }
        }

        #endregion JsonConverter 成员
    }
}
