/*
 * Scene point that pulls nearby positions toward itself. GetForceAtPoint returns zero outside a
 * sphere of m_radius around the transform. Inside that sphere it returns the vector to the
 * transform, scaled by m_attractionForce and by the falloff curve sampled at the normalised
 * distance. The nested Data class holds a separate serialisable set of values with its own
 * position and name, which these methods do not read. Gizmos draw the range in the editor.
 */
using UnityEngine;

public class CameraTractionPoint : MonoBehaviour
{
    [SerializeField]
    public float m_attractionForce;
    [SerializeField]
    public float m_radius;
   
    [SerializeField]
    public AnimationCurve m_attractionForceFallof;

    [SerializeField]
    public bool m_inveseDistance = false;

    [SerializeField]
    public CameraTractionPoint.Data m_data;

    private float Radius
    {
        get { return m_radius; }
        set { m_radius = value; }
    }

    public bool InRange(Vector3 point)
    {
        Vector3 dummy;
        return InRange(point, out dummy);
    }

    public bool InRange(Vector3 point, out Vector3 direction)
    {
        direction = transform.position - point;
        // Compares squared lengths to avoid a square root. A point exactly on the radius is out of
        // range, and with a radius of 0 no point is ever in range.
        return direction.sqrMagnitude < m_radius * m_radius;
    }

    public Vector3 GetForceAtPoint(Vector3 point)
    {
        Vector3 force = Vector3.zero;
        Vector3 direction;
        if (InRange(point, out direction))
        {
            // t runs from 0 at the centre toward 1 at the edge; for example, radius 10 and
            // distance 5 give t = 0.5. Direction is not normalised, so the force grows with
            // distance before the curve scales it.
            var t = direction.magnitude / m_radius;
            force = direction * m_attractionForce * m_attractionForceFallof.Evaluate(t);
        }

        return force;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, m_radius);
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.2F);
    }
    [System.Serializable]
    public class Data
    {
        [SerializeField]
        public float m_attractionForce = 1f;

        [SerializeField]
        public float m_radius = 10f;

        [SerializeField]
        public AnimationCurve m_attractionForceFallof = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

        [SerializeField]
        public Vector3 m_position = Vector3.zero;

        [SerializeField]
        public string m_name = "New Gravity Well";

        [SerializeField]
        public bool m_inveseDistance = false;
    }
}
