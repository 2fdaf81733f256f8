// Stand-in for Unity's Material: keeps the colour and shader values set on it; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Shader shader { get; set; }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string propertyName, float value)
        {
            m_floats[propertyName] = value;
        }

        // Nothing renders here, so no pass can be made ready for drawing.
        public bool SetPass(int pass)
        {
            return false;
        }
    }
}
