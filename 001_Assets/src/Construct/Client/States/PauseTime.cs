/*
 * Sets Time.timeScale to the TimeScale static value read at load, which defaults to 0 and so
 * pauses scaled time, then exits.
 */
using UnityEngine;

public class PauseTime : HSMStateBehaviour
{
    private const float c_defaultTimeScale = 0.0f;
    private const string c_timeStaticStateKey = "TimeScale";

    private float m_timeScale;

    public PauseTime()
    {
    }

    private void StateLoaded()
    {
        // Read once at load, so every entry applies the same scale.
        m_timeScale = GetStaticStateSafe(c_timeStaticStateKey, c_defaultTimeScale);
    }

    private void StateEnter()
    {
        Time.timeScale = m_timeScale;
        StateRequestExit();
    }
}
