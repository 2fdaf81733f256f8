using UnityEngine;

public class Crowd : MonoBehaviour
{
    void Start()
    {
        SetCrowdDensity();
        SetCrowdEnabled();

        // Gives each renderer a distinct lightmap tiling and offset in steps of 0.1, e.g. the
        // third renderer gets 0.2 on all four components.
        float currentOffset = 0.0f;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in renderers)
        {
            r.lightmapTilingOffset = new Vector4(currentOffset, currentOffset, currentOffset, currentOffset);
            currentOffset += 0.1f;
        }
    }

    /// <summary>
    /// Called by GameplayTask on PreStep() and by Complete() when started the race.
    /// The crowds are set to 100% density by default then we set the value from the preferences in PrepareToStartInternal().
    /// Ideally this would only be called once on PrepareToStartInternal() however the crowds in the outfit scene would 
    /// be active when visiting the race scene for the first time so we call it in preStep too so it always gets re-enabled.
    /// </summary>
    public void SetCrowdEnabled()
    {
        // Without race state, density counts as full. The root is always activated, and children
        // are shown only for a density above zero.
        float m_crowdDensity = GameSession.RaceState != null ? GameSession.RaceState.CrowdDensity : 1.0f;

        gameObject.SetActive(true);

        foreach (Transform trans in transform)
        {
            trans.gameObject.SetActive(m_crowdDensity > 0.0f);
        }
    }

    /// <summary>
    /// Acts only on zero density. Start follows this with SetCrowdEnabled, which sets the children
    /// again either way.
    /// </summary>
    private void SetCrowdDensity()
    {
        float m_crowdDensity = GameSession.RaceState != null ? GameSession.RaceState.CrowdDensity : 1.0f;

        if (m_crowdDensity == 0.0f)
        {
            gameObject.SetActive(true);

            foreach (Transform trans in transform)
            {
                trans.gameObject.SetActive(false);
            }
        }
        else
        {
        }
    }
}
