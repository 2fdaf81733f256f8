/*
 * Drives a state tree rooted at the first child that carries an HSMState. Each frame, Update runs
 * transitions before state updates, and LateUpdate runs render updates. When the root reports a
 * pending transition, its exit point is stored for ExitPoint and the root object is deactivated,
 * which stops all three updates, including the state update later in that same frame.
 */
using UnityEngine;

public class HSMController : MonoBehaviour
{
	private HSMState m_stateRoot;

	private int? m_exitPoint;
	
	[SerializeField]
	private HSMLoader m_loader;
	
	public HSMLoader Loader
	{
		get
		{
			return m_loader;
		}
		set
		{
			m_loader = value;
		}
	}
	
	public int? ExitPoint
	{
		get
		{
			return m_exitPoint;
		}
	}

	public void ActivateHSM(int flowRootEntryPoint)
	{
		foreach (Transform child in base.transform)
		{
			m_stateRoot = child.GetComponent<HSMState>();
			if (m_stateRoot != null)
			{
				break;
			}
		}
		// An entry index at or above EntryCount leaves the tree unentered.
		if (m_stateRoot != null && m_stateRoot.EntryCount > flowRootEntryPoint)
		{
			m_stateRoot.StateEnter(flowRootEntryPoint);
		}
	}

	public void Update()
	{
		UpdateTransitions();
		UpdateStates();
	}

	public void LateUpdate()
	{
		UpdateRender();
	}

	private void UpdateTransitions()
	{
		if (m_stateRoot != null && m_stateRoot.gameObject.activeInHierarchy)
		{
			m_stateRoot.UpdateTransitions(true);
			if (m_stateRoot.TransitionPending)
			{
				m_exitPoint = m_stateRoot.PendingExitPoint;
				m_stateRoot.PendingExitPoint = null;
				m_stateRoot.gameObject.SetActive(false);
			}
		}
	}

	private void UpdateStates()
	{
		if (m_stateRoot != null && m_stateRoot.gameObject.activeInHierarchy)
		{
			m_stateRoot.StateUpdate();
		}
	}

	private void UpdateRender()
	{
		if (m_stateRoot != null && m_stateRoot.gameObject.activeInHierarchy)
		{
			m_stateRoot.StateRenderUpdate();
		}
	}
}
