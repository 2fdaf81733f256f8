/*
 * Keyframe payload holding camera framing values: height, yaw angle, distance, forward offset,
 * height speed scale and max speed. Height and angle can be absolute or relative.
 * CalculateBaseValues takes the keyframe's normalized spline position and records the spline's
 * heading and height there. GetHeight and GetAngle add those base values when the matching
 * relative flag is set.
 */
using UnityEngine;

public class CameraPayload : KeyframePayloadBase
{
    [SerializeField]
    private bool m_angleRelative = false;
    [SerializeField]
    private bool m_heightRelative = false;

    /// <summary>
    /// Not serialized; these stay zero until CalculateBaseValues runs.
    /// </summary>
    private float m_baseAngle;
    private float m_baseHeight;

    [SerializeField]
	private float m_height = 75f;
    [SerializeField]
	private float m_angle = 45f;
    [SerializeField]
	private float m_distance = 30f;
    [SerializeField]
	private float m_forward = 20f;
    [SerializeField]
	private float m_heightSpeedScale = 0.6f;
    [SerializeField]
	private float m_maxSpeed = 100f;

	public float Height 
    {
		get { return m_height; }
		set { m_height = value; }
	}

	public float Angle 
    {
		get { return m_angle; }
		set { m_angle = value; }
	}

	public float Distance 
    {
		get { return m_distance; }
		set { m_distance = value; }
	}

	public float Forward 
    {
		get { return m_forward; }
		set { m_forward = value; }
	}

	public float HeightSpeedScale 
    {
		get { return m_heightSpeedScale; }
		set { m_heightSpeedScale = value; }
	}

	public float MaxSpeed
	{
		get { return m_maxSpeed; }
		set { m_maxSpeed = value; }
	}

    public bool AngleRelative
    {
        get { return m_angleRelative; }
        set { m_angleRelative = value; }
    }

    public bool HeightRelative
    {
        get { return m_heightRelative; }
        set { m_heightRelative = value; }
    }

    public float BaseAngle
    {
        get { return m_baseAngle; }
    }

    public float BaseHeight
    {
        get { return m_baseHeight; }
    }

    public void CalculateBaseValues(float keyframePos, PolyLine cameraSpline)
    {
        Vector3 forward = cameraSpline.GetForwardByNormalizedDistance(keyframePos);

        // Vector3.Angle only gives 0 to 180 degrees from world +Z. Headings that point toward -X
        // are mirrored into 180 to 360, so a spline running along -X gives 90 and then 270.
        m_baseAngle = Vector3.Angle(Vector3.forward, forward);

        if (Vector3.Dot(forward, Vector3.right) < 0.0f)
        {
            m_baseAngle = 360 - m_baseAngle;
        }

        Vector3 pos = cameraSpline.GetPointByNormalizedDistance(keyframePos);

        m_baseHeight = pos.y;
    }

    public float GetHeight()
    {
        // Example: a base height of 12 with Height 75 gives 87 when relative and 75 otherwise.
        return m_heightRelative ? m_baseHeight + m_height : m_height;
    }

    public float GetAngle()
    {
        return m_angleRelative ? m_baseAngle + m_angle : m_angle;
    }
}
