/*
 * Shows the high-res model of one team under this transform. Setting Team starts a coroutine. When
 * the team differs, it destroys the current car, unloads the old team's asset, spawns the new
 * team's car if one was shown before, and waits for the unload. It then raises SpawnCompleted.
 * Only one request may be pending at a time.
 */
using UnityEngine;
using System.Collections;

public class HighResCarSpawn : MonoBehaviour
{
    [SerializeField]
    private LicensedTeamAsset m_team;

    [SerializeField]
    private string m_carLayerName;

    private GameObject m_spawnedCar;
    public GameObject SpawnedCar
    {
        get { return m_spawnedCar; }
    }

    public System.Action SpawnCompleted;

    public LicensedTeamAsset Team
    {
        get { return m_team; }
        set
        {
            // m_requestedTeam is cleared only at the end of SpawnProcess, so a second assignment
            // before completion trips this assert.
            DebugUtils.FatalAssert(m_requestedTeam == null, "Swap team car - previous request not handled!!!");
            m_requestedTeam = value;
            StartCoroutine(SpawnProcess(m_requestedTeam));
        }
    }

    private void OnDestroy()
    {
        DestroyCar();
    }

    public AsyncOperation DestroyCar(bool unload)
    {
        if (m_spawnedCar != null)
        {
            Destroy(m_spawnedCar);
            m_spawnedCar = null;
        }

        if (m_team != null && unload)
        {
            // Low-spec targets pass true to Unload; null is returned when no team is set or unload
            // is false.
            return m_team.HighResCar.Unload(ScaledPerformanceManager.CurrentTarget == ScaledPerformanceTarget.LowSpec);
        }
        
        return null;
    }

    public AsyncOperation DestroyCar()
    {
        return DestroyCar(true);
    }

    public void SpawnCar()
    {
        DebugUtils.Assert(m_spawnedCar == null, "Leaking highres car!!!");
        if (m_team != null)
        {
            m_spawnedCar = m_team.HighResCar.Instantiate(Vector3.zero, transform.localRotation);
            m_spawnedCar.transform.parent = transform;

            int layer = LayerMask.NameToLayer(m_carLayerName);
            // The layer is applied from this transform down, so this object and the new car both
            // end up on it.
            UnityHierarchyTraversal.DepthFirstAllEntities(transform, t => t.gameObject.layer = layer);
        }
    }

    private LicensedTeamAsset m_requestedTeam;
    private IEnumerator SpawnProcess(LicensedTeamAsset newTeam)
    {
        if (m_team != newTeam)
        {
            if (m_spawnedCar == null)
            {
                // Get car that we are going to destroy
                m_spawnedCar = (FindObjectOfType(typeof(CarModel)) as CarModel)?.gameObject;
            }
            // A new car is spawned only if a car was shown; otherwise only the team changes.
            bool create = m_spawnedCar != null;
            AsyncOperation operation = null;
            if (create)
            {
                operation = DestroyCar();
            }

            m_team = newTeam;

            if (create)
            {
                SpawnCar();
            }

            // Wait for unload to finish
            yield return operation;
        }

        // Yielding a null operation still waits one frame, but with an unchanged team nothing
        // yields and this runs inside the Team setter.
        if (SpawnCompleted != null)
        {
            SpawnCompleted();
        }

        m_requestedTeam = null;
    }
};
