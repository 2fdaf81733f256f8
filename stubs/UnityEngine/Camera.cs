// Stand-in for Unity's Camera: keeps the view settings set on it; nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public int cullingMask { get; set; } = -1;

        // Unity 4's name for fieldOfView.
        public float fov
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        // The camera that is rendering now: none, as nothing renders here.
        public static Camera current
        {
            get { return null; }
        }

        // Nothing renders here, so the cubemap is left as it was and the render reports failure.
        public bool RenderToCubemap(Cubemap cubemap, int faceMask)
        {
            return false;
        }
    }
}
