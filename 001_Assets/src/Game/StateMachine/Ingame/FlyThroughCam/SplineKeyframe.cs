/*
 * Keyframe placed along the camera spline at a normalized Distance, carrying the payload
 * components found on it and its children. Its manager sets Manager, calls RefreshPayloads and
 * keeps keyframes sorted with CompareByDistance. Destroying a keyframe unregisters it from that
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SplineKeyframe : MonoBehaviour
{
    private static readonly Color c_gizmosColour = Color.yellow;

    //<<<<<<<<<<<<<<<<<<<<<<<<<<^^^^^^^^^^^^^^^PUBLIC^^^^^^^^^^^^^^^^^^^^^^^^^^^^^>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
    public static int CompareByDistance(SplineKeyframe kf1, SplineKeyframe kf2)
    {
        // A null argument raises an assert and compares as equal, so sorting continues.
        if (kf1 == null || kf2 == null)
        {
            DebugUtils.Assert("Argument is null.");
            return 0;
        }

        if (kf1.Distance > kf2.Distance)
        {
            return 1;
        }
        else if (kf1.Distance < kf2.Distance)
        {
            return -1;
        }

        return 0;
    }
    //<<<<<<<<<<<<<<<<<<<<<<<<<<^^^^^^^^^^^^^^^PUBLIC^^^^^^^^^^^^^^^^^^^^^^^^^^^^^>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
    [SerializeField]
    private float m_distance;
    [SerializeField]
    private Vector3 m_absolutePosition;

    /// <summary>
    /// Not serialized; only RefreshPayloads fills it.
    /// </summary>
    private List<KeyframePayloadBase> m_payloads = new List<KeyframePayloadBase>();

    public List<KeyframePayloadBase> Payloads
    {
        get { return m_payloads; }
    }

    public float Distance
    {
        get { return m_distance; }
        set
        {
            m_distance = value;
        }
    }

    // Set when this keyframe is added to a keyframes manager
    public SplineKeyframesManager Manager
    {
        get;
        set;
    }

    public void OnDestroy()
    {
        if ( Manager != null )
        {
            Manager.RemoveKeyframe(this);
        }
    }

    public void RefreshPayloads()
    {
        m_payloads.Clear();

        // GetComponentsInChildren covers this object and its active children only.
        KeyframePayloadBase[] payloads = gameObject.GetComponentsInChildren<KeyframePayloadBase>();

        foreach (KeyframePayloadBase payload in payloads)
        {
            m_payloads.Add(payload);

            CameraPayload cameraPayload = payload as CameraPayload;
            if (cameraPayload != null)
            {
                // Manager and its CameraSpline must be set first. Distance is used here as the
                // normalized spline position.
                cameraPayload.CalculateBaseValues(Distance, Manager.CameraSpline);
            }
        }
    }
}
