// Stand-in for Unity's Renderer: keeps its material and switches; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material;

        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public Vector4 lightmapTilingOffset { get; set; }

        public Matrix4x4 localToWorldMatrix
        {
            get { return transform.localToWorldMatrix; }
        }
    }
}
