/*
 * Component holding the camera framing parameters that SplineKeyframesManagerCamera reads when it
 * places its camera: height above the look-at point, yaw angle and distance back, plus forward
 * offset, height speed scale and max speed. The defaults match CameraPayload's, and that camera
 * copies a scene instance into its own component, which it overwrites from payloads.
 */
using UnityEngine;

public class CarCameraData : MonoBehaviour
{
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
}
