// Stand-in for Unity's MeshFilter: holds the mesh that the MeshRenderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
