/*
 * Tracks how far a car has travelled along the track's waypoint spline. Each LateUpdate asks
 * WaypointController for the spline point nearest the car, starting from the last waypoint index.
 * A ghost that the camera is not following instead takes its position from its replicated
 * normalised track position. The resulting distance feeds DistanceProgress, the clamped 0 to 1
 * NormalizedDistanceProgress and IProgressTracker. ResetCarToNormalizedPosition moves the tracked
 * state to a chosen spot, and GetPosition returns the nearest point or one a given distance ahead.
 */
using UnityEngine;

public class CarLap : MonoBehaviour, IProgressTracker
{
    // On a scale of 0 to 100, we will break our track up into 100 gates...
    const int GATES_PER_TRACK = 100;
    // On a scale of 0 to 1 (normalized track size) - the distance between gates...
    const float GATE_SIZE = (1.0f / (float)GATES_PER_TRACK);
    // We must pass 80% of the lap gates to be considered to have completed the lap...
    const int GATES_REQUIRED_FOR_LAP_COMPLETE = 80;

    /// <summary>
    /// Search hint that FindNearestPoint both reads and updates. Reset sets it back to 1.
    /// </summary>
    private int m_previousWaypointIndex = 1;
    [SerializeField]
    private WaypointController m_waypoints;

    [SerializeField]
    private bool m_useGhostContext;

    public PolyLine CenterLine
    {
        get
        {
            if (Waypoints != null)
                return Waypoints.CenterLine;
            else
                return null;
        }
    }

    public WaypointController Waypoints
    {
        get
        { return m_waypoints; }
        set
        { m_waypoints = value; }
    }

    public Vector3 NearestPoint
    {
        get;
        private set;
    }

    /// <summary>
    /// Fraction along the current segment from m_prev to m_next, drawn as the blue gizmo line.
    /// </summary>
    private float m_bestTValue;

    /// <summary>
    /// Last result of GetPosition, kept for the gizmo.
    /// </summary>
    private Vector3 m_position;
    private Vector3 m_prev;
    private Vector3 m_next;

    private GhostPlaybackContext m_ghostContext;

    private Transform m_car;
    /// <summary>
    /// Cached on first use so OnDrawGizmos works before Start.
    /// </summary>
    private Transform Car
    {
        get
        {
            if (m_car == null)
                m_car = GetComponent<Transform>();
            return m_car;
        }
    }

    private float m_lapDistance;

    public float DistanceProgress
    { get { return m_lapDistance; } }

    public float NormalizedDistanceProgress
    {
        get
        {
            if (m_waypoints != null)
            {
                // For example, a distance of 450 on a 1000-long spline gives 0.45. Values past the
                // end are clamped to 1.
                return Mathf.Clamp01(DistanceProgress / m_waypoints.SplineLength);
            }
            return 0.0f;
        }
    }

    private void AttachWaypoints(WaypointController waypoints)
    {
        Waypoints = waypoints;
    }

    // Use this for initialization
    void Start()
    {
        if (m_useGhostContext)
            m_ghostContext = GetComponent<GhostPlaybackContext>();

        // Runs before any waypoint lookup because it only resets the index hint.
        Reset();

        // Without an assigned controller, the first one found in the scene is used.
        if (m_waypoints == null)
            m_waypoints = (WaypointController)FindObjectOfType(typeof(WaypointController));
        
    }

    void OnDrawGizmos()
    {
        if (Car != null && m_waypoints != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(m_position, Vector3.one * 0.3f);

            Gizmos.color = Color.white;
            Gizmos.DrawLine(m_prev, m_next);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(m_prev, m_prev + (m_next - m_prev) * m_bestTValue);
        }
    }

    void LateUpdate()
    {

        if (m_waypoints == null)
        {
            return;
        }

        //Find the current waypoint
        if (m_waypoints.SplineValid == false)
        {
            // no spline, no lap tracking?
            return;
        }

        // This branch leaves the waypoint index and segment fraction unchanged, so GetPosition
        // with a nonzero adjust still uses their last values.
        if (m_useGhostContext && m_ghostContext != null && m_ghostContext.CameraFollowing == false)
        {
            // For example, a normalised position of 0.25 on a 2000-long spline gives 500.
            m_lapDistance = m_ghostContext.ClientRacerData.NormalisedTrackPosition * m_waypoints.SplineLength;
            NearestPoint = m_waypoints.CenterLine.GetPoint(m_lapDistance);
        }
        else
        {
            // work out where the car is
            Vector3 nearest;
            // The current index is passed as the starting hint, and the updated index, fraction,
            // lap distance and segment ends come back through the out parameters.
            m_waypoints.FindNearestPoint(m_previousWaypointIndex, Car.position, out m_previousWaypointIndex, out nearest, out m_bestTValue, out m_lapDistance, out m_prev, out m_next);

            NearestPoint = nearest;
        }
    }


    /// <summary>
    /// Without a valid spline this returns the car's own position. An adjust of 0 returns the
    /// nearest spline point; any other value returns the point that distance ahead of the current
    /// index and fraction.
    /// </summary>
    public Vector3 GetPosition(float adjust)
    {
        m_position = Car.position;

        if (m_waypoints != null && m_waypoints.SplineValid)
        {
            if (adjust == 0)
            {
                m_position = NearestPoint;
            }
            else
            {
                m_position = m_waypoints.GetPointDInFrontOf(m_previousWaypointIndex, m_bestTValue, adjust);
            }
        }

        return m_position;
    }

    public void Reset()
    {
        m_previousWaypointIndex = 1;
    }

    private float NormDistToAbsDist(float normalizedDistance)
    {
        // The clamp keeps the stored distance within one lap.
        return Mathf.Clamp01(normalizedDistance) * m_waypoints.SplineLength;
    }

    public Vector3 ResetCarToNormalizedPosition(float normalizedDistance)
    {
         if (m_waypoints != null && m_waypoints.SplineValid)
         {
             m_lapDistance = NormDistToAbsDist(normalizedDistance);
             // The waypoint index hint is updated together with the distance so that the next
             // LateUpdate search starts near the new spot.
             return m_waypoints.GetSplinePoint(normalizedDistance * m_waypoints.SplineLength, out m_previousWaypointIndex);
         }
         else
         {
             return Vector3.zero;
         }
    }

    #region IProgressTracker Implementation
    public bool IsProgressValid
    {
        // Needs only a controller, not a valid spline, so progress can read 0 while this is true.
        get { return m_waypoints != null; }
    }

    public float GetNormalizedProgress()
    {
        return this.NormalizedDistanceProgress;
    }

    #endregion
}
