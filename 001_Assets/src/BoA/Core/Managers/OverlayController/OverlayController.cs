/*
 * Loads a per-track overlay into this object. It asks an IPrefabProvider for a container prefab,
 * then replaces each Legacy_AssetBundleProxy inside it with a real prefab instance placed at the
 * proxy's local transform. LoadOverlay first clears old children, then passes the asset name and
 * loader to LoadOverlayImplementation through the parameters array. InstantiateCallback receives
 * one GameObjectContainer per proxy. Finally the container's children move under this object and
 * the container is destroyed; IsLoaded and OverlayLoaded apply only when no prefab failed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class OverlayController : MonoBehaviour
{
    public event System.Action OverlayLoaded;

    public event System.Action OverlayUnloaded;

    [SerializeField]
    private bool m_retainPrefabs = true;
    public bool RetainPrefabs
    {
        get
        {
            return m_retainPrefabs;
        }
        set
        {
            m_retainPrefabs = value;
        }
    }

    public bool IsLoaded { get; set;}

    public int LastErrorCode { get; private set; }

    public int BrokenPrefabsCount { get; private set; }

    public void LoadOverlay(string trackName, IPrefabProvider loader)
    {
        Clear();
        // For example, track Canyon on an object named Props requests
        // Overlays/Canyon/Canyon_Props.
        string assetName = string.Format("{0}_{1}", trackName, this.gameObject.name);
        loader.GetPrefab(string.Format("Overlays/{0}/{1}", trackName, assetName), LoadOverlayImplementation, new object[]{assetName, loader});
    }

    /// <summary>
    /// Resets status, destroys all children and raises OverlayUnloaded, so LoadOverlay also fires
    /// that event before each load; Destroy takes effect at frame end, so the children stay in the
    /// hierarchy until then.
    /// </summary>
    public void Clear()
    {
        IsLoaded = false;
        LastErrorCode = 0;
        BrokenPrefabsCount = 0;

        List<Transform> toRemove = new List<Transform>();
        foreach (Transform tr in transform)
        {
            toRemove.Add(tr);
        }

        foreach (Transform tr in toRemove)
        {
            Destroy(tr.gameObject);
        }

        if (OverlayUnloaded != null)
        {
            OverlayUnloaded();
        }
    }

    /// <summary>
    /// Per-proxy state handed to InstantiateCallback; Instantiated and Error record how the
    /// instantiation went.
    /// </summary>
    private class GameObjectContainer
    {
        public bool Instantiated;
        public Legacy_AssetBundleProxy Proxy;
        public string Error;
    }

    private void InstantiateCallback(GameObject gob, object[] parameters)
    {
        DebugUtils.Assert(parameters != null && parameters.Length > 0, "Wrong Params!!!");
        GameObjectContainer container = parameters[0] as GameObjectContainer;

        DebugUtils.Assert(container != null, string.Format("Wrong parameters passed to: {0} in {1}", "InstantiateCallback", name), true);

        if (gob == null)
        {
            container.Error = string.Format("OverlayController({0}): Failed to instantiate prefab '{1}' additional info: {2}", 
                this.name, container.Proxy.SceneData.Title, container.Proxy.SceneData.Path);
            DebugUtils.LogError(container.Error);
            BrokenPrefabsCount++;
        }
        else
        {
            gob.name = container.Proxy.SceneData.Title;
            // The instance takes the proxy's parent and local transform, so it lands exactly where
            // the proxy was placed.
            gob.transform.parent = container.Proxy.transform.parent;
            gob.transform.localPosition = container.Proxy.transform.localPosition;
            gob.transform.localRotation = container.Proxy.transform.localRotation;
            gob.transform.localScale = container.Proxy.transform.localScale;
            container.Instantiated = true;
        }
    }

    private void LoadOverlayImplementation(GameObject saveContainer, object[] parameters)
    {
        DebugUtils.Assert(parameters != null && parameters.Length > 1, "Parameters mismatch: ");
     
        string assetName = parameters[0] as string;
        IPrefabProvider loader = parameters[1] as IPrefabProvider;

        if (saveContainer != null)
        {           
            saveContainer.transform.parent = transform;

            List<GameObjectContainer> instantiatedGameObjects = new List<GameObjectContainer>();

            Legacy_AssetBundleProxy[] proxies = saveContainer.GetComponentsInChildren<Legacy_AssetBundleProxy>();
            foreach(Legacy_AssetBundleProxy proxy in proxies)
            {
                var container = new GameObjectContainer()
                {
                    Proxy = proxy
                };

                // Only proxies whose request succeeds are listed; with TrackOverlaysManager the
                // callback has already run by the time GetPrefab returns.
                if (loader.GetPrefab(proxy.SceneData.Path + "/" + proxy.SceneData.PrefabName, InstantiateCallback, container))
                {
                    instantiatedGameObjects.Add(container);
                }
                else
                {
                    BrokenPrefabsCount++;
                }
            }

            foreach(var go in instantiatedGameObjects)
            {
                // Reparenting before Destroy takes the proxy out of saveContainer at once, so the
                // later child sweep does not move it while its destruction is pending.
                go.Proxy.transform.parent = transform;
                Destroy(go.Proxy.gameObject);
            }

            List<Transform> toRemove = new List<Transform>();
            foreach (Transform tr in saveContainer.transform)
            {
                toRemove.Add(tr);
           }

            foreach (Transform tr in toRemove)
            {
                // Everything still in the container, placed instances and unreplaced proxies
                // alike, stays under this object once the container is destroyed.
                tr.parent = transform;
            }

            Destroy(saveContainer);

            if (BrokenPrefabsCount > 0)
            {
                Debug.LogError(string.Format("There are broken prefabs in overlay: {0} ({1}) ", assetName, BrokenPrefabsCount));
                // 258 is set when the container loaded but some prefabs failed; 257 below is set
                // when the container itself could not be loaded.
                LastErrorCode = 258;
            }
            else
            {
                IsLoaded = true;

                if (OverlayLoaded != null)
                {
                    OverlayLoaded();
                }
            }
        }
        else
        {
            Debug.LogError("Loading overlay failed: " + assetName);
            LastErrorCode = 257;
        }
    }
}
