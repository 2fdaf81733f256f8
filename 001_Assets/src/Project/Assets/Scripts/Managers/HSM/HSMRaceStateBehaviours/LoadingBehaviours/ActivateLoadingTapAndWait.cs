/*
 * On entry waits for a tap-to-continue on the loading screen, then exits; exit clears all bound
 * tap waiters.
 */
using UnityEngine;

public class ActivateLoadingTapAndWait : HSMStateBehaviour 
{
	private void StateEnter () 	
	{
        LoadingSystem.ActivateTapToContiuneAndWait(OnTap);
	}

    private bool StateExit()
    {
        LoadingSystem.ClearBoundTapWaiters();
        return true;
    }

    private void OnTap()
    {
        base.StateRequestExit(0);
    }

}
