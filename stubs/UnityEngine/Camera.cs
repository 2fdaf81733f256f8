// Stand-in for Unity's Camera: keeps the view settings set on it; nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public float aspect { get; set; } = (float)Screen.width / Screen.height;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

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

        public float nearClipPlane { get; set; } = 0.3f;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // A perspective view along the camera's forward: x and y run 0..1 over the screen (the viewport), z is the
        // distance in front of the camera. Screen points are viewport points in pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float halfHeight = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3((local.x / halfWidth * 0.5f + 0.5f) * Screen.width, (local.y / halfHeight * 0.5f + 0.5f) * Screen.height, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.TransformDirection(local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public RenderTexture targetTexture { get; set; }

        public bool hdr { get; set; }

        // Nothing renders here: the target texture is left as it was.
        public void Render()
        {
        }

        // Nothing renders here, so the cubemap is left as it was and the render reports failure.
        public bool RenderToCubemap(Cubemap cubemap, int faceMask)
        {
            return false;
        }
    }
}
