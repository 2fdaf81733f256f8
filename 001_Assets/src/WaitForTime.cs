/*
 * Exits after a configured wait, 1 second by default. It measures with scaled game time or real
 * time since startup, depending on the "Scaled" static value.
 */
using UnityEngine;

public class WaitForTime : HSMStateBehaviour
{
    private const float c_defaultWaitTime   = 1.0f;
    private const string c_timeStaticStateKey = "Time";
    private const string c_useScaledTimeKey = "Scaled";

    private float m_timeEnteredState;
    private bool m_useScaledTime;
    private float m_waitTime = c_defaultWaitTime;

    private void StateLoaded()
    {
        // Both values are read at load, before StateEnter records the start time.
        m_waitTime = GetStaticStateSafe<float>(c_timeStaticStateKey, c_defaultWaitTime);
        m_useScaledTime = GetStaticStateSafe<bool>(c_useScaledTimeKey, false);
    }

    private void StateEnter()
    {
        m_timeEnteredState = GetTime();
    }

    private void StateUpdate()
    {
        // Uses >=, so a wait of 0 exits on the first update.
        if (GetTime() - m_timeEnteredState >= m_waitTime)
        {
            StateRequestExit(HsmExitReason.Normal);
        }
    }

    private float GetTime()
    {
        // Time.time follows timeScale, so scaled waits stretch under slow motion; real time does
        // not.
        return m_useScaledTime ? Time.time : Time.realtimeSinceStartup;
    }
}
