// Stand-in for UnityJson's UJObject: a JSON object's properties by name.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityJson
{
    public class UJObject : UJEntity
    {
        public readonly Dictionary<string, UJEntity> Properties;

        internal UJObject(JObject obj) : base(obj)
        {
            Properties = obj.Properties().ToDictionary(p => p.Name, p => From(p.Value));
        }
    }
}
