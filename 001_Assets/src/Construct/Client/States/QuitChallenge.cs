/*
 * Marks quit as pressed on both the race context and the race-session context, then exits.
 */
using UnityEngine;

public class QuitChallenge : HSMStateBehaviour
{
    public QuitChallenge()
    {
    }

    private void StateEnter()
    {
        RaceContext.QuitPressed = true;
        RaceSessionContext.QuitPressed = true;
        StateRequestExit();
    }
}
