// Stand-in for the JsonFx JsonWriter of Pathfinding.Serialization.JsonFx (written from its callers in
// src): writes the public fields of an object as JSON, through Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, PublicFieldsResolver.Settings);
        }
    }
}
