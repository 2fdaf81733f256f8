/*
 * Clears the stored records of the current challenge if there is one, then exits either way.
 */
using UnityEngine;

public class ResetChallengePersonalBest : HSMStateBehaviour
{
    public ResetChallengePersonalBest()
    {
    }

    private void StateEnter()
    {
        if(ChallengeContext.CurrentChallenge != null)
        {
            ChallengeContext.CurrentChallenge.ResetChallengeRecords();
        }
        
        StateRequestExit();
    }
}
