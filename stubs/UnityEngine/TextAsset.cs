// Stand-in for Unity's TextAsset: a text or bytes file under Resources/.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_bytes = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }
}
