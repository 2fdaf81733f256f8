using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Closed polyline: each point stores its cumulative distance from the first point. Lookups wrap
/// around, treating the last point as joined to the first.
/// </summary>
public class PolyLine : MonoBehaviour
{
    public int NodesCount
    {
        get { return m_line.Count; }
    }

    [SerializeField]
    private float m_length;
    public float Length
    {
        get
        {
            return m_length;
        }
        set
        {
            m_length = value;
        }
    }

    /// <summary>
    /// The sum includes the closing segment. It needs at least one point, since m_line[0] is read.
    /// Stored point distances are not changed.
    /// </summary>
    public void CalculateLength()
    {
        float sum = 0.0f;
        for (int i = 1; i < m_line.Count; i++)
        {
            Vector3 prev = m_line[i - 1].m_position;
            Vector3 curr = m_line[i].m_position;
            sum += (curr - prev).magnitude;
        }

        // Length from last to first point
        sum += (m_line[0].m_position - m_line[m_line.Count - 1].m_position).magnitude;

        m_length = sum;
    }

    [SerializeField]
    private bool m_drawGizmos;

    [SerializeField]
    private Color m_lineColor = Color.red;

    /// <summary>
    /// m_distance must be in ascending order along the list for BinarySearch to work.
    /// </summary>
    public struct LinePoint
    {
        [SerializeField]
        public Vector3 m_position;

        [SerializeField]
        public float m_distance;
    }

    private List<LinePoint> m_line = new List<LinePoint>();

    // A helper class to compare polyline points for the purpose of using BinarySearch() 
    class LinePointsComparer : IComparer<LinePoint>
    {
        public int Compare(LinePoint x, LinePoint y)
        {
            return x.m_distance < y.m_distance ? -1 : x.m_distance > y.m_distance ? 1 : 0;
        }
    }


    public System.Collections.ObjectModel.ReadOnlyCollection<LinePoint> Points
    {
        get
        {
            return m_line.AsReadOnly();
        }
    }

    private IComparer<LinePoint> m_pointComparer = new LinePointsComparer();

    public Vector3 GetPointByNormalizedDistance(float normalizedDistance)
    {
        // Clamped to [0,1]. A value of 1 maps to m_length, which GetPoint wraps back to the start.
        return GetPoint(Mathf.Clamp01(normalizedDistance) * m_length);

    }
    public Vector3 GetPoint(float distance)
    {
        // find a point on the polyline line given a distance you want to walk down line in absolute units

        // Find a segment the distance lies in and then interpolate between segment boundaries
        Vector3 result = Vector3.zero;

        if (m_line.Count > 1)
        {
            // Wraps the distance into the loop. C# % keeps the sign of the dividend, so with
            // length 100, -30 % 100 is -30 and the result is 70. m_length must be non-zero.
            if (distance < 0.0f)
            {
                distance = m_length + distance % m_length;
            }
            else
            {
                distance = distance % m_length;
            }

            // Gives the index of an exact distance match. Otherwise it gives the bitwise
            // complement of the first point with a greater distance.
            int index = m_line.BinarySearch(new LinePoint() { m_distance = distance }, m_pointComparer);

            // The distance value may not match exactly one of the width points, it would rather lay between 2 of them
            // this is when index is negative.
            if (index < 0)
            {
                // Find the point right after the target distance
                int complementIndex = ~index;  // equivalent to -(index + 1)

                int previousIndex = complementIndex - 1;
                // When the distance lies before the first point, the last point is the segment
                // start.
                if (previousIndex < 0)
                {
                    previousIndex = m_line.Count - 1;
                }

                float d1 = m_line[previousIndex].m_distance;

                if (complementIndex >= m_line.Count)
                {
                    complementIndex = 0;
                }

                float d2 = m_line[complementIndex].m_distance;

                // Segment that closes the loop. With length 100, last point at 90 and distance 95:
                // d1 = 90, d2 = 0 + 100, t = 0.5.
                if (complementIndex == 0)
                {
                    d2 += m_length; ;
                }

                result = Vector3.Lerp(m_line[previousIndex].m_position, m_line[complementIndex].m_position, (distance - d1) / (d2 - d1));
            }
            else
            {
                result = m_line[index].m_position;
            }

        }

        return result;
    }

    public Vector3 GetForwardByNormalizedDistance(float normalizedDistance)
    {
        // Unlike GetPointByNormalizedDistance, this does not clamp; values out of range wrap
        // through the modulo.
        return GetForward(normalizedDistance * m_length);
    }

    public Vector3 GetForward(float distance)
    {
        // find a point on the polyline line given a distance you want to walk down line in absolute units

        // Find a segment the distance lies in and then interpolate between segment boundaries
        Vector3 result = Vector3.zero;

        if (m_line.Count > 1)
        {
            if (distance < 0.0f)
            {
                distance = m_length + distance % m_length;
            }
            else
            {
                distance = distance % m_length;
            }

            Vector3 p1 = Vector3.zero;
            Vector3 p2 = Vector3.forward;

            int index = m_line.BinarySearch(new LinePoint() { m_distance = distance }, m_pointComparer);

            // The distance value may not match exactly one of the width points, it would rather lay between 2 of them
            // this is when index is negative.
            if (index < 0)
            {
                // Find the point right after the target distance
                int complementIndex = ~index;  // equivalent to -(index + 1)

                int previousIndex = complementIndex - 1;
                if (previousIndex < 0)
                {
                    previousIndex = m_line.Count - 1;
                }

                p1 = m_line[previousIndex].m_position;
                float d1 = m_line[previousIndex].m_distance;

                if (complementIndex >= m_line.Count)
                {
                    complementIndex = 0;
                }

                p2 = m_line[complementIndex].m_position;

                float d2 = m_line[complementIndex].m_distance;
                if (complementIndex == 0)
                {
                    d2 += m_length; ;
                }

                // Smooths the direction across corners. At mid-segment it equals the segment
                // direction. At lerp 0 it runs from the midpoint of the previous segment to the
                // midpoint of this one, blending both directions.
                float lerp = (distance - d1) / (d2 - d1);
                if (lerp < 0.5f)
                {
                    int index3 = previousIndex - 1;
                    if (index3 < 0)
                    {
                        index3 = m_line.Count - 1;
                    }

                    Vector3 p3 = m_line[index3].m_position;
                    lerp += 0.5f;

                    Vector3 vf = Vector3.Lerp(p3, p1, lerp);
                    Vector3 tf = Vector3.Lerp(p1, p2, lerp);

                    p1 = vf;
                    p2 = tf;
                }
                else // 0.5f <= fLerp
                {
                    int index3 = (complementIndex + 1) % m_line.Count;
                    Vector3 p3 = m_line[index3].m_position;
                    lerp -= 0.5f;

                    Vector3 vf = Vector3.Lerp(p1, p2, lerp);
                    Vector3 tf = Vector3.Lerp(p2, p3, lerp);

                    p1 = vf;
                    p2 = tf;
                }
            }
            else
            {
                // On an exact hit, the direction is taken from the previous point to the next
                // point.
                int nextIndex = (index + 1) % m_line.Count;
                index = index - 1 >= 0 ? index - 1 : m_line.Count - 1;
                p1 = m_line[index].m_position;
                p2 = m_line[nextIndex].m_position;
            }

            result = (p2 - p1).normalized;
        }

        return result;
    }
    
    /// <summary>
    /// Appends to the existing points, so call Clear first to rebuild. Length comes from the data
    /// and is not recomputed.
    /// </summary>
    public void BuildLine(TrackProgressData progress)
    {
        foreach(TrackProgressData.Point progressPoint in progress.m_line)
        {
            LinePoint point = new LinePoint()
            {
                m_position = progressPoint.m_position,
                m_distance = progressPoint.m_distance,
            };
            Add(point);
        }

        Length = progress.m_totalDistance;
    }

    public void Add(Vector3 newPoint)
    {
        LinePoint point = new LinePoint()
        {
            m_position = newPoint
        };

        // Update the dstance of a new point
        if (m_line.Count > 0)
        {
            LinePoint lastSegmentPoint = m_line[m_line.Count - 1];
            // Cumulative distance: points (0,0,0) and (3,0,4) get distances 0 and 5. The first
            // point gets 0. m_length is not updated here.
            point.m_distance = lastSegmentPoint.m_distance + (newPoint - m_line[m_line.Count - 1].m_position).magnitude;
        }

        Add(point);
    }

    public void Add(LinePoint newPoint)
    {
        // The distance is kept as given, so the caller must keep distances ascending.
        m_line.Add(newPoint);
    }

    public void Clear()
    {
        m_line.Clear();
        m_length = 0.0f;
    }

    void OnDrawGizmos()
    {
        if (m_drawGizmos)
        {
            if (m_line.Count > 1)
            {
                Gizmos.color = m_lineColor;
                for (int i = 1; i < m_line.Count; ++i)
                {
                    Gizmos.DrawLine(m_line[i - 1].m_position, m_line[i].m_position);
                }

                // Close the polyline
                Gizmos.DrawLine(m_line[0].m_position, m_line[m_line.Count-1].m_position);
            }
        }
    }
}
