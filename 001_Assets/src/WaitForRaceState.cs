/*
 * Exits once the race state equals the configured state, which defaults to ReadyToStart. It also
 * exits when there is no valid session or race state. The check runs on entry as well as every
 * update, so a state already reached exits straight away.
 */
using Master.Operations;
using UnityEngine;

public class WaitForRaceState : HSMStateBehaviour
{
	private const string c_stateStaticStateKey = "State";
	
	private ERaceStates m_stateToWaitFor = ERaceStates.ReadyToStart;

	private void StateLoaded()
	{
		// The "State" static value picks which race state to wait for.
		m_stateToWaitFor = GetStaticStateSafe<ERaceStates>(c_stateStaticStateKey, ERaceStates.ReadyToStart);
	}
	
	private void StateEnter()
	{
		CheckAndProgress();
	}

	private void StateUpdate()
	{
		CheckAndProgress();
	}
	
	private void CheckAndProgress()
	{
        if (!GameSession.IsValid || 
            GameSession.RaceState == null ||
            GameSession.RaceState.State == m_stateToWaitFor)
        {
			StateRequestExit(HsmExitReason.Normal);
        }
	}
}
