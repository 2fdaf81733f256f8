// Stand-in for Unity's Graphics: nothing is drawn.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
        }
    }
}
