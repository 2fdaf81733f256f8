/*
 * Only on exit, flags the challenge as finished and reports the challenge's end to the race
 * context.
 */
using UnityEngine;

public class ReportChallengeComplete : HSMStateBehaviour
{
    public ReportChallengeComplete()
    {
    }

    private bool StateExit()
    {
        RaceContext.ChallengeFinished = true;
        RaceContext.ReportChallengeEnded();
        return true;
    }
}
