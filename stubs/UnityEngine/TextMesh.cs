// Stand-in for Unity's TextMesh: keeps its text (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
