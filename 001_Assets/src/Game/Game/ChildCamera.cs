using UnityEngine;

// A camera that keeps to its parent camera's view each frame, and to its enabled state when CopyEnabledState is set.
public class ChildCamera : MonoBehaviour
{
    public Camera m_parentCamera;

    public bool CopyEnabledState = true;

    private void LateUpdate()
    {
        if (m_parentCamera != null)
        {
            camera.fieldOfView = m_parentCamera.fieldOfView;
            if (CopyEnabledState)
            {
                camera.enabled = m_parentCamera.enabled;
            }
        }
    }
}
