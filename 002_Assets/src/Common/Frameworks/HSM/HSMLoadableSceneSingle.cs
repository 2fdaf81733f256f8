/*
 * Loads a scene straight through its BundleProxy with no ref counting, so each loadable gets and
 * owns its own instance. The instance's behaviour is bound to the owning state in BindLoaded, and
 * unbound before the instance is destroyed on Unload.
 */
using UnityEngine;

public class HSMLoadableSceneSingle : HSMLoadableBase
{
	private BundleProxy m_sceneReference = null;
	
	public HSMLoadableSceneSingle(HSMState owner, BundleProxy sceneReference) 
		: base(owner)
	{
		m_sceneReference = sceneReference;
	}
	
	public override void Load(BundleProxy.InstanceCreatedDelegate callback)
	{		
		base.Load(callback);
		
		m_sceneReference.Instantiate(OnLoaded);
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
