// Stand-in for the JsonFx library (namespace JsonFx.Json), which is not served: its reader and writer
// hand on to Newtonsoft.Json, which reads and writes the records' public fields the same way.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, settings); }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
