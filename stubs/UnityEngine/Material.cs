// Stand-in for Unity's Material: keeps the colour and shader values set on it; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public int renderQueue { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public Color GetColor(string propertyName)
        {
            Color value;
            return m_colors.TryGetValue(propertyName, out value) ? value : (propertyName == "_Color" ? color : new Color(0f, 0f, 0f, 0f));
        }

        public void SetColor(string propertyName, Color value)
        {
            m_colors[propertyName] = value;
        }

        public void CopyPropertiesFromMaterial(Material other)
        {
            color = other.color;
            foreach (KeyValuePair<string, float> f in other.m_floats)
            {
                m_floats[f.Key] = f.Value;
            }
            foreach (KeyValuePair<string, Color> c in other.m_colors)
            {
                m_colors[c.Key] = c.Value;
            }
        }

        public Shader shader { get; set; }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string propertyName, float value)
        {
            m_floats[propertyName] = value;
        }

        public void SetVector(string propertyName, Vector4 value)
        {
            m_vectors[propertyName] = value;
        }

        // Nothing renders here, so no pass can be made ready for drawing.
        public bool SetPass(int pass)
        {
            return false;
        }
    }
}
