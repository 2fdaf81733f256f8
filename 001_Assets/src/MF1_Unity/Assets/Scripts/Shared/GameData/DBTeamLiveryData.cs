using System.Collections.Generic;

namespace MicroF1.GameData
{
    /// <summary>
    /// A team's livery as the database keeps it: byte-keyed values that a car's config carries to and from the server.
    /// </summary>
    public class DBTeamLiveryData
    {
        private Dictionary<byte, object> m_values = new Dictionary<byte, object>();

        public void FromDictionary(Dictionary<byte, object> dict)
        {
            m_values = new Dictionary<byte, object>(dict);
        }

        public Dictionary<byte, object> ToDictionary()
        {
            return new Dictionary<byte, object>(m_values);
        }
    }
}
