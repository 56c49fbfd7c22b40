/*
 * JSON serialization for log text that keeps entries short. LogPushConverter hands several Push
 * data types to SString.Serialize, LogListConverter reduces any IList to its count and first
 * element, and LogDataTableConverter reduces a DataTable to its row count and first row. Enums are
 * written as strings and dates in a fixed ISO pattern. Serialize writes the full result, while
 * SerializeWithLimit caps the output at a byte count through LimitedMemoryStream unless a
 * converter handles the object's type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Push.Api2.Core;
using Push.Data;
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Push.Api2.Server
{
    internal class LogPushConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches the four listed types and any type derived from or implementing them.
            return typeof(Lang).IsAssignableFrom(objectType)
                   || typeof(RecordInfo).IsAssignableFrom(objectType)
                   || typeof(KeyValueCollection).IsAssignableFrom(objectType)
                   || typeof(VRecordCollections).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Log serialization only writes; reading JSON back through this converter throws.
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Whatever SString.Serialize returns is inserted unchanged and unchecked as a raw JSON
            // value.
            writer.WriteRawValue(SString.Serialize(value));
        }
    }

    internal class LogListConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Any non-generic IList matches, which includes arrays and List<T>.
            if (typeof(System.Collections.IList).IsAssignableFrom(objectType)) { return true; }

            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Collections.IList list = (System.Collections.IList)value;

                // Example: the list [3, 5, 7] is written as {"Type":"List","Count":3,"First":3};
                // an empty list gets no First property.
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("List");
                writer.WritePropertyName("Count");
                writer.WriteValue(list.Count);
                if (list.Count > 0)
                {
                    writer.WritePropertyName("First");
                    // The first element goes back through the same serializer, so nested lists,
                    // tables and other converted types are condensed as well.
                    serializer.Serialize(writer, list[0]);
                }
                writer.WriteEndObject();
            }
        }
    }

    internal class LogDataTableConverter : DataTableConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                DataTable dt = (DataTable)value;
                // The resolver is used only to map column names; without a DefaultContractResolver
                // the raw column name is kept.
                DefaultContractResolver resolver = serializer.ContractResolver as DefaultContractResolver;

                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("DataTable");
                writer.WritePropertyName("Rows");
                writer.WriteValue(dt.Rows.Count);
                if (dt.Rows.Count > 0)
                {
                    writer.WritePropertyName("FirstRow");
                    writer.WriteStartObject();
                    // dt.Rows[0].Table is dt itself, so this walks the table's own columns in
                    // order.
                    foreach (DataColumn column in dt.Rows[0].Table.Columns)
                    {
                        object columnValue = dt.Rows[0][column];
                        // Null and DBNull cells are skipped only when the serializer ignores
                        // nulls; with the default Include setting of LogJSON.Settings, every
                        // column is written.
                        if (serializer.NullValueHandling == NullValueHandling.Include || (columnValue != null && columnValue != System.DBNull.Value))
                        {
                            writer.WritePropertyName(resolver != null ? resolver.GetResolvedPropertyName(column.ColumnName) : column.ColumnName);
                            serializer.Serialize(writer, columnValue);
                        }
                    }
                    writer.WriteEndObject();
                }
                writer.WriteEndObject();
            }
        }
    }

    public class LogJSON
    {
        static LogJSON()
        {
            // Json.NET uses the first converter in the list whose CanConvert matches, so the Push
            // types win over the list converter. Dates use yyyy-MM-dd'T'HH:mm:ss, which drops
            // fractions of a second and time zone offsets.
            Converters = new JsonConverter[]
                     {
                        new LogPushConverter(),
                        new LogListConverter(),
                        new LogDataTableConverter(),
                        new StringEnumConverter(),
                        new IsoDateTimeConverter(){ DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss"}
                     };
        }


        public static JsonConverter[] Converters { get; private set; }

        public static JsonSerializerSettings Settings
        {
            get
            {
                // A new settings object is made on every access, but all of them share the
                // converter instances created once in the static constructor.
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                foreach (JsonConverter jsonConvert in LogJSON.Converters)
                {
                    jsonSettings.Converters.Add(jsonConvert);
                }

                return jsonSettings;
            }
        }

        /// <summary>
        /// 类对象序列化为JSON字符
        /// </summary>
        /// <param name="obj">要序列化类型对象</param>
        /// <returns>JSON字符</returns>
        public static string Serialize(object obj)
        {
            // No length limit and no indentation; lists and tables are still condensed by the
            // converters.
            string json = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None, LogJSON.Settings);
            return json;
        }

        /// <summary>
        /// 序列化并限制大小，绕过特殊类型JsonConvert
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static string SerializeWithLimit(object obj, int limit)
        {
            // obj must not be null, since GetType is called on it; when one of the converters
            // handles the object's own type, the full Serialize result is returned without the
            // limit.
            foreach (JsonConverter jsonConvert in LogJSON.Converters)
            {
                if (jsonConvert.CanConvert(obj.GetType()))
                {
                    return LogJSON.Serialize(obj);
                }
            }


            // Everything else is cut at limit bytes of UTF-8 output.
            return SerializeFirstXCharacters(obj, limit);
        }

        private static string SerializeFirstXCharacters(object obj, int x)
        {
            // 创建一个MemoryStream来帮助JsonTextWriter。
            using (LimitedMemoryStream limitedStream = new LimitedMemoryStream(x))
            using (StreamWriter sw = new StreamWriter(limitedStream, new UTF8Encoding(false), 1024, true)) // leaveOpen: true因为内存流关闭时已处理
            using (JsonTextWriter jsonTextWriter = new JsonTextWriter(sw))
            {
                // Serialization runs to the end even past the limit, because LimitedMemoryStream
                // silently discards the extra bytes instead of throwing.
                JsonSerializer serializer = JsonSerializer.Create(LogJSON.Settings);
                serializer.Serialize(jsonTextWriter, obj);
                // Pushes text still buffered in the JSON writer and the StreamWriter into the
                // stream before it is read back.
                jsonTextWriter.Flush();

                // 重置内存流让StreamReader读取它。
                limitedStream.Position = 0;
                using (StreamReader reader = new StreamReader(limitedStream))
                {
                    // Reads from the rewound stream, so the returned text is exactly the bytes the
                    // stream kept.
                    return reader.ReadToEnd();
                }
            }
        }


    }

    public class LimitedMemoryStream : MemoryStream
    {
        /// <summary>
        /// Upper bound on the stream length, in bytes.
        /// </summary>
        private readonly long _maxSize;

        public LimitedMemoryStream(long maxSize)
        {
            _maxSize = maxSize;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // A write that would pass the bound is shortened to the space left. Example: bound 10,
            // length 8, 5 bytes offered, so 2 bytes are written; once the stream is full, count
            // becomes 0 and nothing is added.
            if (Length + count > _maxSize)
            {
                count = (int)(_maxSize - Length);
            }
            base.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            // A single byte is dropped once the stream already holds the bound.
            if (Length + 1 > _maxSize)
            {
                return;
            }
            base.WriteByte(value);
        }
    }
}
