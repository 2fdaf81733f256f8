/*
 * Holds the lap count and lap times for a session, with a lap clock that can be read smoothly
 * between updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class LapData 
{
    private float LastUpdateTime { get; set; }

    public LapData()
    {
        LapTimes = new List<System.TimeSpan>();
    }

    private System.TimeSpan m_currentLapTime;
    public System.TimeSpan CurrentLapTime
    {
        get
        {
            return m_currentLapTime;
        }
        set
        {
            // Every assignment records the time that SmoothCurrentLapTime measures from.
            LastUpdateTime = Time.time;
            m_currentLapTime = value;
        }
    }

    public int CurrentLap { get; set; }

    public System.TimeSpan FastestLap { get; set; }

    public List<System.TimeSpan> LapTimes { get; set; }

    public bool HasFastestLapInSession { get; set; }

    public System.TimeSpan SmoothCurrentLapTime
    {
        // Adds the time passed since the last assignment; for example, 30 s set at Time.time 100
        // and read at 100.5 gives 30.5 s.
        get { return CurrentLapTime + System.TimeSpan.FromSeconds(Time.time - LastUpdateTime); }
    }

    public void ResetState()
    {
        CurrentLapTime = System.TimeSpan.Zero;
        CurrentLap = 0;
        FastestLap = System.TimeSpan.Zero;
        LapTimes.Clear();
        LastUpdateTime = Time.time;
        HasFastestLapInSession = false;
    }
}
