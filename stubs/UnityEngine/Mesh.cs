// Stand-in for Unity's Mesh: keeps the geometry set on it.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];

        // The bounds serve only culling and rendering, which do not happen here.
        public void RecalculateBounds()
        {
        }
    }
}
