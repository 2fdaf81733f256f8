// Stand-in for Unity's Camera: nothing is rendered; it keeps the culling mask that is set on it.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
    }
}
