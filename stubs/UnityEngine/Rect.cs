// Stand-in for Unity's Rect: only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    // A rectangle from (x, y) spanning width and height.
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public float x
        {
            get { return m_XMin; }
            set { m_XMin = value; }
        }

        public float y
        {
            get { return m_YMin; }
            set { m_YMin = value; }
        }

        public float width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        // Inside when x <= point.x < x + width and y <= point.y < y + height (for a positive size).
        public bool Contains(Vector2 point)
        {
            float xMin = Math.Min(m_XMin, m_XMin + m_Width);
            float xMax = Math.Max(m_XMin, m_XMin + m_Width);
            float yMin = Math.Min(m_YMin, m_YMin + m_Height);
            float yMax = Math.Max(m_YMin, m_YMin + m_Height);
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }
}
