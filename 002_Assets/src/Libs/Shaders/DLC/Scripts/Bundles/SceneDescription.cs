/*
 * Adds the scene name that SceneManager loads to the bundle path. An empty name completes a
 * request without loading.
 */
using UnityEngine;
using System;

[Serializable]
public class SceneDescription : BundleDescription
{
    [SerializeField]
    private string m_sceneName = string.Empty;

    public string SceneName
    {
        get { return m_sceneName; }
        set { m_sceneName = value; }
    }


}
