/*
 * Loads a state's logic by instantiating a copy of a referenced object under the owning state's
 * transform, and unloads it by unbinding and destroying that copy.
 */
using UnityEngine;

public class HSMLoadableLogic : HSMLoadableBase
{
	private GameObject m_logicReference;

	public HSMLoadableLogic(HSMState owner, GameObject logicReference) : base(owner)
	{
		m_logicReference = logicReference;
	}

	public override void Load(BundleProxy.InstanceCreatedDelegate callback)
	{
		base.Load(callback);
		DebugUtils.Assert(m_instantiatedLogicRoot == null, "Logic reference should not be loaded prior to loading!");
		GameObject gameObject = Object.Instantiate(m_logicReference) as GameObject;
		// Keeps the reference's name instead of Unity's "(Clone)" suffix.
		gameObject.name = m_logicReference.name;
		gameObject.transform.parent = m_owningState.transform;
		OnLoaded(gameObject, new object[0]);
	}

	public override void Unload()
	{
		if (LoadedBehaviour != null)
		{
			LoadedBehaviour.UnbindState();
		}
		UnbindStateBehaviours();
		if (m_instantiatedLogicRoot != null)
		{
			Object.Destroy(m_instantiatedLogicRoot);
			// Nulled so the assertion in the next Load passes.
			m_instantiatedLogicRoot = null;
		}
	}

	protected override void BindLoaded()
	{
		if (LoadedBehaviour != null)
		{
			// Binds the behaviour to its state before the base call runs the StateLoaded hooks.
			LoadedBehaviour.BindToState(m_owningState);
		}
		base.BindLoaded();
	}
}
