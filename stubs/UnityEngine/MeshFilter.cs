// Stand-in for Unity's MeshFilter: holds the mesh that the MeshRenderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        // The filter's own mesh: made on first use.
        public Mesh mesh
        {
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }
}
