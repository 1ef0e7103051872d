// Stand-in for LitJson: JsonMapper writes an object's public fields as JSON and reads JSON text into JsonData, the parsing done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static JsonData ToObject(string json)
        {
            // With default options, comments and single-quoted strings make JsonDocument.Parse
            // throw, whereas LitJson's reader accepts both.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Read(document.RootElement);
            }
        }

        private static void Write(Utf8JsonWriter writer, object obj)
        {
            if (obj is JsonData)
            {
                obj = ((JsonData)obj).value;
            }

            if (obj == null)
            {
                writer.WriteNullValue();
            }
            else if (obj is string)
            {
                writer.WriteStringValue(obj.ToString());
            }
            else if (obj is bool)
            {
                writer.WriteBooleanValue((bool)obj);
            }
            else if (obj is Enum)
            {
                writer.WriteNumberValue(Convert.ToInt64(obj));
            }
            else if (obj is float || obj is double || obj is decimal)
            {
                writer.WriteNumberValue(Convert.ToDouble(obj));
            }
            else if (obj is IConvertible && obj.GetType().IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(obj));
            }
            else if (obj is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (obj is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)obj)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                // Only public instance fields are written, unlike LitJson, which also writes
                // readable public properties.
                writer.WriteStartObject();
                foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    writer.WritePropertyName(field.Name);
                    Write(writer, field.GetValue(obj));
                }
                writer.WriteEndObject();
            }
        }

        private static JsonData Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, JsonData> members = new Dictionary<string, JsonData>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        members[property.Name] = Read(property.Value);
                    }
                    return new JsonData(members);
                case JsonValueKind.Array:
                    List<JsonData> items = new List<JsonData>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(Read(item));
                    }
                    return new JsonData(items);
                case JsonValueKind.String:
                    return new JsonData(element.GetString());
                case JsonValueKind.Number:
                    int intValue;
                    long longValue;
                    if (element.TryGetInt32(out intValue))
                    {
                        return new JsonData(intValue);
                    }
                    if (element.TryGetInt64(out longValue))
                    {
                        return new JsonData(longValue);
                    }
                    return new JsonData(element.GetDouble());
                case JsonValueKind.True:
                    return new JsonData(true);
                case JsonValueKind.False:
                    return new JsonData(false);
                default:
                    return new JsonData(null);
            }
        }
    }
}
