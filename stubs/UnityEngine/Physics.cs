// Stand-in for Unity's Physics: colliders are not simulated against each other; a ray hits the box colliders on the
// layers of its mask (the nearest one). Each fixed step, a box that comes to overlap a box marked isTrigger (or stops
// overlapping it), one of the two on a rigidbody, sends OnTriggerEnter (OnTriggerExit) to both objects.
using System.Collections.Generic;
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

        private static List<BoxCollider[]> s_touching = new List<BoxCollider[]>();

        // after the rigidbodies' step: the boxes' world bounds (axis-aligned), pair by pair
        internal static void UpdateTriggers()
        {
            Dictionary<BoxCollider, Bounds> boxes = Host.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>())
                .Where(b => b.enabled).ToDictionary(b => b, WorldBounds);
            List<BoxCollider[]> touching = new List<BoxCollider[]>();
            foreach (BoxCollider trigger in boxes.Keys.Where(b => b.isTrigger))
            {
                foreach (BoxCollider other in boxes.Keys)
                {
                    Rigidbody a = trigger.attachedRigidbody, b = other.attachedRigidbody;
                    if ((a != null || b != null) && !ReferenceEquals(a, b) && !touching.Any(p => p[0] == other && p[1] == trigger) && Overlap(boxes[trigger], boxes[other]))
                    {
                        touching.Add(new[] { trigger, other });
                    }
                }
            }
            List<BoxCollider[]> before = s_touching;
            s_touching = touching;
            foreach (BoxCollider[] pair in before.Where(p => !touching.Any(q => q[0] == p[0] && q[1] == p[1])))
            {
                SendTrigger("OnTriggerExit", pair[0], pair[1]);
                SendTrigger("OnTriggerExit", pair[1], pair[0]);
            }
            foreach (BoxCollider[] pair in touching.Where(p => !before.Any(q => q[0] == p[0] && q[1] == p[1])))
            {
                SendTrigger("OnTriggerEnter", pair[0], pair[1]);
                SendTrigger("OnTriggerEnter", pair[1], pair[0]);
            }
        }

        // to the collider's object and to its rigidbody's, if that is another
        private static void SendTrigger(string message, Collider to, Collider other)
        {
            if (to && to.gameObject.activeInHierarchy)
            {
                Rigidbody body = to.attachedRigidbody;
                Host.Send(to.gameObject, message, other);
                if (body != null && body.gameObject != to.gameObject)
                {
                    Host.Send(body.gameObject, message, other);
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        private static Bounds WorldBounds(BoxCollider box)
        {
            Bounds bounds = new Bounds(box.transform.TransformPoint(box.center), Vector3.zero);
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
                bounds.Encapsulate(box.transform.TransformPoint(box.center + Vector3.Scale(local, box.size)));
            }
            return bounds;
        }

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
