using UnityEngine;

/// <summary>
/// Maths the engine's Mathf lacks: unclamped lerp (extrapolates past 1), easing, quaternion squad interpolation and
/// 2D (XZ plane) line intersection.
/// </summary>
public static class MathUtils
{
    public enum IntersectionType
    {
        INTERSECTING,
        PARALLEL,
        COINCIDENT,
    }

    public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return from + (to - from) * t;
    }

    /// <summary>Smooth ease-in/ease-out from start to end as t runs 0..1.</summary>
    public static float Ease(float t, float start, float end)
    {
        return start + (end - start) * t * t * (3f - 2f * t);
    }

    public static float GetMagnitude2D(Vector3 vector)
    {
        return (float)System.Math.Sqrt(vector.x * vector.x + vector.z * vector.z);
    }

    /// <summary>
    /// Intersects the lines p1 + d1 * toi1 and p2 + d2 * toi2 in the XZ plane; poi is the intersection point.
    /// </summary>
    public static IntersectionType lineLineIntersect2D(out Vector3 poi, out float toi1, out float toi2, ref Vector3 p1, ref Vector3 d1, ref Vector3 p2, ref Vector3 d2)
    {
        Vector3 offset = p2 - p1;
        float cross = d1.x * d2.z - d1.z * d2.x;
        if (Mathf.Abs(cross) < 1e-6f)
        {
            poi = Vector3.zero;
            toi1 = toi2 = 0f;
            return Mathf.Abs(offset.x * d1.z - offset.z * d1.x) < 1e-6f ? IntersectionType.COINCIDENT : IntersectionType.PARALLEL;
        }
        toi1 = (offset.x * d2.z - offset.z * d2.x) / cross;
        toi2 = (offset.x * d1.z - offset.z * d1.x) / cross;
        poi = p1 + d1 * toi1;
        return IntersectionType.INTERSECTING;
    }

    /// <summary>The squad control point at q1 for the key sequence q0, q1, q2.</summary>
    public static Quaternion GetSquadIntermediate(Quaternion q0, Quaternion q1, Quaternion q2)
    {
        Quaternion inverse = Quaternion.Inverse(q1);
        Quaternion a = Log(inverse * q0);
        Quaternion b = Log(inverse * q2);
        return q1 * Exp(new Quaternion(-(a.x + b.x) * 0.25f, -(a.y + b.y) * 0.25f, -(a.z + b.z) * 0.25f, 0f));
    }

    /// <summary>Spherical quadrangle interpolation from q1 to q2 with control points a and b.</summary>
    public static Quaternion GetQuatSquad(float t, Quaternion q1, Quaternion q2, Quaternion a, Quaternion b)
    {
        return Quaternion.Slerp(Quaternion.Slerp(q1, q2, t), Quaternion.Slerp(a, b, t), 2f * t * (1f - t));
    }

    private static Quaternion Log(Quaternion q)
    {
        float sin = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
        float angle = Mathf.Atan2(sin, q.w);
        float scale = sin > 1e-6f ? angle / sin : 1f;
        return new Quaternion(q.x * scale, q.y * scale, q.z * scale, 0f);
    }

    private static Quaternion Exp(Quaternion q)
    {
        float angle = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
        float scale = angle > 1e-6f ? (float)System.Math.Sin(angle) / angle : 1f;
        return new Quaternion(q.x * scale, q.y * scale, q.z * scale, Mathf.Cos(angle));
    }
}
