// Stand-in for JsonFx's own namespace JsonFx.Json (written from its callers in src): src only imports
// the namespace (AreaSelectControl.cs), so it holds the same reader/writer pair, handing on to the
// Pathfinding.Serialization.JsonFx ones.
namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<T>(value);
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(value);
        }
    }
}
