// Stand-in for UnityJson's UJDocument: reads one JSON entity with Newtonsoft.Json's parser; null when the text is no JSON.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityJson
{
    public static class UJDocument
    {
        public static UJEntity Create(UJReader reader)
        {
            try
            {
                return UJEntity.From(JToken.ReadFrom(new JsonTextReader(reader.Text) { DateParseHandling = DateParseHandling.None }));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
