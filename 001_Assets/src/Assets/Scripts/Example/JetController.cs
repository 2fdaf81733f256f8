/*
 * Grows and shrinks a TrailRenderer's trail length over time as a visual effect. Activate enables
 * the renderer and starts a ramp from zero up to m_time over m_startTime seconds. A non-immediate
 * Deactivate ramps down from m_time to zero over m_endTime seconds and then disables the renderer.
 * Update only does work while the renderer is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class JetController : MonoBehaviour, IVFX
{
    [SerializeField]
    float m_time;
    [SerializeField]
    float m_startTime;
    [SerializeField]
    float m_endTime;

    float m_currentTime;
    float m_timer;

    TrailRenderer m_trailRenderer;

    enum State
    {
        Starting,
        Ending
    }

    State m_state;

    public JetController()
    {
    }

    /// <summary>
    /// Restarts the ramp-up from the current Time.time, whatever state the trail was in.
    /// </summary>
    void IVFX.Activate()
    {
        m_trailRenderer.enabled = true;
        m_trailRenderer.time = 0.0f;
        m_currentTime = 0.0f;
        m_timer = Time.time;
        m_state = State.Starting;
    }

    void IVFX.Deactivate(bool immediate)
    {
        if (immediate)
        {
            DeactivateImmediate();
        }
        else
        {
            m_currentTime = 0.0f;
            m_timer = Time.time;
            m_state = State.Ending;
        }
    }

    /// <summary>
    /// Fetches the renderer in Awake so it exists before Start hides it and before any IVFX call.
    /// </summary>
    void Awake()
    {
        m_trailRenderer = GetComponent<TrailRenderer>();
    }

    void Start()
    {
        m_trailRenderer.enabled = false;
    }

    public void DeactivateImmediate()
    {
        if (m_trailRenderer)
        {
            m_trailRenderer.enabled = false;
        }
    }

    void Update()
    {
        if (m_trailRenderer.enabled)
        {
            float t = Time.time - m_timer;

            if (m_state == State.Starting)
            {
                // With m_time 2 and m_startTime 0.5, after 0.25 s the length is 1, and it is
                // capped at 2 from 0.5 s on.
                m_currentTime = m_time * t / m_startTime;
                m_currentTime = Mathf.Min(m_currentTime, m_time);
            }
            else
            {
                // The ramp-down always starts from the full m_time. With m_endTime 1, after 0.5 s
                // the length is 1, and at 1 s it reaches 0.
                m_currentTime = m_time * (1.0f - (t / m_endTime));
                m_currentTime = Mathf.Max(m_currentTime, 0.0f);

                // The Max above makes this exact comparison hit once the ramp has run out.
                if (m_currentTime == 0.0f)
                {
                    m_trailRenderer.enabled = false;
                }
            }

            m_trailRenderer.time = m_currentTime;
        }
    }
}
