/*
 * Keeps a pool of three TrailRenderer copies so a trail can be left behind in the world while a
 * fresh one follows this object. Activate attaches the current copy at this object's origin and
 * shows it. Deactivate detaches it, records the time and advances to the next copy in round-robin
 * order. LateUpdate hides each detached copy once its trail time has passed and reattaches it for
 * reuse. Initialise builds the copies from the object's own TrailRenderer.
 */
using UnityEngine;

public class TrailController : MonoBehaviour, IVFX
{
    const int m_numTrails = 3;
    int m_nextTrail;
    /// <summary>
    /// Holds, per pool slot, the Time.time at which that copy was detached.
    /// </summary>
    float[] m_time = new float[m_numTrails];

    [SerializeField]
    TrailRenderer[] m_trail;

    public TrailController()
    {
    }

    void IVFX.Activate()
    {
        // A copy that is still fading from an earlier detach stays active, so it is not
        // re-parented here.
        if (m_trail[m_nextTrail].gameObject.activeInHierarchy == false)
        {
            m_trail[m_nextTrail].transform.parent = transform;
            m_trail[m_nextTrail].transform.localPosition = Vector3.zero;
            m_trail[m_nextTrail].transform.localRotation = Quaternion.identity;
            m_trail[m_nextTrail].gameObject.SetActive(true);
        }
    }

    void IVFX.Deactivate(bool immediate)
    {
        if (m_trail[m_nextTrail] == null || m_trail[m_nextTrail].gameObject.activeInHierarchy == false)
        {
            return;
        }

        // Only a copy still attached is released. This keeps a repeated Deactivate from advancing
        // the index twice.
        if (m_trail[m_nextTrail].transform.parent == transform)
        {
            m_trail[m_nextTrail].transform.parent = null;

            // move next on
            m_time[m_nextTrail] = Time.time;

            m_nextTrail++;

            if (m_nextTrail == m_numTrails)
            {
                m_nextTrail = 0;
            }
        }
    }

    public static void Initialise(GameObject go)
    {
        TrailRenderer original = go.GetComponent<TrailRenderer>();
        TrailRenderer[] trails = new TrailRenderer[m_numTrails];

        for (int i = 0; i < m_numTrails; ++i)
        {
            // Instantiating the component clones its whole game object. The clone's children are
            // removed so each copy holds only the trail.
            TrailRenderer ptcls = Object.Instantiate(original, go.transform.position, go.transform.rotation) as TrailRenderer;

            foreach (Transform t in ptcls.transform)
            {
                Destroy(t.gameObject);
            }

            trails[i] = ptcls;
        }

        // This removes just the TrailRenderer component, not the game object that receives the
        // controller.
        Destroy(original);

        TrailController tc = go.AddComponent<TrailController>();
        tc.SetInstances(trails);
    }

    void SetInstances(TrailRenderer[] trails)
    {
        m_trail = trails;

        for (int i = 0; i < m_numTrails; ++i)
        {
            m_trail[i].transform.parent = transform;
            m_trail[i].gameObject.SetActive(false);
            m_trail[i].gameObject.tag = "Trail";
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < m_numTrails; ++i)
        {
            // A copy is recycled only after it has been detached for longer than its trail time.
            if (m_trail[i].gameObject.activeInHierarchy == true && m_trail[i].transform.parent == null && Time.time - m_time[i] > m_trail[i].time)
            {
                m_trail[i].gameObject.SetActive(false);
                m_trail[i].transform.parent = transform;
            }
        }
    }
}
