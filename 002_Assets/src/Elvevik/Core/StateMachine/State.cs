/*
 * Base for states run by a StateMachine<T>: every hook is an empty virtual, and ChangeState is
 * ignored until the machine sets Owner.
 */
using UnityEngine;

public class State<T> where T : StateMachine<T>
{
	public T Owner { get; set; }

	public virtual void Enter()
	{
	}

	public virtual void Execute()
	{
	}

	public virtual void Exit()
	{
	}

	public virtual bool HandleMessage(string msg, Object data)
	{
		return false;
	}

	public void ChangeState(State<T> state)
	{
		if ( Owner != null )
		{
			Owner.ChangeState(state);
		}
	}
}
