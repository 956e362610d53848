// Stand-in for MiniJSON (written from its callers in src; Hall.cs imports the namespace): JSON to and
// from Dictionary<string, object> / List<object>, integers as long and other numbers as double,
// through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        // Returns null if the text is not valid JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                JsonTextReader reader = new JsonTextReader(new StringReader(json));
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            // For an object of any other class, Newtonsoft writes its public members as a JSON
            // object, while MiniJSON writes that object's ToString() text as a string.
            return JsonConvert.SerializeObject(obj, Formatting.None);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties())
                    {
                        dict[p.Name] = ToPlain(p.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    // An integer beyond the range of long becomes a double here, while MiniJSON
                    // reads it with Int64.TryParse and gives 0.
                    return v is long ? v : (object)(double)(System.Numerics.BigInteger)v;
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return (string)token;
            }
        }
    }
}
