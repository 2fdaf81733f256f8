/*
 * On entry, moves ChallengeContext on to the next challenge in the list. It takes exit 0 when a
 * track load is needed and exit 1 when the next challenge uses the same track.
 */
using UnityEngine;

public class CheckTrackReloadRequired : HSMStateBehaviour 
{
    public CheckTrackReloadRequired()
    {
    }

    private void StateEnter() 
    {
        Challenge nextCha = ChallengeContext.CurrentListOfChallenges.GetNextChallenge(ChallengeContext.CurrentChallenge);
        if (nextCha != null)
        {
            if (nextCha.TrackToLoad != ChallengeContext.CurrentChallenge.TrackToLoad)
            {
                ChallengeContext.TrackLoadRequired = true;
                StateRequestExit(0);
            }
            else
            {
                ChallengeContext.TrackLoadRequired = false;
                StateRequestExit(1);
            }

            // The switch happens after the comparison above, so that comparison still sees the
            // previous challenge.
            ChallengeContext.CurrentChallenge = nextCha;
            ChallengeContext.CurrentChallenge.HasBeenPlayed = true;
        }
        else
        {
            // When there is no next challenge, the current challenge is kept and a track load is
            // still flagged.
            ChallengeContext.TrackLoadRequired = true;
            StateRequestExit(0);
        }
    }
}
