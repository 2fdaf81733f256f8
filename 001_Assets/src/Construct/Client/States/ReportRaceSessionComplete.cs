/*
 * Reports the end of the race session when this state exits; entering it does nothing.
 */
using UnityEngine;

public class ReportRaceSessionComplete : HSMStateBehaviour
{
    public ReportRaceSessionComplete()
    {
    }

    private bool StateExit()
    {
        RaceSessionContext.ReportRaceSessionEnded();
        return true;
    }
}
