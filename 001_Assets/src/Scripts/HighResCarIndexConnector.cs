/*
 * Scene-side end of the rig link: on Start it finds a HighResCarIndex in the scene and passes it
 * this object's reflection plane and view selector, then disconnects on destroy.
 */
using UnityEngine;

public class HighResCarIndexConnector : MonoBehaviour
{
    [SerializeField] GameObject m_reflectionObject = null;
    [SerializeField] PodiumViewSelector m_viewSelector = null;

    public GameObject ReflectionObject { get { return m_reflectionObject; } }
    public PodiumViewSelector ViewSelector { get { return m_viewSelector; } }
       
    HighResCarIndex m_carIndex;

    void Start()
    {
        m_carIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        // If no index exists when this starts, the connector never connects.
        if (m_carIndex != null)
        {
            m_carIndex.Connect(this);
        }
    }

    void OnDestroy()
    {
        if (m_carIndex != null)
        {
            m_carIndex.Disconnect(this);
        }
    }
}
