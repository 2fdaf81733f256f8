using System;
using UnityEngine;

/// <summary>
/// A serialisable reference to a prefab by its Resources path, loaded when it is first used.
/// </summary>
[Serializable]
public class PrefabResource
{
    [SerializeField]
    private string m_path = string.Empty;

    private GameObject m_asset;

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(m_path); }
    }

    public GameObject Asset
    {
        get { return Load(); }
    }

    public GameObject Load()
    {
        if (m_asset == null && !IsEmpty)
        {
            m_asset = Resources.Load(m_path, typeof(GameObject)) as GameObject;
            DebugUtils.Assert(m_asset != null, "Prefab resource is missing: {0}", m_path);
        }
        return m_asset;
    }

    public GameObject Instantiate()
    {
        return Instantiate(true);
    }

    /// <summary>Instantiates the prefab; without keepReference the loaded prefab is let go afterwards.</summary>
    public GameObject Instantiate(bool keepReference)
    {
        GameObject instance = UnityEngine.Object.Instantiate(Load()) as GameObject;
        if (!keepReference)
        {
            ClearReference();
        }
        return instance;
    }

    public GameObject Instantiate(Vector3 position, Quaternion rotation)
    {
        return UnityEngine.Object.Instantiate(Load(), position, rotation) as GameObject;
    }

    public AsyncOperation Unload(bool unloadUnusedAssets)
    {
        ClearReference();
        return unloadUnusedAssets ? Resources.UnloadUnusedAssets() : null;
    }

    public void ClearReference()
    {
        m_asset = null;
    }
}
