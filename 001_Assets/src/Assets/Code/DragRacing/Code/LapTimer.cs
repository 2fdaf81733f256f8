/*
 * Estimates the current lap time in seconds from the last lap time synced in milliseconds plus the
 * Unity time that has passed since it arrived. For example, a sync of 12000 ms received 0.5 s ago
 * gives 12.5. It returns 0 until SyncLapTime is first called after Start.
 */
using UnityEngine;

[RequireComponent(typeof(CarLap))]
public class LapTimer : MonoBehaviour
{
    float m_lastLapTimeReceivedTime;
    int m_lastLapTimeReceived = -1;

    public float CurrentLapTime
    {
        get
        {
            // Start sets this to -1 as the marker for no sync yet.
            if (m_lastLapTimeReceivedTime != -1)
            {
                float timeAtLastLapTimeReceived = m_lastLapTimeReceived / 1000.0f;
                float timeSinceLastLapTimeReceived = (UnityEngine.Time.time - m_lastLapTimeReceivedTime);
                return timeAtLastLapTimeReceived + timeSinceLastLapTimeReceived;
            }
            return 0.0f;
        }
    }

    public void SyncLapTime(int time)
    {
        m_lastLapTimeReceived = time;
        m_lastLapTimeReceivedTime = UnityEngine.Time.time;
    }

    // Use this for initialization
    void Start()
    {
        m_lastLapTimeReceived = -1;
        m_lastLapTimeReceivedTime = -1;
    }
}
