/*
 * Base for objects that bring a state's logic hierarchy in and out of play. Base Load only stores
 * the callback; subclasses then call OnLoaded with their root. OnLoaded binds hooks, runs
 * StateLoaded and deactivates the root until BindExclusiveAndActivate. ReleaseAndDeactivate turns
 * the root off again, and UnbindStateBehaviours undoes the binding.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class HSMLoadableBase
{
	protected const int c_reserveAttachedBehaviours = 1;
	
	protected const int c_reserveAttachedSlaves = 8;
	
	protected HSMLinkMethods m_methods = new HSMLinkMethods();
	
	protected HSMState m_owningState;
	
	protected GameObject m_instantiatedLogicRoot;
	
	/// <summary>
	/// Capacity 1, since binding keeps at most one behaviour per state.
	/// </summary>
	protected List<HSMStateBehaviour> m_attachedBehaviours = new List<HSMStateBehaviour>(1);
	
	protected List<HSMStateSlave> m_attachedSlaves = new List<HSMStateSlave>(c_reserveAttachedSlaves);

	protected BundleProxy.InstanceCreatedDelegate m_instanceCreatedDelegate;
	
	public HSMLinkMethods Methods
	{
		get
		{
			return m_methods;
		}
	}
	
	public GameObject InstantiatedLogicRoot
	{
		get
		{
			return m_instantiatedLogicRoot;
		}
	}
	
	public HSMStateBehaviour LoadedBehaviour { get; protected set; }
	
	public HSMLoadableBase(HSMState owner)
	{
		m_owningState = owner;
	}

	public virtual void Load(BundleProxy.InstanceCreatedDelegate callback)
	{
		m_instanceCreatedDelegate = callback;
	}

	public abstract void Unload();

	public virtual void BindExclusiveAndActivate()
	{
		if (m_instantiatedLogicRoot != null)
		{
			m_instantiatedLogicRoot.SetActive(true);
		}
	}

	public virtual void ReleaseAndDeactivate()
	{
		if (m_instantiatedLogicRoot != null)
		{
			m_instantiatedLogicRoot.SetActive(false);
		}
	}

	protected virtual void BindLoaded()
	{
		Methods.CallStateLoaded();
	}

	protected virtual void OnLoaded(GameObject sceneRoot, params object[] parameters)
	{
		if (sceneRoot != null)
		{
			m_instantiatedLogicRoot = sceneRoot;
			LoadedBehaviour = HSMLinkMethods.BindStateBehaviours(m_instantiatedLogicRoot, m_methods, m_attachedBehaviours, m_attachedSlaves);
			BindLoaded();
			// StateLoaded hooks run before the root is switched off; it stays off until
			// BindExclusiveAndActivate.
			m_instantiatedLogicRoot.SetActive(false);
		}
		// The callback fires even for a null root, so a loadable with no logic still reports
		// completion.
		if (m_instanceCreatedDelegate != null)
		{
			m_instanceCreatedDelegate(sceneRoot, parameters);
		}
	}

	protected void UnbindStateBehaviours()
	{
		if (m_instantiatedLogicRoot != null)
		{
			m_attachedBehaviours.Clear();
			HSMStateBehaviour[] componentsInChildren = m_instantiatedLogicRoot.GetComponentsInChildren<HSMStateBehaviour>();
			foreach (HSMStateBehaviour item in componentsInChildren)
			{
				item.UnbindState();
			}
			LoadedBehaviour = null;
		}
		// Hooks are cleared even when no root was loaded.
		m_methods.Clear();
	}
}
