/*
 * A component that stores a serialized SceneDescription and lets it be read or replaced.
 */
using UnityEngine;

public class SceneReference : MonoBehaviour
{

    public SceneReference()
    {
    }

    [SerializeField]
    private SceneDescription m_sceneData;

    public SceneDescription SceneData
    {
        get { return m_sceneData; }
        set { m_sceneData = value; }
    }

}
