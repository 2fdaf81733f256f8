using UnityEngine;

// HSMStateLogger - the state machine listener of the game's HSM: logs each state that is entered and exited
public class HSMStateLogger : HSMStateMachineListener
{
	public override void OnStateEnter(HSMState state)
	{
		Debug.Log("HSM enter " + GetPath(state));
	}

	public override void OnStateExit(HSMState state)
	{
		Debug.Log("HSM exit " + GetPath(state));
	}

	private static string GetPath(HSMState state)
	{
		return state.ParentState != null ? GetPath(state.ParentState) + "/" + state.name : state.name;
	}
}
