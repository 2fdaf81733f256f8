// Stand-in for Unity's Bounds: only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    // An axis-aligned box, kept as its center and half size.
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        // Grows the box just enough to hold the point.
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = m_Center - m_Extents;
            Vector3 hi = m_Center + m_Extents;
            lo = new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z));
            hi = new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z));
            m_Extents = (hi - lo) * 0.5f;
            m_Center = lo + m_Extents;
        }
    }
}
