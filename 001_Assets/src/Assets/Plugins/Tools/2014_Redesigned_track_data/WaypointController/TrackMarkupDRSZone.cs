/*
 * Holds the detection point that the serializer copies into each DRS entry for the zone containing
 * this object.
 */
using UnityEngine;

public class TrackMarkupDRSZone : MonoBehaviour {
    [SerializeField]
    private float m_drsDetectionPoint = 0.5f;

    public float DRSDetectionPoint {
        get {
            return m_drsDetectionPoint;
        }
        set {
            m_drsDetectionPoint = value;
        }
    }
}
