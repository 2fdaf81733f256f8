// Stand-in for Unity's Renderer: keeps the material that is set on it (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material { get; set; }
    }
}
