// Stand-in for Unity's Material: keeps the shader and colour that are set on it.
namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader { get; set; }

        public Color color { get; set; }
    }
}
