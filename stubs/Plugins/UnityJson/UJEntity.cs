// Stand-in for UnityJson's UJEntity: a JSON value; ToString gives a plain value's text, ToJsonString its JSON.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityJson
{
    public class UJEntity
    {
        private readonly JToken m_token;

        internal UJEntity(JToken token)
        {
            m_token = token;
        }

        internal static UJEntity From(JToken token)
        {
            return token is JObject ? new UJObject((JObject)token) : new UJEntity(token);
        }

        public UJContentType ContentType
        {
            get { return m_token is JObject ? UJContentType.UJObject : m_token is JArray ? UJContentType.UJArray : UJContentType.UJValue; }
        }

        public string ToJsonString()
        {
            return m_token.ToString(Formatting.None);
        }

        public override string ToString()
        {
            JValue value = m_token as JValue;
            return value != null ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : ToJsonString();
        }
    }
}
