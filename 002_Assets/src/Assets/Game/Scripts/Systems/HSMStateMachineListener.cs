/*
 * Base listener with empty virtual hooks for state entry and exit.
 */
using UnityEngine;

public abstract class HSMStateMachineListener : MonoBehaviour
{
	public virtual void OnStateEnter( HSMState state ) {}
	public virtual void OnStateExit( HSMState state ) {}
}
