using UnityEngine;

/// <summary>
/// Always exits 0 on the same frame, whichever stage is chosen.
/// </summary>
public class SetUserJourney : HSMStateBehaviour
{
    public void StateEnter()
    {
        // If the tutorial is complete, keep the user in the advanced flow. Otherwise, push through the intro options.
        UserJourneyContext.CurrentStage = UserProfile.IsTutorialComplete ? UserJourneyContext.UserJourneyStage.Over : UserJourneyContext.UserJourneyStage.BoardIntro;
        StateRequestExit(0);
    }
}
