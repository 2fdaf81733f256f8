/*
 * Adds up a screen usage count and reports when it reaches 40. Clearing unloads unused resources
 * and resets the count to zero.
 */
using UnityEngine;

public class MemoryContext
{
    public MemoryContext()
    {
        m_currentScreenUsage = 0;
    }

    private int m_currentScreenUsage;
    public int CurrentScreenUsage { get { return m_currentScreenUsage; } }

    private const int  c_screenUsageThreshold = 40;
    public int ScreenUsageThreshold { get { return c_screenUsageThreshold; } }

    public void AddScreenUsage(int usage)
    { 
        // Zero or negative usage is ignored, so the count only goes down through the reset.
        if(usage > 0)
        {
            m_currentScreenUsage += usage;
        }
    }

    public bool IsScreenUsageAboveThreshold()
    {
        // The check is at or above: 25 then 15 gives 40, which already counts as above.
        return m_currentScreenUsage >= c_screenUsageThreshold;
    }

    public void ClearUpUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
        ResetUsageCount();
    }    
    
    private void ResetUsageCount()
    {
        m_currentScreenUsage = 0;
    }
}
