/*
 * Plain clock counting whole milliseconds for the ghost viewer. It only moves when its Update is
 * called with an upper bound. Start, TogglePause and Stop control running. Reset and GoTo jump to
 * a time. The clock halts itself at 0 or at the bound.
 */
using UnityEngine;

public class GhostViewerClock
{
    private float m_currentTrueTime = 0;
    private int m_currentTime = 0;
    
    private bool m_clockRunning = false;
    private float m_clockFactor = 1.0f;

    public GhostViewerClock()
    {
    }

    public int CurrentTime { get { return m_currentTime; } }

    public bool IsRunning { get { return m_clockRunning; } }

    public float ClockFactor { get { return m_clockFactor; } set { m_clockFactor = value; } }

    public void Start()
    {
        m_clockRunning = true;
    }

    public void TogglePause()
    {
        m_clockRunning = !m_clockRunning;
    }

    public void Stop()
    {
        Reset();
        m_clockRunning = false;
    }

    public void Reset()
    {
        Reset( 0 );
    }
    /// <summary>
    /// Reset also returns the speed factor to 1, while GoTo keeps the current factor.
    /// </summary>
    public void Reset(int minimumClockTime)
    {
        m_currentTime = minimumClockTime;
        m_currentTrueTime = minimumClockTime;
        m_clockFactor = 1.0f;
    }

    public void GoTo( int timeInMS )
    {
        m_currentTime = timeInMS;
        m_currentTrueTime = timeInMS;
    }
    public void Update(int maxClockTime)
    {
        if (m_clockRunning)
        {
            // The float total keeps fractional milliseconds between frames. With deltaTime 0.016
            // and factor 2 it adds 32 ms, and a negative factor runs time backwards.
            m_currentTrueTime += Time.deltaTime * 1000.0f * ClockFactor;
            m_currentTime = (int)m_currentTrueTime;

            // Reaching either end clamps the time and stops the clock; Start or TogglePause is
            // needed to run again.
            if (m_currentTime < 0)
            {
                m_clockRunning = false;
                m_currentTime = 0;
            }
            else if (m_currentTime > maxClockTime)
            {
                m_clockRunning = false;
                m_currentTime = maxClockTime;
            }
        }
    }
}
