/*
 * Loads a scene that every owning state shares as a single instance, counted by an
 * HSMSceneRefCountShare on the scene's BundleProxy. The loaded behaviour is bound to an owning
 * state only between BindExclusiveAndActivate and ReleaseAndDeactivate, so BindLoaded does nothing
 * at load time.
 */
using UnityEngine;

public class HSMLoadableSceneShared : HSMLoadableBase
{
	private BundleProxy m_sceneReference = null;
	
	private HSMSceneRefCountShare m_sceneRefCount = null;
	
	public HSMLoadableSceneShared(HSMState owner, BundleProxy sceneReference) : base(owner)
	{
		m_sceneReference = sceneReference;
	}
	
	public override void Load(BundleProxy.InstanceCreatedDelegate callback)
	{		
		base.Load(callback);
		
		m_sceneRefCount = m_sceneReference.GetComponent<HSMSceneRefCountShare>() ?? m_sceneReference.gameObject.AddComponent<HSMSceneRefCountShare>();
		
		m_sceneRefCount.Load(m_owningState, OnLoaded);
	}
	
	public override void Unload()
	{
		UnbindStateBehaviours();

		// Only the reference is dropped here; the shared instance is destroyed by the counter once
		// no owning state holds it.
		m_instantiatedLogicRoot = null;	

		m_sceneRefCount.Unload(m_owningState);
	}
	
	public override void BindExclusiveAndActivate()
	{
		base.BindExclusiveAndActivate();
		
		if (LoadedBehaviour != null)
		{
			LoadedBehaviour.BindToState(m_owningState); 
		}
	}
	
	public override void ReleaseAndDeactivate()
	{
		if (LoadedBehaviour != null)
		{
			LoadedBehaviour.UnbindState();
		}
		
		base.ReleaseAndDeactivate();
	}
	
	protected override void BindLoaded()
	{
	}
}
