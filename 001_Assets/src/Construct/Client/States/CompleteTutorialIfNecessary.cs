using UnityEngine;
using Master.Operations;
using MicroF1.GameData;

/// <summary>
/// Skips the tutorial journey when the user already owns any listed unlockable.
/// </summary>
public class CompleteTutorialIfNecessary : HSMStateBehaviour
{
    [SerializeField]
    private Unlockable[] m_unlockablesToCheck;

    public CompleteTutorialIfNecessary()
    {
    }

    private void StateEnter()
    {
        // if we're in the journey and we've owned any of the below items, the user clearly
        // doesn't need to do the journey. The journey is skipped to save jumping in and out of
        // states and screens
        if (UserJourneyContext.CurrentStage != UserJourneyContext.UserJourneyStage.Over)
        {
            // One owned item is enough; the loop stops at the first.
            for (int i = 0; i < m_unlockablesToCheck.Length; ++i)
            {
                if (m_unlockablesToCheck[i].IsOwned)
                {
                    CompleteTutorial();
                    break;
                }
            }
        }

        // Exits whether or not the tutorial was completed.
        StateRequestExit();
    }

    private void CompleteTutorial()
    {
        // Don't want to show any more tutorial pages
        UserProfile.IsTutorialComplete = true;

        //analytics
        AnalyticsManager.LogEvent(new TutorialStage_TutorialSkipped());

        UserJourneyContext.CurrentStage = UserJourneyContext.UserJourneyStage.Over;

        // Records a finished run with zero overtakes as the tutorial challenge's best, then saves
        // three stars for it.
        Master.Operations.RaceResult tutorial = new RaceResult();
        tutorial.State = UserRaceFinishReason.Finished;
        tutorial.Overtakes = 0;
        ChallengeContext.CurrentListOfChallenges.TutorialChallenge.UpdatePersonalBest(tutorial);
        ChallengeContext.CurrentListOfChallenges.TutorialChallenge.SavedStars = 3;
    }
}
