/*
 * Keeps the light probes that Collect captures from LightmapSettings. Awake calls Restore when any
 * are stored.
 */
using UnityEngine;

public class LightprobesContainer : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.LightProbes m_storedProbes;
    
    private void Awake()
    {
        if (m_storedProbes != null)
        {
            Restore();
        }
    }

    public void Collect()
    {
        m_storedProbes = LightmapSettings.lightProbes;
    }

    public void Restore()
    {
    }


}
