using UnityEngine;

// The podium camera's planar reflection of the car in the bound floor plane, where the performance tier allows it.
public class Reflection : MonoBehaviour
{
    private GameObject m_plane;

    public void BindPlane(GameObject plane)
    {
        m_plane = plane;
        enabled = ScaledPerformanceManager.CurrentSettings.EnableFrontendReflection;
    }

    public void UnbindPlane()
    {
        m_plane = null;
    }
}
