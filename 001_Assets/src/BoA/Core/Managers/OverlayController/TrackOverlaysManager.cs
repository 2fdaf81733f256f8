/*
 * Owns the OverlayControllers beneath it and acts as their IPrefabProvider, loading and
 * instantiating prefabs synchronously from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackOverlaysManager : MonoBehaviour, IPrefabProvider
{
    private List<OverlayController> m_controllers;

    /// <summary>
    /// The controller list is built once, on the first call; UnloadOverlays and AllOverlaysLoaded
    /// read it, so LoadOverlays must run first.
    /// </summary>
    public void LoadOverlays(string sceneName)
    {
        if (m_controllers == null)
        {
            m_controllers = new List<OverlayController>(GetComponentsInChildren<OverlayController>());
        }

        foreach (OverlayController controller in m_controllers)
        {
            controller.LoadOverlay(sceneName, this);
        }
    }

    public void UnloadOverlays()
    {
        foreach (OverlayController controller in m_controllers)
        {
            controller.Clear();
        }
    }

    /// <summary>
    /// True when every controller reports IsLoaded, and also when there are no controllers.
    /// </summary>
    public bool AllOverlaysLoaded()
    {
        foreach (OverlayController controller in m_controllers)
        {
            if (!controller.IsLoaded)
            {
                return false;
            }
        }

        return true;
    }

    public bool GetPrefab(string prefabName, System.Action<GameObject, object[]> onLoaded, params object[] parameters)
    {
        if (onLoaded != null)
        {
            GameObject gob = null;

            // Resources.Load takes paths relative to a Resources folder, so
            // Assets/Resources/Overlays/X becomes Overlays/X; Replace removes every occurrence,
            // not only a leading one.
            if (prefabName.StartsWith("Assets/"))
            {
                prefabName = prefabName.Replace("Assets/", string.Empty);
            }

            if (prefabName.StartsWith("Resources/"))
            {
                prefabName = prefabName.Replace("Resources/", string.Empty);
            }
 
            GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;

            if (prefab != null)
            {
                gob = GameObject.Instantiate(prefab) as GameObject;
            }

            // onLoaded runs before this returns and gets null when the prefab was not found;
            // without a callback nothing is loaded and false is returned.
            onLoaded(gob, parameters);

            return gob != null;
        }

        return false;
    }
}
