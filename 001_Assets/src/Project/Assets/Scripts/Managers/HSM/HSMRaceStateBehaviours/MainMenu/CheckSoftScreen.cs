/*
 * Exits through "Enabled" or "Disabled" according to the current performance setting for the soft
 * stop screen.
 */
using UnityEngine;

public class CheckSoftScreen : HSMStateBehaviour 
{
    private void StateEnter()
    {
        if (ScaledPerformanceManager.CurrentSettings.EnableSoftStopScreen == true)
        {
            base.StateRequestExit("Enabled");
        }
        else
        {
            base.StateRequestExit("Disabled");
        }
    }
}
