// Stand-in for the MiniJSON copy inside the Playblazer SDK: JSON text to and from dictionaries and lists (numbers as long or double).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Playblazer.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try { return Plain(JToken.Parse(json)); } catch (JsonException) { return null; }
        }

        static object Plain(JToken t)
        {
            if (t is JObject o) return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
            if (t is JArray a) return a.Select(Plain).ToList();
            return ((JValue)t).Value;
        }

        public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }
    }
}
