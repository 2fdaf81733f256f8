/*
 * Sets the race green light once a valid session has a race state, then requests exit.
 */
using UnityEngine;

public class SetRaceGreenLight : HSMStateBehaviour
{
    public SetRaceGreenLight()
    {
    }

    private void StateEnter()
    {
        if (GameSession.IsValid && GameSession.RaceState != null)
        {
            GameSession.RaceState.GreenLight = true;

            StateRequestExit();
        }
    }

    private void StateUpdate()
    {
        // Retries each update until the session becomes ready.
        StateEnter();
    }
}
