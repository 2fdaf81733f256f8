/*
 * MonoBehaviour that holds one current State<T>. It runs the state's Execute every Update and
 * switches states with the old Exit before the new Enter. Messages the state does not handle go to
 * the owner's components.
 */
using UnityEngine;

public class StateMachine<T> : MonoBehaviour where T : StateMachine<T>
{
	private State<T> m_currentState;
	public State<T> CurrentState
	{
		get { return m_currentState; }
	}
	private State<T> m_previousState;

	private T m_owner;

	private T Owner
	{
		get
		{
			if ( m_owner == null )
			{
				// The cast succeeds only when the concrete class is declared as X :
				// StateMachine<X>; otherwise it yields null and is retried on every access.
				m_owner = this as T;
			}
			return m_owner;
		}
	}
	

	void Awake()
	{

	}

	void Update()
	{
		UpdateLogic();
	}

	public virtual void UpdateLogic()
	{
		if ( m_currentState != null )
		{
			m_currentState.Owner = Owner;
			m_currentState.Execute();
		}
	}

	public void ChangeState(State<T> newState)
	{
		m_previousState = m_currentState;
		m_currentState = newState;

		// An exception from the old state's Exit is swallowed, so the new state, already stored as
		// current, still gets Enter.
		try
		{
			if ( m_previousState != null )
			{
				m_previousState.Owner = Owner;
				m_previousState.Exit();
			}
		}
		catch {}
		
		if ( m_currentState != null )
		{
			m_currentState.Owner = Owner;
			m_currentState.Enter();
		}
	}

	public void GotoPreviousState()
	{
		ChangeState(m_previousState);
	}

	public void ProcessMessage(string message)
	{
		ProcessMessage(message, null);
	}

	public void ProcessMessage(string message, Object data)
	{
		if ( m_currentState != null )
		{
			m_currentState.Owner = Owner;
			if ( !m_currentState.HandleMessage(message, data) )
			{
				// Unhandled messages go to every component on this GameObject; a missing receiver
				// is not an error.
				Owner.SendMessage(message, data, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
