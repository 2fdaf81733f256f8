// Stand-in for Unity's TrailRenderer: keeps the trail's lifetime in seconds; nothing is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
