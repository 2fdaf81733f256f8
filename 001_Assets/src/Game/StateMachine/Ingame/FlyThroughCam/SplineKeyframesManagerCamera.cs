/*
 * Spline camera that reports its own DistanceAlongSpline as progress through IProgressTracker.
 * CheckReferences must run first: it copies the first CarCameraData found in the scene into a new
 * component on this object and creates a SplineProgressor that tracks this camera. Each LateUpdate
 * blends the two nearest camera payloads into those parameters and re-places the camera at its
 * last look-at point. TeleportCamera places it looking at a new point.
 */
using UnityEngine;

public class SplineKeyframesManagerCamera : MonoBehaviour, IProgressTracker
{

    //<<<<<<<<<<<<<<<<<<<<<<<<<<^^^^^^^^^^^^^^^PUBLIC^^^^^^^^^^^^^^^^^^^^^^^^^^^^^>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>

    public Camera SplineCamera
    {
        get { return m_myCamera; }
    }

    public float DistanceAlongSpline
    {
        get; set;
    }

    //<<<<<<<<<<<<<<<<<<<<<<<<<<^^^^^^^^^^^^^^^PUBLIC^^^^^^^^^^^^^^^^^^^^^^^^^^^^^>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>

    [SerializeField]
    private Camera m_myCamera;

    private Vector3 m_camLookAt = Vector3.zero;

    private Vector3 m_camPosition = Vector3.zero;

    private CarCameraData m_cameraParams;
    private SplineProgressor m_progressor;

    private CameraPayload[] m_nearestPayloads = new CameraPayload[2];

    public void LateUpdate()
    {
        if ( m_progressor != null )
        {
            float amount;
            // Parameters are replaced only when the progressor finds a payload pair. Mathf.Lerp
            // clamps amount, so heights 80 and 100 at 0.25 give 85.
            if ( m_progressor.GetNearestPayloads(out m_nearestPayloads[0], out m_nearestPayloads[1], out amount) )
            {
                m_cameraParams.Height = Mathf.Lerp(m_nearestPayloads[0].GetHeight(), m_nearestPayloads[1].GetHeight(), amount);
                m_cameraParams.Angle = Mathf.Lerp(m_nearestPayloads[0].GetAngle(), m_nearestPayloads[1].GetAngle(), amount);
                m_cameraParams.Distance = Mathf.Lerp(m_nearestPayloads[0].Distance, m_nearestPayloads[1].Distance, amount);
                m_cameraParams.Forward = Mathf.Lerp(m_nearestPayloads[0].Forward, m_nearestPayloads[1].Forward, amount);
                m_cameraParams.HeightSpeedScale = Mathf.Lerp(m_nearestPayloads[0].HeightSpeedScale, m_nearestPayloads[1].HeightSpeedScale, amount);
                m_cameraParams.MaxSpeed = Mathf.Lerp(m_nearestPayloads[0].MaxSpeed, m_nearestPayloads[1].MaxSpeed, amount);

                // Because this runs in LateUpdate, it re-places the camera after any teleport made
                // during Update, using the freshly blended parameters.
                SetCamera(m_camLookAt, 0f);
            }
        }
    }

    public void CheckReferences()
    {
        if (m_cameraParams == null)
        {
            CarCameraData newCameraParams = FindObjectOfType(typeof(CarCameraData)) as CarCameraData;
            // With no CarCameraData in the scene, both references stay null and LateUpdate does
            // nothing.
            if (newCameraParams == null)
                return;

            m_cameraParams = gameObject.AddComponent<CarCameraData>();
            m_cameraParams.Height = newCameraParams.Height;
            m_cameraParams.Angle = newCameraParams.Angle;
            m_cameraParams.Distance = newCameraParams.Distance;
            m_cameraParams.Forward = newCameraParams.Forward;
            m_cameraParams.HeightSpeedScale = newCameraParams.HeightSpeedScale;
            m_cameraParams.MaxSpeed = newCameraParams.MaxSpeed;
        }

        if ( m_progressor == null )
        {
            m_progressor = gameObject.AddComponent<SplineProgressor>();
            DebugUtils.Assert(m_progressor != null, "Could not create Progressor instance.", true);
            m_progressor.ProgressTracker = this;
        }
    }

    public void TeleportCamera(Vector3 lookAt)
    {
        SetCamera(lookAt, 0.0f);
    }

    private void SetCamera(Vector3 lookAt, float speedFactor)
    {
        if (m_cameraParams != null)
        {
            m_camLookAt = lookAt;
            // The camera is raised by Height, then moved Distance back along the yaw given by
            // Angle. With the look-at point at the origin, Height 75, Angle 0 and Distance 30 give
            // (0, 75, -30); Angle 90 gives (-30, 75, 0).
            m_camPosition = new Vector3(m_camLookAt.x, m_camLookAt.y + m_cameraParams.Height, m_camLookAt.z);
            
            Quaternion rotation = Quaternion.Euler(0f, m_cameraParams.Angle, 0f);

            m_camPosition -= rotation * Vector3.forward * m_cameraParams.Distance;
            m_myCamera.transform.position = m_camPosition;

            m_myCamera.transform.LookAt(m_camLookAt);

            m_progressor.InvalidateCachedData();
        }
    }

    public float GetNormalizedProgress()
    {
        return DistanceAlongSpline;
    }

    public bool IsProgressValid
    {
        get { return true; }
    }
}
