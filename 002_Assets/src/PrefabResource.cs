using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A serializable reference to a prefab by its Resources path; the prefab is loaded when first instantiated.
/// </summary>
[Serializable]
public class PrefabResource
{
    [SerializeField]
    private string m_path = string.Empty;

    private GameObject m_prefab;

    public GameObject Instantiate()
    {
        return Instantiate(true);
    }

    public GameObject Instantiate(bool keepReference)
    {
        GameObject instance = Object.Instantiate(Prefab) as GameObject;
        if (!keepReference)
        {
            ClearReference();
        }
        return instance;
    }

    public GameObject Instantiate(Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(Prefab, position, rotation) as GameObject;
    }

    public void ClearReference()
    {
        m_prefab = null;
    }

    private GameObject Prefab
    {
        get
        {
            if (m_prefab == null)
            {
                m_prefab = Resources.Load(m_path) as GameObject;
            }
            return m_prefab;
        }
    }
}
