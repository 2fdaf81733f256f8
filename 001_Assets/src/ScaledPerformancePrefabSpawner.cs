/*
 * Instantiates the prefab resource mapped to the current performance target, or the default
 * resource when no mapping matches, and parents it to this object. By default, it spawns on Start
 * and then removes itself.
 */
using UnityEngine;

public class ScaledPerformancePrefabSpawner : MonoBehaviour
{
    [System.Serializable]
    private class ScaledPerformancePrefabMapping
    {
        public ScaledPerformanceTarget Target;
        public PrefabResource PrefabResource;
    }

    [SerializeField] private PrefabResource m_defaultResourceToSpawn;
    [SerializeField] private ScaledPerformancePrefabMapping[] m_prefabResourceMappings;
    [SerializeField] private bool m_spawnOnStart = true;
    [SerializeField] private bool m_destroyComponentAfterSpawn = true;

    private void Start()
    {
        if (m_spawnOnStart)
        {
            Spawn();
        }
    }

    public void Spawn()
    {
        // The first mapping whose target equals ScaledPerformanceManager.CurrentTarget wins.
        ScaledPerformancePrefabMapping mapping  = System.Array.Find
        (
            m_prefabResourceMappings, 
            (ScaledPerformancePrefabMapping pm) => { return pm.Target == ScaledPerformanceManager.CurrentTarget; }
        );
        GameObject prefab                       = mapping != null ? 
            mapping.PrefabResource.Instantiate(false) : 
            m_defaultResourceToSpawn.Instantiate(false);

        // Parenting keeps the spawned prefab under this object's transform.
        prefab.transform.parent = this.transform;

        if (m_destroyComponentAfterSpawn)
        {
            // Only this component is destroyed; the GameObject and the spawned child remain.
            Destroy(this);
        }
    }
}
