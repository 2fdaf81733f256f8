/*
 * Polls each update until the local user has completed the race. Then it records the personal
 * best, stars and overtakes from the race results and exits.
 */
using Master.Operations;
using UnityEngine;

public class WaitForChallengeComplete : HSMStateBehaviour
{
    private void StateUpdate()
    {
		if (GameSession.IsValid && GameSession.Users.LocalUser.State == EUserState.Completed)
		{
			SimpleRaceState state = GameSession.RaceState as SimpleRaceState;
			// Exits only once the race state is a SimpleRaceState; otherwise it keeps polling.
			if (state != null)
			{
                int starsCount          = 0;
				RaceResult personalBest = state.GetResultFor(GameSession.Users.LocalUser.ActorNumber);

				// Without a result for the local user, nothing is saved and zero stars are
				// recorded for this run.
				if (personalBest != null)
				{
					starsCount = ChallengeContext.CurrentChallengeInstance.GetAchievedStarsCount(state.Results);
					
					ChallengeContext.UpdatePersonalBest(personalBest);
                    ChallengeContext.UpdateStars(starsCount);
					RaceContext.OvertakesCount = personalBest.Overtakes;
				}

                // Set on every exit, so a missing result resets the run's stars to 0.
                RaceContext.StarsThisRun = starsCount;

				StateRequestExit(HsmExitReason.Normal);
			}
		}
    }
}
