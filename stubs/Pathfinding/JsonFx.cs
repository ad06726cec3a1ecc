// Stand-in for the JsonFx copy bundled with A* Pathfinding (Pathfinding.Serialization.JsonFx): reads
// and writes the public fields and properties of plain data classes, handing the work to Newtonsoft.Json
// (unknown members and nulls are skipped, enums are written by name, `<` is written as \u003C, as JsonFx does).
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pathfinding.Serialization.JsonFx
{
    public static class JsonReader
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
        };

        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(value, Settings);
        }
    }

    public static class JsonWriter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Settings).Replace("<", "\\u003C");
        }
    }
}
