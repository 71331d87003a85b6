// Stands in for JsonFx 1.4, Pathfinding fork (JsonWriter, JsonReader), through System.Text.Json: public fields and
// properties, enums by name; get-only properties are written and skipped on reading; malformed text throws.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
    static class JsonFxOptions
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), JsonFxOptions.Options);
        }
    }

    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, JsonFxOptions.Options);
        }
    }
}
