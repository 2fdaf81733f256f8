// Stand-in for Unity's MeshRenderer: a Renderer of its MeshFilter's mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
