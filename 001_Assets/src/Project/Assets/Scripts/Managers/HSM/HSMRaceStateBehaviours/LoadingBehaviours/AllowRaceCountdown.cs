/*
 * Does no work of its own; it exits at once on entry.
 */
using UnityEngine;

public class AllowRaceCountdown : HSMStateBehaviour
{
    public void StateEnter()
    {
        base.StateRequestExit(0);
    }
}
