/*
 * Rotates the object in world space by a damped offset driven by the device gyroscope while the
 * user profile has gyro turned on. Each frame the rotation rate gets a dead zone and scaling, is
 * slowed near the per-axis limits, and is added to a clamped target. The object then moves a fixed
 * fraction of the remaining gap toward that target. m_current holds the total rotation applied so
 * far, so switching gyro off can turn the object straight back.
 */
using UnityEngine;

public class GyroRotate : MonoBehaviour
{
    /// <summary>
    /// Per-axis bound on the target offset; an axis left at zero gets no soft edge and its target
    /// is clamped to zero.
    /// </summary>
    [SerializeField] Vector3 m_limits = Vector3.zero;
    [SerializeField] Vector3 m_multiplier = Vector3.one;
    [SerializeField] Vector3 m_tiltThreshold = new Vector3(0.2f, 0.2f, 0.2f);
    [SerializeField] float m_elasticity = 8.0f;

    Vector3 m_target = Vector3.zero;
    Vector3 m_current = Vector3.zero;
    Vector3 m_finalRot = Vector3.zero;

    bool m_gyroOn = false;

    void Start()
    {
        Input.gyro.enabled = true;
        Input.compass.enabled = true;
        DebugUtils.LogDebug(string.Format("Magnetic heading: {0}", Input.compass.magneticHeading));
    }

    void Update()
    {
        // Acts only when the profile setting changes, so the undo below runs once per switch-off.
        if (m_gyroOn != UserProfile.IsGyroOn)
        {
            m_gyroOn = UserProfile.IsGyroOn;

            if (!m_gyroOn)
            {
                transform.Rotate(-m_current.x, -m_current.y, -m_current.z, Space.World);
                m_current = Vector3.zero;
            }
        }

        if (m_gyroOn)
        {
            Vector3 rate = Input.gyro.rotationRate;

            // Calc target from input
            rate.x = Mathf.Abs(rate.x) > m_tiltThreshold.x ? rate.x * m_multiplier.x : 0.0f;
            rate.y = Mathf.Abs(rate.y) > m_tiltThreshold.y ? rate.y * m_multiplier.y : 0.0f;
            rate.z = Mathf.Abs(rate.z) > m_tiltThreshold.z ? rate.z * m_multiplier.z : 0.0f;

            // An axis is limited only when the rate pushes further from zero in the direction of
            // the current offset and its limit is non-zero; moving back toward centre keeps full
            // speed.
            bool limitX = ((m_current.x > 0 && rate.x > 0) || (m_current.x < 0 && rate.x < 0)) && Mathf.Abs(m_limits.x) > float.Epsilon;
            bool limitY = ((m_current.y > 0 && rate.y > 0) || (m_current.y < 0 && rate.y < 0)) && Mathf.Abs(m_limits.y) > float.Epsilon;
            bool limitZ = ((m_current.z > 0 && rate.z > 0) || (m_current.z < 0 && rate.z < 0)) && Mathf.Abs(m_limits.z) > float.Epsilon;

            // Soft edges
            Vector3 easeOut = Vector3.one;
            // E.g. limit 10 and current 5 give a factor of 0.5, which halves the rate; at 10 or
            // beyond the factor is 0.
            easeOut.x = limitX ? 1.0f - Mathf.Clamp01(Mathf.Abs(m_current.x) / m_limits.x) : 1.0f;
            easeOut.y = limitY ? 1.0f - Mathf.Clamp01(Mathf.Abs(m_current.y) / m_limits.y) : 1.0f;
            easeOut.z = limitZ ? 1.0f - Mathf.Clamp01(Mathf.Abs(m_current.z) / m_limits.z) : 1.0f;

            rate.x *= easeOut.x;
            rate.y *= easeOut.y;
            rate.z *= easeOut.z;

            // Add to target rot
            m_target += rate;
            m_target.x = Mathf.Clamp(m_target.x, -m_limits.x, m_limits.x);
            m_target.y = Mathf.Clamp(m_target.y, -m_limits.y, m_limits.y);
            m_target.z = Mathf.Clamp(m_target.z, -m_limits.z, m_limits.z);

            // Interpolate
            m_finalRot.x = (m_target.x - m_current.x) / m_elasticity;
            m_finalRot.y = (m_target.y - m_current.y) / m_elasticity;
            m_finalRot.z = (m_target.z - m_current.z) / m_elasticity;

            m_current.x += m_finalRot.x;
            m_current.y += m_finalRot.y;
            m_current.z += m_finalRot.z;

            // Apply to transform
            transform.Rotate(m_finalRot.x, m_finalRot.y, m_finalRot.z, Space.World);
        }
    }
}
