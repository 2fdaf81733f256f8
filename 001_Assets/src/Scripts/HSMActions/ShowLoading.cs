/*
 * Shows a loading screen and leaves by exit 0 once the loading system is no longer appearing. On
 * load, a static state value Name can pick an entry from the named prefab list, whose prefab and
 * resource replace the defaults where set. StateEnter uses the plain prefab when there is one and
 * the resource otherwise, and StateExit clears the resource reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowLoading : HSMStateBehaviour
{
    const string c_loadingNameStaticStateKey = "Name";

    [System.Serializable]
    public class NamedPrefab
    {
        public string Name;
        public GameObject Prefab;
        public PrefabResource PrefabResource;
    }

    [SerializeField]
    GameObject m_loadingPrefab;

    [SerializeField]
    PrefabResource m_loadingPrefabResource;

    [SerializeField]
    List<NamedPrefab> m_namedPrefabs;

    public void StateLoaded()
    {
        string loadingName = (string)GetStaticState(c_loadingNameStaticStateKey);
        if (loadingName != null)
        {
            // The first entry whose name matches is used; with no match, the defaults stay.
            NamedPrefab selectedPrefab = m_namedPrefabs.Find((np) =>
                {
                    return np.Name == loadingName;
                });
            
            if (selectedPrefab != null)
            {
                m_loadingPrefab = selectedPrefab.Prefab ?? m_loadingPrefab;
                m_loadingPrefabResource = selectedPrefab.PrefabResource ?? m_loadingPrefabResource;
            }
        }
    }

    public void StateEnter()
    {
        if (m_loadingPrefab != null)
            LoadingSystem.ShowLoadingScreen(m_loadingPrefab);
        else
            LoadingSystem.ShowLoadingScreen(m_loadingPrefabResource);
    }

    public void StateUpdate()
    {
        if (!LoadingSystem.IsAppearing)
            StateRequestExit(0);
    }

    public bool StateExit()
    {
        m_loadingPrefabResource.ClearReference();
        return true;
    }
}
