/*
 * Resets the race context, stamps the race start in UTC and records the current challenge's saved
 * stars as the initial count, then exits.
 */
using System;

public class ResetRaceContext : HSMStateBehaviour
{
    public ResetRaceContext()
    {
    }

    private void StateEnter()
    {
        RaceContext.Reset();
        RaceContext.RaceStartTime = System.DateTime.UtcNow;
        RaceContext.InitialStars = ChallengeContext.CurrentChallenge.SavedStars;
        StateRequestExit(0);
    }
}
