// Stand-in for Unity's Renderer: keeps its material and switches; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        public Material sharedMaterial { get; set; }

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;
    }
}
