// Stand-in for Unity's Physics: colliders are not simulated against each other; a ray hits the box colliders on the
// layers of its mask (the nearest one).
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static int solverIterationCount { get; set; } = 6;

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float nearest = distance;
            bool found = false;
            foreach (BoxCollider box in Host.AllGameObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled))
            {
                // slabs in the box's own space; the hit point is taken back to the world to measure its distance
                Vector3 local = box.transform.InverseTransformPoint(ray.origin) - box.center;
                Vector3 step = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - local;
                float[] o = { local.x, local.y, local.z }, d = { step.x, step.y, step.z }, size = { box.size.x, box.size.y, box.size.z };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float half = size[i] * 0.5f;
                    if (Mathf.Approximately(d[i], 0f))
                    {
                        if (Mathf.Abs(o[i]) > half) { exit = -1f; }
                        continue;
                    }
                    float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
                    enter = Mathf.Max(enter, Mathf.Min(a, b));
                    exit = Mathf.Min(exit, Mathf.Max(a, b));
                }
                if (exit >= Mathf.Max(enter, 0f))
                {
                    Vector3 point = box.transform.TransformPoint(box.center + local + step * Mathf.Max(enter, 0f));
                    float along = Vector3.Distance(ray.origin, point);
                    if (along <= nearest)
                    {
                        nearest = along;
                        found = true;
                        hitInfo = new RaycastHit { point = point };
                    }
                }
            }
            return found;
        }
    }
}
