// Stand-in for the JsonFx JsonReader of Pathfinding.Serialization.JsonFx (written from its callers in
// src): reads JSON into the public fields of T by name, through Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(value, PublicFieldsResolver.Settings);
        }
    }
}
