// Stand-in for Unity's Plane: only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    // The points p with Dot(normal, p) + distance == 0; the normal is unit length.
    [Serializable]
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        // The plane through three points; seen from the side the normal points to, a, b, c run clockwise.
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            m_Normal = Vector3.Cross(b - a, c - a).normalized;
            m_Distance = -Vector3.Dot(m_Normal, a);
        }

        // True when the ray meets the plane in front of its origin. enter is the distance along the ray
        // to the plane: negative when the plane is behind, 0 when the ray runs parallel to it.
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }
}
