/*
 * Loads a scene as a private copy for each owning state: one HSMSceneRefCountClone on the scene's
 * BundleProxy keeps the loaded original and clones it per caller. Unload destroys only this
 * state's copy, then gives back its count.
 */
using UnityEngine;

public class HSMLoadableSceneClone : HSMLoadableBase
{
	private BundleProxy m_sceneReference = null;
		
	private HSMSceneRefCountClone m_sceneRefCount = null;
	
	public HSMLoadableSceneClone(HSMState owner, BundleProxy sceneReference)
		: base(owner)
	{
		m_sceneReference = sceneReference;
	}
	
	public override void Load(BundleProxy.InstanceCreatedDelegate callback)
	{		
		base.Load(callback);
		
		// Every loadable of the same scene finds the same counter here, so they share one count
		// and one original.
		m_sceneRefCount = m_sceneReference.GetComponent<HSMSceneRefCountClone>() ?? m_sceneReference.gameObject.AddComponent<HSMSceneRefCountClone>();
		
		m_sceneRefCount.Load(m_owningState, OnLoaded);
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
			GameObject.Destroy(m_instantiatedLogicRoot);
			
			m_instantiatedLogicRoot = null;
		}
		
		m_sceneRefCount.Unload(m_owningState);
	}
	
	protected  override void BindLoaded()
	{
		if (LoadedBehaviour != null)
		{
			LoadedBehaviour.BindToState(m_owningState);
		}
		
		base.BindLoaded();
	}
}
